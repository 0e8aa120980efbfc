using System;
using DRASATOR.DeviceControlsLib.Dtm3Gui;
using DRASATOR.DTMLib;
using DRASATOR.DTMLib.Parameter;
using Ixmetia.DTMKit.DeviceDescription;
using Manager = DRASATOR.DTMLib.Parameter.Manager;


namespace DRASATOR.PowerPolygon {

  
  /// <summary>
  /// Ersatz für DlgTools/mlZWpParameter.cs
  /// </summary>
  public class ParameterManager {

        public Manager Manager {
            get {
                return mManager;
            }
        }


    #region Constructor/Destructor

    public ParameterManager(Ixmetia.DTMKit.DeviceDescription.Parameters parameters, IDtmGuiManagerNew dtmGuiManager) {
      mManager = (Manager)parameters.Manager;
      mDtmGuiManager = dtmGuiManager;
    }

    #endregion Constructor/Destructor

    // private 
    #region private Fields

    private Manager mManager;
    private IDtmGuiManagerNew mDtmGuiManager;

    #endregion private Fields

    #region private Methods

    private object getParameterValue(StandardRegisters standardRegisters) {
      Parameter parameter = mManager.GetParameter(standardRegisters);
      return ((ParameterDataSet)mDtmGuiManager.Dtm2DataSet).Read(parameter).Value;
    }

    #endregion private Methods

    // public

    #region public Properties


        public string DeviceDescriptionFirmwareVersion {
            get {
                return mManager.DeviceDescriptionFirmwareVersion;
            }
        }



        public double Discharge {
      get {
        // The unboxing cast requires the stored value to be exactly a double; any other boxed
        // numeric type throws InvalidCastException.
        return (double)getParameterValue(StandardRegisters.Discharge);
      }
    }

    public double NumberOfPumps {
      get {
        return (double)getParameterValue(StandardRegisters.NumberOfPumps);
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

    public void SaveParameterValue(Parameter parameter, double value) {
      var parameterValue = ((ParameterDataSet)mDtmGuiManager.Dtm2DataSet).Read(parameter);
      // Marked modified before the value is set, so the change is flagged even when the setter
      // leaves it unchanged.
      parameterValue.Modified = true;
      // Enum parameters take the value as an integer through SetValue; Convert.ToInt32 rounds to
      // the nearest even integer at .5, so 2.5 becomes 2. Other parameters go through the display
      // string instead.
      if (parameter.Enum != null)
        parameterValue.SetValue(Convert.ToInt32(value), false, false, false);
      else
        parameterValue.SetDisplayValue(Convert.ToString(value), false);
    }

    public void SaveParameterValue(StandardRegisters standardRegister, double value) {
      // A register must be configured before lookup; otherwise GetMappedInternalId has nothing to
      // report in the error.
      if (Manager.IsInternalIdConfiguredInDeviceConfig(standardRegister)) {
        var parameter = Manager.GetParameter(standardRegister);
        if (parameter == null) {
          uint internalId = Manager.GetMappedInternalId(standardRegister);
          // The id is printed in hexadecimal, e.g. 4660 appears as 1234.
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
      // Matching is case-insensitive; an unknown name throws ArgumentException before anything is
      // saved.
      var pEnum = (StandardRegisters)Enum.Parse(typeof(StandardRegisters), parameterName, true);
      SaveParameterValue(pEnum, value);
    }

    #endregion public Methods
  }
}
