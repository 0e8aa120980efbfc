/*
 * Holds one row of pump drive file names for the drive, the basic, advanced and Dpm HMI, and the
 * LON and Profibus fieldbus modules, and resolves which names apply to a module setup. GetFile
 * returns a single name for a module type and a file type. Firmware maps to the firmware field and
 * Ddf to the parameter field, and combinations it does not handle throw
 * ArgumentOutOfRangeException. GetFirmwareFiles instead fills a FirmwareFiles object for a whole
 * configuration, adding unit and help files and leaving unmatched fields null rather than
 * throwing. The constructor flag marks rows without fieldbus columns, which both methods treat as
 * carrying no fieldbus files.
 */
using DRASATOR.IDTMLib.BinaryLoading;
using DRASATOR.IDTMLib.DeviceInformation;

namespace DRASATOR.DTMLib.Firmware.PumpDrive
{
  public class FWFilesEntry
  {
    #region Fields

    public string Manufacturer;
    public string DriveFirmwareFile;
    public string DriveParameterFile;
    public string BasicHMIFirmwareFile;
    public string BasicHMIParameterFile;
    public string BasicHMIUnitFile;
    public string BasicHMIHelpFile;
    public string AdvancedHMIFirmwareFile;
    public string AdvancedHMIParameterFile;
    public string AdvancedHMIUnitFile;
    public string AdvancedHMIHelpFile;
    public string LONFirmwareFile;
    public string LONParameterFile;
    public string AdvancedHMILONHelpFile;
    public string BasicHMILONHelpFile;
    public string ProfibusFirmwareFile;
    public string ProfibusParameterFile;
    public string AdvancedHMIProfibusHelpFile;
    public string BasicHMIProfibusHelpFile;
    public string DpmFirmwareFile;
    public string DpmParameterFile;

    // Format without columns for fieldbus (2.0)
    private bool mHasFieldbusColumns = true;

    #endregion

    #region Construction

    public FWFilesEntry(bool hasFieldbusColumns)
    {
      mHasFieldbusColumns = hasFieldbusColumns;
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Dispatches on module type first; only firmware and parameter files are reachable here, not
    /// help or unit files.
    /// </summary>
    public string GetFile(ModuleType moduleType, HMIType hmiType,
      FieldbusModuleType fieldbusModuleType, FirmwareFileType firmwareFileType)
    {
      switch (moduleType)
      {
        case ModuleType.Drive:
          return GetDriveFile(firmwareFileType);
        case ModuleType.HMI:
          return GetHmiFile(firmwareFileType, hmiType);
        case ModuleType.Fieldbus:
          return GetFieldbusFile(firmwareFileType, fieldbusModuleType);
        default:
          throw new System.ArgumentOutOfRangeException("moduleType");
      }
    }

    #endregion

    #region Private Properties

    /// <summary>
    /// Only Firmware and Ddf are handled; any other file type throws.
    /// </summary>
    private string GetDriveFile(FirmwareFileType firmwareFileType)
    {
      switch (firmwareFileType)
      {
        case FirmwareFileType.Firmware:
        {
          return DriveFirmwareFile;
        }
        case FirmwareFileType.Ddf:
        {
          return DriveParameterFile;
        }
        default:
          throw new System.ArgumentOutOfRangeException("firmwareFileType");
      }
    }

    /// <summary>
    /// Without fieldbus columns this returns an empty string for any fieldbus and file type. With
    /// them, only LON and Profibus are handled; NoFieldbus or any other type falls out of the
    /// switch and throws.
    /// </summary>
    private string GetFieldbusFile(FirmwareFileType firmwareFileType, FieldbusModuleType fieldbusModuleType)
    {
      if (mHasFieldbusColumns)
      {
        switch (fieldbusModuleType)
        {
          case FieldbusModuleType.LON:
          {
            switch (firmwareFileType)
            {
              case FirmwareFileType.Firmware:
              {
                return LONFirmwareFile;
              }
              case FirmwareFileType.Ddf:
              {
                return LONParameterFile;
              }
              default:
                throw new System.ArgumentOutOfRangeException("firmwareFileType");
            }
          }
          case FieldbusModuleType.Profibus:
          {
            switch (firmwareFileType)
            {
              case FirmwareFileType.Firmware:
              {
                return ProfibusFirmwareFile;
              }
              case FirmwareFileType.Ddf:
              {
                return ProfibusParameterFile;
              }
              default:
                throw new System.ArgumentOutOfRangeException("firmwareFileType");
            }
          }
        }

        throw new System.ArgumentOutOfRangeException("fieldbusModuleType");
      }

      return string.Empty;
    }

    /// <summary>
    /// HMIType.None is rejected just like unknown values.
    /// </summary>
    private string GetHmiFile(FirmwareFileType firmwareFileType, HMIType hmiType)
    {
      switch (hmiType)
      {
        case HMIType.None:
          throw new System.ArgumentOutOfRangeException("hmiType");
        case HMIType.Basic:
          return GetHmiBasicFile(firmwareFileType);
        case HMIType.Advanced:
          return GetHmiAdvancedFile(firmwareFileType);
        case HMIType.Dpm:
          return GetHmiDpmFile(firmwareFileType);
        default:
          throw new System.ArgumentOutOfRangeException("hmiType");
      }
    }

    private string GetHmiDpmFile(FirmwareFileType firmwareFileType)
    {
      switch (firmwareFileType)
      {
        case FirmwareFileType.Firmware:
        {
          return DpmFirmwareFile;
        }
        case FirmwareFileType.Ddf:
        {
          return DpmParameterFile;
        }
        default:
          throw new System.ArgumentOutOfRangeException("firmwareFileType");
      }
    }

    private string GetHmiBasicFile(FirmwareFileType firmwareFileType)
    {
      switch (firmwareFileType)
      {
        case FirmwareFileType.Firmware:
        {
          return BasicHMIFirmwareFile;
        }
        case FirmwareFileType.Ddf:
        {
          return BasicHMIParameterFile;
        }
        default:
          throw new System.ArgumentOutOfRangeException("firmwareFileType");
      }
    }

    private string GetHmiAdvancedFile(FirmwareFileType firmwareFileType)
    {
      switch (firmwareFileType)
      {
        case FirmwareFileType.Firmware:
        {
          return AdvancedHMIFirmwareFile;
        }
        case FirmwareFileType.Ddf:
        {
          return AdvancedHMIParameterFile;
        }
        default:
          throw new System.ArgumentOutOfRangeException("firmwareFileType");
      }
    }

    /// <summary>
    /// Unlike GetFile, unknown or None HMI types and unmatched fieldbus types do not throw; the
    /// matching fields simply stay null.
    /// </summary>
    public FirmwareFiles GetFirmwareFiles(HMIType hmiType, FieldbusModuleType fieldbusType)
    {
      FirmwareFiles firmwareFiles = new FirmwareFiles();

      // Manufacturer
      firmwareFiles.Manufacturer = Manufacturer;

      // Drive: common for all
      firmwareFiles.DriveFirmwareFile = DriveFirmwareFile;
      // Drive files are copied for every HMI and fieldbus combination.
      firmwareFiles.DriveParameterFile = DriveParameterFile;

      // Fieldbus
      if (mHasFieldbusColumns)
      {
        // Any fieldbus type other than LON or Profibus leaves both fieldbus fields null.
        if (fieldbusType == FieldbusModuleType.LON)
        {
          firmwareFiles.FieldbusFirmwareFile = LONFirmwareFile;
          firmwareFiles.FieldbusParameterFile = LONParameterFile;
        }
        else if (fieldbusType == FieldbusModuleType.Profibus)
        {
          firmwareFiles.FieldbusFirmwareFile = ProfibusFirmwareFile;
          firmwareFiles.FieldbusParameterFile = ProfibusParameterFile;
        }
      }

      // HMI
      if (hmiType == HMIType.Advanced) 
      {
        // The help file depends on the fieldbus. With columns, LON picks the LON help file and
        // Profibus the Profibus one. NoFieldbus, or a row without columns, picks the generic one.
        // With columns, any other fieldbus leaves the help file null.
        firmwareFiles.HMIParameterFile = AdvancedHMIParameterFile;

        if (mHasFieldbusColumns && fieldbusType != FieldbusModuleType.NoFieldbus)
        {
          if (fieldbusType == FieldbusModuleType.LON)
          {
            firmwareFiles.HMIHelpFile = AdvancedHMILONHelpFile;
          }
          else if (fieldbusType == FieldbusModuleType.Profibus)
          {
            firmwareFiles.HMIHelpFile = AdvancedHMIProfibusHelpFile;
          }
        }
        else
        {
          firmwareFiles.HMIHelpFile = AdvancedHMIHelpFile;
        }
        
        firmwareFiles.HMIUnitFile = AdvancedHMIUnitFile;
        firmwareFiles.HMIFirmwareFile = AdvancedHMIFirmwareFile;
      }
      else if (hmiType == HMIType.Basic)
      {
        firmwareFiles.HMIParameterFile = BasicHMIParameterFile;

        // Same help file choice as for the advanced HMI, using the basic HMI columns.
        if (mHasFieldbusColumns && fieldbusType != FieldbusModuleType.NoFieldbus)
        {
          if (fieldbusType == FieldbusModuleType.LON)
          {
            firmwareFiles.HMIHelpFile = BasicHMILONHelpFile;
          }
          else if (fieldbusType == FieldbusModuleType.Profibus)
          {
            firmwareFiles.HMIHelpFile = BasicHMIProfibusHelpFile;
          }
        }
        else
        {
            firmwareFiles.HMIHelpFile = BasicHMIHelpFile;
        }

        firmwareFiles.HMIUnitFile = BasicHMIUnitFile;
        firmwareFiles.HMIFirmwareFile = BasicHMIFirmwareFile;
      }
      else if (hmiType == HMIType.Dpm && mHasFieldbusColumns)
      {
        // Dpm files are only taken from rows with fieldbus columns; otherwise the HMI fields stay
        // null, and Dpm has no unit or help file.
        firmwareFiles.HMIFirmwareFile = DpmFirmwareFile;
        firmwareFiles.HMIParameterFile = DpmParameterFile;
      }

      // Example: an advanced HMI with Profibus, in a row with fieldbus columns, yields the drive
      // files, the Profibus firmware and parameter files, and the advanced HMI firmware, parameter
      // and unit files with the advanced Profibus help file.
      return firmwareFiles;

      #endregion
    }
  }
}
