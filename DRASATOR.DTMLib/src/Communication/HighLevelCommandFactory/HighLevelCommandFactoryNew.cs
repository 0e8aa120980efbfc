/*
 * Resolves a Command subtype to a creator class by scanning two assemblies, the first before the
 * second, for a matching HighLevelCommandFactoryInfo attribute. It then instantiates that creator
 * and lets it build the command. Afterwards the factory stamps the device address and, for
 * directed commands, the direction. When no creator is found, the kernel is told and a bare
 * instance from the parameterless constructor is returned instead. It also maps parameter manager
 * data objects, looked up by internal id, to protocol Parameter objects. The kernel and the
 * optional parameter manager given at construction are shared by every call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using DRASATOR.BusinessModel.Parameter;
using DRASATOR.DTMLib.Engine;
using Ixmetia.IDTMKitRemote.Kernel;
using Ixmetia.ProtocolContract;

namespace DRASATOR.DTMLib.Communication.HighLevelCommandFactory
{
    /// <summary>
    /// Factory class to create a high level command out of a parameter.
    /// </summary>
    public class HighLevelCommandFactoryNew : IHighLevelCommandFactory
    {
        /// <summary>
        /// Used for logging, error reporting, the language id and localization handed to creators,
        /// and as the IDtmSubdevices argument of CreateHighLevelParameter.
        /// </summary>
        private Kernel mKernel;

        /// <summary>
        /// Constructs a command factory.
        /// </summary>
        /// <param name="firstFactoryAssembly">The first command factory assembly.</param>
        /// <param name="secondFactoryAssembly">The second command factory assembly.</param>
        /// <param name="parameterManager">The service m parameter manager; null for the older DTMLib.Parameters.</param>
        /// <param name="kernel">The kernel.</param>
        public HighLevelCommandFactoryNew(Assembly firstFactoryAssembly, Assembly secondFactoryAssembly, IParameterManager parameterManager, Kernel kernel)
        {
            // Both assemblies and the kernel are required, since every lookup and log call uses
            // them.
            if (firstFactoryAssembly == null)
            {
                throw new ArgumentNullException("firstFactoryAssembly");
            }
            if (secondFactoryAssembly == null)
            {
                throw new ArgumentNullException("secondFactoryAssembly");
            }
            if (kernel == null)
            {
                throw new ArgumentNullException("kernel");
            }

            FirstFactoryAssembly = firstFactoryAssembly;
            SecondFactoryAssembly = secondFactoryAssembly;
            // May stay null: creators then get a null manager and, unless a data set is passed in,
            // a null global data set, while CreateHighLevelParameter throws ArgumentNullException.
            ParameterManager = parameterManager;
            mKernel = kernel;
            // Logs both assembly paths and full names once, so a missing creator can be traced to
            // the assemblies searched.
            mKernel.ErrorLogger.Info(
                "HighLevelCommandFactory searches in assemblies '" + firstFactoryAssembly.Location + ", " + firstFactoryAssembly.FullName + "' and '" +
                secondFactoryAssembly.Location + ", " + secondFactoryAssembly.FullName + "'");
        }

        /// <summary>
        /// Searched first; a creator found here takes precedence over one in the second assembly.
        /// </summary>
        private Assembly FirstFactoryAssembly { get; set; }
        private Assembly SecondFactoryAssembly { get; set; }
        private IParameterManager ParameterManager { get; set; }

        /// <summary>
        /// Only the first HighLevelCommandFactoryInfo attribute is compared, and the command type
        /// must be equal, not derived: a creator registered for a base command type does not serve
        /// a subclass.
        /// </summary>
        private bool HasCommandType(Type type, Type commandTypeToFind)
        {
            var attributes = type.GetCustomAttributes(typeof(HighLevelCommandFactoryInfoAttribute), true);
            if (attributes.Length >= 1 &&
                ((HighLevelCommandFactoryInfoAttribute)attributes[0]).HighLevelCommandType == commandTypeToFind)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the first matching type in GetTypes order, or null when none matches or the
        /// types cannot be loaded.
        /// </summary>
        private Type FindCommandFactoryType<TCommand>(Assembly commandFactoryAssembly)
        {
            try
            {
                // GetTypes loads every type in the assembly; one type that fails to load raises
                // ReflectionTypeLoadException and ends the search in that assembly.
                var classes = commandFactoryAssembly.GetTypes().Where(t => HasCommandType(t, typeof(TCommand))).ToList();

                if (classes.Count >= 1)
                {
                    return classes[0];
                }
            }
            catch (ReflectionTypeLoadException exception)
            {
                // After logging, null is returned, so a load failure in the first assembly sends
                // the search on to the second.
                LogLoaderExceptions(exception.LoaderExceptions);
            }
            return null;
        }

        /// <summary>
        /// Numbers the loader exceptions from 0 in the error log, one entry each.
        /// </summary>
        private void LogLoaderExceptions(IEnumerable<Exception> loaderExceptions)
        {
            var index = 0;
            foreach (var exception in loaderExceptions)
            {
                mKernel.ErrorLogger.Error(string.Format("Loader exception {0}: {1}", index, exception.ToString()));
                index++;
            }
        }

        /// <summary>
        /// A creator in the first assembly wins when both have one; the out parameter names the
        /// assembly that supplied it and stays null when neither does.
        /// </summary>
        private HighLevelCommandCreatorBase<TCommand> GetCommandCreator<TCommand>(out Assembly commandFactoryAssembly) where TCommand : Command
        {
            commandFactoryAssembly = null;

            var highLevelCommandCreatorClassType = FindCommandFactoryType<TCommand>(FirstFactoryAssembly);

            if (highLevelCommandCreatorClassType == null)
            {
                highLevelCommandCreatorClassType = FindCommandFactoryType<TCommand>(SecondFactoryAssembly);

                if (highLevelCommandCreatorClassType != null)
                {
                    commandFactoryAssembly = SecondFactoryAssembly;
                }
            }
            else
            {
                commandFactoryAssembly = FirstFactoryAssembly;
            }

            if (highLevelCommandCreatorClassType != null)
            {
                // CreateInstance by full name needs a public parameterless constructor; the as
                // cast yields null when the class is not a HighLevelCommandCreatorBase of
                // TCommand, which sends the caller to the fallback path.
                return commandFactoryAssembly.CreateInstance(highLevelCommandCreatorClassType.FullName) as HighLevelCommandCreatorBase<TCommand>;
            }

            return null;
        }

        /// <summary>
        /// Creates a high level command.
        /// </summary>
        /// <typeparam name="TCommand">Higher level command to create</typeparam>
        /// <param name="deviceAddress">Device address</param>
        /// <param name="direction">Device direction</param>
        /// <returns>An instance of a higher level command</returns>
        public TCommand CreateHighLevelCommand<TCommand>(int deviceAddress, IORequest direction)
            where TCommand : Command
        {
            return CreateHighLevelCommandInternal<TCommand>(deviceAddress, direction);
        }

        /// <summary>
        /// Shared by the public overloads; the optional data set overrides the parameter manager's
        /// global instance data set.
        /// </summary>
        private TCommand CreateHighLevelCommandInternal<TCommand>(int deviceAddress, IORequest direction, IGlobalParameterDataSet globalParameterDataSet = null)
            where TCommand : Command
        {
            Assembly commandFactoryAssembly;
            var commandCreator = GetCommandCreator<TCommand>(out commandFactoryAssembly);
            TCommand command;
            if (commandCreator != null)
            {
                // An explicitly passed data set wins; otherwise the manager's
                // GlobalInstanceDataSet is used, or null when there is no manager.
                var globalDataSet = globalParameterDataSet ?? ParameterManager?.GlobalInstanceDataSet;
                command = commandCreator.CreateCommand(deviceAddress, direction, ParameterManager, globalDataSet, mKernel);
            }
            else
            {
                mKernel.OnError(string.Format("Can't find HighLevelCommanCreator class for high level command type '{0}'.", typeof(TCommand).FullName));
                // Once OnError returns, the command comes from TCommand's parameterless
                // constructor and carries only default values apart from the address and direction
                // set below.
                command = (TCommand)Activator.CreateInstance(typeof(TCommand));
            }

            // Set after the creator runs, so on both paths the factory's address overrides any
            // address the creator assigned.
            command.DeviceAddress = deviceAddress;

            // Only CommandDirected subtypes store the direction; for other commands the direction
            // reaches only the creator, as in the RTC creator.
            var cmdDirected = command as CommandDirected;
            if (cmdDirected != null)
            {
                cmdDirected.Direction = direction;
            }
            return command;
        }

        /// <summary>
        /// Creates a high level command.
        /// </summary>
        /// <typeparam name="TCommand">Higher level command to create</typeparam>
        /// <returns>An instance of a higher level command</returns>
        public TCommand CreateHighLevelCommand<TCommand>() where TCommand : Command
        {
            // Uses address 0 and direction FromDevice, which for the RTC creator means reading the
            // device clock.
            return CreateHighLevelCommand<TCommand>(0, IORequest.FromDevice);
        }

        /// <summary>
        /// Creates a high level command.
        /// </summary>
        /// <typeparam name="TCommand">Higher level command to create</typeparam>
        /// <param name="deviceAddress">Device address</param>
        /// <param name="direction">Device direction</param>
        /// <param name="globalParameterDataSet">DTM local parameter containing information for the command</param>
        /// <returns>An instance of a higher level command</returns>
        public TCommand CreateHighLevelCommand<TCommand>(int deviceAddress, IORequest direction, IGlobalParameterDataSet globalParameterDataSet)
            where TCommand : Command
        {
            return CreateHighLevelCommandInternal<TCommand>(deviceAddress, direction, globalParameterDataSet);
        }

        /// <summary>
        /// Creates a list of high level parameter.
        /// </summary>
        /// <param name="deviceAddress">Device address</param>
        /// <param name="internalIds">Internal ids of parameter which must be created.</param>
        /// <returns>A list of high level parameter.</returns>
        public List<Ixmetia.ProtocolContract.Parameter> CreateHighLevelParameters(int deviceAddress, int[] internalIds)
        {
            // Null throws, and an empty array gives an empty list. Entries keep the order of
            // internalIds, duplicates yield separate objects, and ids unknown to the manager add
            // null entries instead of being skipped.
            if (internalIds == null)
            {
                throw new ArgumentNullException("internalIds");
            }
            var communicationParameter = new List<Ixmetia.ProtocolContract.Parameter>();

            foreach (int internalID in internalIds)
            {
                var param = CreateHighLevelParameter(deviceAddress, internalID);
                communicationParameter.Add(param);
            }

            return communicationParameter;
        }

        /// <summary>
        /// Creates a high level parameter.
        /// </summary>
        /// <param name="deviceAddress">Device address</param>
        /// <param name="internalId">Internal id of the parameter which must be created.</param>
        /// <returns>A high level parameter.</returns>
        public Ixmetia.ProtocolContract.Parameter CreateHighLevelParameter(int deviceAddress, int internalId)
        {
            // Passes the kernel as the IDtmSubdevices argument, so a factory built without a
            // parameter manager throws ArgumentNullException here.
            return CreateHighLevelParameter(mKernel, ParameterManager, deviceAddress, internalId);
        }

        /// <summary>
        /// Creates a high level parameter.
        /// </summary>
        public static Ixmetia.ProtocolContract.Parameter CreateHighLevelParameter(IDtmSubdevices iDtmSubdevices, IParameterManager parameterManager, int deviceAddress, int internalId)
        {
            if (iDtmSubdevices == null)
            {
                throw new ArgumentNullException("iDtmSubdevices");
            }
            if (parameterManager == null)
            {
                throw new ArgumentNullException("parameterManager");
            }

            // The int id is cast to uint, so a negative id wraps around: -1 is looked up as
            // 4294967295.
            var dataObject = parameterManager.GetDataObject((uint)internalId);
            // An unknown id returns null rather than throwing.
            if (dataObject == null)
            {
                return null;
            }
            return CreateHighLevelParameter(deviceAddress, dataObject);
        }

        /// <summary>
        /// Creates a high level parameter.
        /// </summary>
        private static Ixmetia.ProtocolContract.Parameter CreateHighLevelParameter(int deviceAddress, DRASATOR.DeviceDescription.DataObjectDescriptor dataObject)
        {
            if (dataObject == null)
            {
                throw new ArgumentNullException("dataObject");
            }
            // Copies id, name and data type from the descriptor; sub-device index is fixed at 0,
            // the type at Parameter, and the variable mapping is empty.
            var communicationParameter = new Ixmetia.ProtocolContract.Parameter
            {
                DeviceAddress = deviceAddress,
                InternalId = (uint)dataObject.InternalId,
                Name = dataObject.Name,
                SubDeviceIndex = 0,
                ParameterTypeUsedInProtocol = ParameterTypeUsedInProtocol.Parameter,
                ParameterDataType = dataObject.DataObjectType,
                MapToVariable = string.Empty
            };
            return communicationParameter;
        }
    }
}
