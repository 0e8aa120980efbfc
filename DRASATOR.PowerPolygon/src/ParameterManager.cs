/*
 * Lets callers read and write device parameters named by StandardRegisters values, combining a
 * parameter manager, an online manager and a GUI manager. A register is turned into an internal id
 * through a DeviceConfigLoader, created on first use, with the register's numeric value as
 * fallback; that id selects a ParameterDescriptor from the parameter manager. Values go through
 * DataSet, the data set of the first directly connected device instance, looked up again on every
 * access. Firmware properties forward to the GUI manager's configuration and firmware zipfile
 * manager.
 */
using System;
using System.Linq;
using DRASATOR.BusinessModel;
using DRASATOR.BusinessModel.Parameter;
using DRASATOR.DeviceControlsLib.Dtm3Gui;
using DRASATOR.DeviceDescription;
using DRASATOR.DeviceDescription.ParameterDescriptors;
using DRASATOR.DTMLib;
using DRASATOR.DTMLib.Loader;


namespace DRASATOR.PowerPolygon {

  
  /// <summary>
  /// Ersatz für DlgTools/mlZWpParameter.cs
  /// </summary>
  public class ParameterManager {

        public IParameterManager Manager {
            get {
                return mManager;
            }
        }

        public IOnlineManager OnlineManager { get; private set; }

        public IDtmGuiManagerNew DtmGuiManager {
            get {
                return mDtmGuiManager;
            }
        }

        /// <summary>
        /// The directly connected device's part of the data set the GUI hands its views.
        /// </summary>
        public IParameterDataSet DataSet {
            get {
                // First throws InvalidOperationException when no device instance is directly
                // connected.
                return mDtmGuiManager.Dtm2DataSet.GetDeviceDataSet(mManager.DeviceInstances.First(x => x.IsDirectlyConnected));
            }
        }


    #region Constructor/Destructor

    public ParameterManager(IParameterManager parameterManager, IOnlineManager onlineManager, IDtmGuiManagerNew dtmGuiManager) {
      mManager = parameterManager;
      OnlineManager = onlineManager;
      mDtmGuiManager = dtmGuiManager;
    }

    #endregion Constructor/Destructor

    // private 
    #region private Fields

    private IParameterManager mManager;
    private IDtmGuiManagerNew mDtmGuiManager;
    /// <summary>
    /// Null until the DeviceConfigLoader property is first read.
    /// </summary>
    private DeviceConfigLoader mDeviceConfigLoader;

    #endregion private Fields

    #region private Methods

    /// <summary>
    /// Reads the raw value of the parameter's data object, not its display value.
    /// </summary>
    private object getParameterValue(StandardRegisters standardRegisters) {
      return DataSet.GetValue(GetParameter(standardRegisters).DataObject);
    }

    /// <summary>
    /// The register's internal id comes from the DeviceConfig.xml of the device description's
    /// firmware zipfile; without an entry the register's numeric value is used.
    /// </summary>
    private DeviceConfigLoader DeviceConfigLoader {
      get {
        // Created on first access and cached, so later lookups reuse the same loader.
        return mDeviceConfigLoader ?? (mDeviceConfigLoader = DeviceConfigLoaderFactory.Create(mDtmGuiManager, mManager));
      }
    }

    private bool IsInternalIdConfiguredInDeviceConfig(StandardRegisters register) {
      // True only for an explicit DeviceConfig entry; the numeric fallback does not count.
      return DeviceConfigLoader.GetInternalId(register) != null;
    }

    private uint GetMappedInternalId(StandardRegisters register) {
      // A register with numeric value 0x10 and no entry maps to internal id 0x10.
      return DeviceConfigLoader.GetInternalId(register) ?? (uint)register;
    }

    public ParameterDescriptor GetParameter(StandardRegisters register) {
      // The uint id is cast to int before the parameter manager looks it up.
      return mManager.GetParameter((int)GetMappedInternalId(register));
    }

    public double GetDisplayValueDouble(ParameterDescriptor parameter) {
      return Convert.ToDouble(DataSet.GetDisplayValue(parameter));
    }

    #endregion private Methods

    // public

    #region public Properties


        public string DeviceDescriptionFirmwareVersion {
            get {
                // The null-conditional yields null when no firmware zipfile matches the
                // compatibility version.
                return mDtmGuiManager.FirmwareZipFileManager.GetFirmwareZipfileByCompatibilityVersion(mManager.CompatibilityVersion)?.Version;
            }
        }



        public double Discharge {
      get {
        // The raw stored value is converted, not the formatted display value.
        return Convert.ToDouble(getParameterValue(StandardRegisters.Discharge));
      }
    }

    public double NumberOfPumps {
      get {
        return Convert.ToDouble(getParameterValue(StandardRegisters.NumberOfPumps));
      }
    }
        #endregion public Properties

    #region public Methods

    /// <summary>
    /// Get Firmware-Directory from GUI configuration
    /// </summary>
    public string FirmwareDirectory {
            get {
                return mDtmGuiManager.GuiConfigurations.FirmwareDirectory;
            }
        }

        public string FirmwareZipfilePrefix {
            get {
                return mDtmGuiManager.GuiConfigurations.FirmwareZipfilePrefix;
            }
        }

        public string UnpackedFirmwareDirectory {
            get {
                return mDtmGuiManager.GuiConfigurations.UnpackedFirmwareDirectory;
            }
        }

    public void SaveParameterValue(ParameterDescriptor parameter, double value) {
      // Enum parameters get the raw integer; Convert.ToInt32 rounds half to even, so 2.5 becomes 2
      // and 3.5 becomes 4. Other parameters get the display string, formatted with the current
      // culture, e.g. 1.5 becomes "1,5" under German culture.
      if (parameter is EnumParameterDescriptor)
        DataSet.SetValue(parameter.DataObject, Convert.ToInt32(value));
      else
        DataSet.SetDisplayValue(parameter, Convert.ToString(value));
    }

    public void SaveParameterValue(StandardRegisters standardRegister, double value) {
      // Writing requires an explicit DeviceConfig entry, while reading accepts the numeric
      // fallback.
      if (IsInternalIdConfiguredInDeviceConfig(standardRegister)) {
        var parameter = GetParameter(standardRegister);
        if (parameter == null) {
          uint internalId = GetMappedInternalId(standardRegister);
          // The X format shows the id in hexadecimal, e.g. 255 appears as FF.
          throw new Exception($"Can't find parameter with internalId {internalId:X} in device description.");
        }
        SaveParameterValue(parameter, value);
      }
      else {
        throw new Exception($"No internal id specified for {standardRegister} in DeviceConfig.xml.");
      }
    }

    /// <summary>
    /// Save value by parameter name
    /// </summary>
    public void SaveParameterValue(string parameterName, double value) {
      // Parsing ignores case, also accepts numeric strings such as "3", and throws
      // ArgumentException for an unknown name.
      var pEnum = (StandardRegisters)Enum.Parse(typeof(StandardRegisters), parameterName, true);
      SaveParameterValue(pEnum, value);
    }

    #endregion public Methods
  }
}
