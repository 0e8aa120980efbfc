/*
 * Builds protocol-level command objects and parameter descriptors for a device. For a requested
 * command type, it searches two assemblies in order for a creator class whose attribute names that
 * command type. It creates that class by reflection and lets it build the command from the
 * kernel's parameter stack; if no creator is found, the command comes from its parameterless
 * constructor. In both cases the device address, and for directed commands the direction, are set
 * on the result. Static overloads copy addressing and data-type fields from a low-level
 * device-description parameter into a new protocol Parameter, first looking it up by subdevice
 * index or standard register where needed.
 */
using DRASATOR.DTMLib.DeviceTypes;
using DRASATOR.DTMLib.Engine;
using DRASATOR.DTMLib.Parameter;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.DTMKit.Engine;
using Ixmetia.IDTMKitRemote.Kernel;
using Ixmetia.ProtocolContract;

namespace DRASATOR.DTMLib.Communication.HighLevelCommandFactory
{
  public class HighLevelCommandFactory:IHighLevelCommandFactory
  {
    private Assembly FirstFactoryAssembly { get; set; }
    private Assembly SecondFactoryAssembly { get; set; }
    private Parameter.Manager Manager { get; set; }
    private Engine.Kernel Kernel { get; set; }

    /// <summary>
    /// All four arguments are required and are checked in order, each null throwing
    /// ArgumentNullException. Manager and kernel arrive as the Ixmetia types and are cast through
    /// object to the DRASATOR subclasses, so an instance of another type throws
    /// InvalidCastException here.
    /// </summary>
    public HighLevelCommandFactory(Assembly firstFactoryAssembly, Assembly secondFactoryAssembly, Ixmetia.DTMKit.DeviceDescription.Manager manager,
      Ixmetia.DTMKit.Engine.Kernel kernel)
    {
      if (firstFactoryAssembly == null)
      {
        throw new ArgumentNullException("firstFactoryAssembly");
      }
      this.FirstFactoryAssembly = firstFactoryAssembly;

      if (secondFactoryAssembly == null)
      {
        throw new ArgumentNullException("secondFactoryAssembly");
      }
      this.SecondFactoryAssembly = secondFactoryAssembly;

      if (manager == null)
      {
        throw new ArgumentNullException("manager");
      }
      this.Manager = (Parameter.Manager)(object)manager;

      if (kernel == null)
      {
        throw new ArgumentNullException("kernel");
      }
      this.Kernel = (Engine.Kernel)(object)kernel;
    }
    #region private Methods

    /// <summary>
    /// Inherited attributes count too. Only the first HighLevelCommandFactoryInfoAttribute is
    /// compared, and it must name exactly commandTypeToFind, so a creator registered for a base
    /// command type does not match a derived one.
    /// </summary>
    private bool HasCommandType(Type type, Type commandTypeToFind)
    {
      object[] attribs = type.GetCustomAttributes(typeof(HighLevelCommandFactoryInfoAttribute), true);
      if (attribs.Length >= 1)
      {
        var attrib = (HighLevelCommandFactoryInfoAttribute)attribs[0];
        if (attrib.HighLevelCommandType == commandTypeToFind)
        {
          return true;
        }
      }
      return false;
    }
    /// <summary>
    /// Returns the first matching type in GetTypes order, or null when none match; any further
    /// matches are ignored.
    /// </summary>
    private Type FindCommandFactoryType<TCommand>(Assembly commandFactoryAssembly)
    {
      var hlcFactories = commandFactoryAssembly.GetTypes()
        .Where(t => HasCommandType(t, typeof(TCommand)))
        .ToList();
      if (hlcFactories.Count >= 1)
      {
        return hlcFactories[0];
      }
      return null;
    }
    /// <summary>
    /// The first assembly wins, and the second is searched only when the first has no match. The
    /// out parameter reports which assembly supplied the creator and stays null when neither does.
    /// The creator is instantiated from that assembly by full type name through its parameterless
    /// constructor. If the type is not a HighLevelCommandCreatorBase&lt;TCommand&gt;, the `as` cast
    /// gives null and the caller falls back to plain construction.
    /// </summary>
    private HighLevelCommandCreatorBase<TCommand> GetCommandCreator<TCommand>(out Assembly commandFactoryAssembly) where TCommand : Command
    {
      commandFactoryAssembly = null;
      Type hlcFactory = FindCommandFactoryType<TCommand>(FirstFactoryAssembly);
      if (hlcFactory == null)
      {
        hlcFactory = FindCommandFactoryType<TCommand>(SecondFactoryAssembly);
        if (hlcFactory != null)
        {
          commandFactoryAssembly = SecondFactoryAssembly;
        }
      }
      else
      {
        commandFactoryAssembly = FirstFactoryAssembly;
      }
      if (hlcFactory != null)
      {
        return commandFactoryAssembly.CreateInstance(hlcFactory.FullName) as HighLevelCommandCreatorBase<TCommand>;
      }
      return null;
    }
    private TCommand CreateHighLevelCommandInternal<TCommand>(int deviceAddress, IORequest direction, ParameterDataSet dataSet = null) where TCommand : Command
    {
      Assembly commandFactoryAssembly;
      HighLevelCommandCreatorBase<TCommand> commandCreator = GetCommandCreator<TCommand>(out commandFactoryAssembly);
      // The creators build from the new parameter stack (ParametersNew), which the kernel holds.
      var parameterManager = (Kernel.Configuration.Parameters as ParametersNew)?.ParameterManager;
      // Without a creator, TCommand needs a public parameterless constructor or Activator throws.
      // When the kernel's parameters are not ParametersNew, the creator receives null for both the
      // parameter manager and the data set.
      TCommand command = commandCreator != null
        ? commandCreator.CreateCommand(deviceAddress, direction, parameterManager, parameterManager?.GlobalInstanceDataSet, Kernel)
        : (TCommand)Activator.CreateInstance(typeof(TCommand));
      // Set after creation, so this overrides any address the creator assigned. Only
      // CommandDirected subclasses get the direction; other commands never see it.
      command.DeviceAddress = deviceAddress;
      var cmdWithDirection = command as CommandDirected;
      if (cmdWithDirection != null)
      {
        cmdWithDirection.Direction = direction;
      }
      return command;
    }
    #endregion

    #region IHighLevelCommandFactory Members

    /// <summary>
    /// Erstellt ein high-level Kommando
    /// </summary>
    /// <param name="deviceAddress">Modul-Adresse des Geräts</param>
    /// <param name="direction">Read, write etc See IORequest</param>
    /// <typeparam name="TCommand">Der Typ des high-level Kommandos</typeparam>
    public TCommand CreateHighLevelCommand<TCommand>(int deviceAddress, IORequest direction) where TCommand : Command
    {
      //we need to do this before using the generic overload of this function with default parameter because it doesn't work with inert interfaces
      return CreateHighLevelCommandInternal<TCommand>(deviceAddress, direction, null);
    }

    /// <summary>
    /// Uses the fixed device address 247 and IORequest.Undefined.
    /// </summary>
    public TCommand CreateHighLevelCommand<TCommand>() where TCommand : Command
    {
      return CreateHighLevelCommand<TCommand>(247, IORequest.Undefined);
    }

    public TCommand CreateHighLevelCommand<TCommand>(int deviceAddress, IORequest direction, ParameterDataSet dataset) where TCommand : Command
    {
      return CreateHighLevelCommandInternal<TCommand>(deviceAddress, direction, dataset);
    }

    /// <summary>
    /// Returns one entry per id, in input order and including duplicates. An entry is null where
    /// the id is not found, because the single-parameter overload returns null. An empty array
    /// gives an empty list.
    /// </summary>
    public List<Ixmetia.ProtocolContract.Parameter> CreateHighLevelParameters(int deviceAddress, int[] internalIds)
    {
      if (internalIds == null) throw new ArgumentNullException("internalIds");

      var parameters = new List<Ixmetia.ProtocolContract.Parameter>();

      foreach (int internalId in internalIds)
      {
        Ixmetia.ProtocolContract.Parameter parameter = CreateHighLevelParameter(deviceAddress, internalId);
        parameters.Add(parameter);
      }
      return parameters;
    }

    /// <summary>
    /// Erstellt einen high-level Parameter.
    /// </summary>
    ///  <param name="deviceAddress">Modul-Adresse des Geräts</param>
    /// <param name="internalId">internalId des low-level Parameter</param>
    public Ixmetia.ProtocolContract.Parameter CreateHighLevelParameter(int deviceAddress, int internalId)
    {
      // Uses this instance's kernel as the subdevice lookup and its manager as the parameter
      // source.
      return CreateHighLevelParameter(this.Kernel, this.Manager, deviceAddress, internalId);
    }

    /// <summary>
    /// Erstellt einen high-level Parameter.
    /// </summary>
    ///  <param name="deviceAddress">Modul-Adresse des Geräts</param>
    /// <param name="internalId">internalId des low-level Parameter</param>
    public static Ixmetia.ProtocolContract.Parameter CreateHighLevelParameter(IDtmSubdevices iDtmSubdevices, DRASATOR.DTMLib.Parameter.Manager manager, int deviceAddress, int internalId)
    {
      if (iDtmSubdevices == null)
      {
        throw new ArgumentNullException("iDtmSubdevices");
      }
      if (manager == null)
      {
        throw new ArgumentNullException("manager");
      }
      // The device address is first mapped to a subdevice index, and that index and the internal
      // id are converted to UInt32 for the lookup. A parameter that is not found yields null
      // rather than an exception.
      int idx = iDtmSubdevices.GetSubdeviceIndex(deviceAddress);
      Ixmetia.DTMKit.DeviceDescription.Parameter dtmParameter = manager.GetParameter((UInt32)idx, (UInt32)internalId);
      if (dtmParameter == null)
      {
        return null;
      }
      return CreateHighLevelParameter(deviceAddress, dtmParameter);
    }

    /// <summary>
    /// Erstellt einen high-level Parameter mit Adressierungsinformation.
    /// </summary>
    ///  <param name="deviceAddress">Modul-Adresse des Geräts</param>
    /// <param name="parameter">Schnittstellenparameter vom Typ low-level Parameter</param>
    public static Ixmetia.ProtocolContract.Parameter CreateHighLevelParameter(int deviceAddress, Ixmetia.DTMKit.DeviceDescription.Parameter parameter)
    {
      if (parameter == null)
      {
        throw new ArgumentNullException("parameter");
      }

      //create HighLevelParameter
      var param = new Ixmetia.ProtocolContract.Parameter();

      //required data for addressing
      param.DeviceAddress = deviceAddress;
      // InternalId is taken from the low-level SlotAddress, not from any id used to find the
      // parameter.
      param.InternalId = parameter.SlotAddress;
      param.Name = parameter.Name;
      param.SubDeviceIndex = parameter.DeviceAddressIndex;

      //direction of protocol?
      param.ParameterTypeUsedInProtocol = default(ParameterTypeUsedInProtocol);

      //required for sensor range mapping
      param.ParameterDataType = parameter.DeviceDataType;
      param.MapToVariable = parameter.MapToVariable;
      // Overwrites the default set above, so the final value always comes from the low-level
      // parameter.
      param.ParameterTypeUsedInProtocol = parameter.ParameterTypeUsedInProtocol;

      return param;
    }

    public static Ixmetia.ProtocolContract.Parameter CreateHighLevelParameter(DRASATORDevice drasatorDevice,
      Ixmetia.DTMKit.DeviceDescription.Parameter parameter)
    {
      // The address is derived through the device from the parameter's own DeviceAddressIndex, so
      // no separate address is passed in.
      int deviceAddress = drasatorDevice.GetSlaveAddressByDeviceAddressIndex(parameter.DeviceAddressIndex);
      return CreateHighLevelParameter(deviceAddress, parameter);
    }

    public static Ixmetia.ProtocolContract.Parameter CreateHighLevelParameter(int deviceAddress, StandardRegisters register, Parameter.Manager manager)
    {
      // The lookup always uses subdevice index 0, whatever deviceAddress is; deviceAddress is only
      // written onto the result. An unknown register gives null.
      var lowLevelParameter = manager.GetParameter(0, register);
      if (lowLevelParameter != null)
      {
        return CreateHighLevelParameter(deviceAddress, lowLevelParameter);
      }
      return null;
    }
    #endregion
  }
}
