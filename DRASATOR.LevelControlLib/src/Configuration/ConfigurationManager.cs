/*
 * Specializes the base configuration manager for this library. Its constructors decide which
 * sources get loaded: the CommDTM config file, the firmware update config, default serial driver
 * settings, and an overview of installed DTMs; a private constructor behind a factory loads only
 * generated DTMs. The overrides supply DTM file settings and pump drive settings, and they answer
 * DTM settings lookups and device-type questions. Settings lookups map the device id first and
 * check it against the installed-DTM dictionary. Generated DTMs and known DTMs then take separate
 * loading paths.
 */
using System;

namespace DRASATOR.LevelControlLib.Configuration
{
  /// <summary>
  /// Verwaltung der speziellen CommDTM-Konfiguration, der Firmware-Update-Konfiguration sowie der Gerätebeschreibungen.
  /// Siehe auch den Kommentar zu <see cref="ConfigurationManagerBase"/>.
  /// </summary>
  public class ConfigurationManager : ConfigurationManagerBase
  {
    /// <summary>
    /// Constructor
    /// </summary>
    public ConfigurationManager(bool buildOverviewOfInstalledDtms)
    {
      // Serial driver defaults are loaded in every case, before the optional scan of installed
      // DTMs.
      LoadDefaultSerialDriverSettings();

      if (buildOverviewOfInstalledDtms)
        BuildOverviewOfInstalledDtms();
    }

      /// <summary>
      /// This constructor needs a non-empty path and loads only the CommDTM config and the serial
      /// defaults. It loads no firmware update config and builds no installed-DTM overview.
      /// </summary>
      public ConfigurationManager(string commDtmConfigfile)
    {
      if (commDtmConfigfile == null || commDtmConfigfile.Length == 0)
        throw new ArgumentException("CommDtmConfigfile not specified.", nameof(commDtmConfigfile));

      mCommDtmConfigfile = commDtmConfigfile;
      LoadCommDtmConfig();

      LoadDefaultSerialDriverSettings();
    }

    /// <summary>
    /// Constructor
    /// </summary>
    public ConfigurationManager(string commDtmConfigfile, string firmwareUpdateConfigfile)
    {
      if (commDtmConfigfile == null || commDtmConfigfile.Length == 0)
        throw new ArgumentException("CommDtmConfigfile not specified.", nameof(commDtmConfigfile));
      // Unlike the single-path constructor, this one also requires the file to exist and throws
      // FileNotFoundException if it does not.
      if (!System.IO.File.Exists(commDtmConfigfile))
        throw new System.IO.FileNotFoundException("CommDtmConfigfile does not exist.");

      mCommDtmConfigfile = commDtmConfigfile;
      // Both config paths are set before any load call runs.
      InitializeFirmwareUpdateConfigFile(firmwareUpdateConfigfile);

      LoadCommDtmConfig();
      LoadFirmwareUpdateConfig();

      LoadDefaultSerialDriverSettings();
      BuildOverviewOfInstalledDtms();
    }

    /// <summary>
    /// Reached only through CreateInstanceForHartDTMs. It builds the overview of generated DTMs and
    /// loads no config files or serial defaults.
    /// </summary>
    private ConfigurationManager()
    {
      BuildOverviewOfGeneratedInstalledDtms();
    }

    public static ConfigurationManager CreateInstanceForHartDTMs()
    {
      return new ConfigurationManager();
    }

    #region overrides

    protected override DtmFileSettings OnLoadDtmFileSettings(string installPath, string vendor, string dtmName, string functionFilename)
    {
      // The vendor argument is ignored, and the fixed vendor from DRASATOR.DTMLib.Config is used
      // instead.
      return new DtmFileSettings(installPath, DRASATOR.DTMLib.Config.Vendor, dtmName, functionFilename);
    }

    protected override DtmFileSettings OnLoadDtmFileSettings(string installPath, System.Xml.XmlDocument xmlDocumentDtmConfig)
    {
      string dtmName = GetDtmLongName(xmlDocumentDtmConfig);
          string vendor = GetVendor(xmlDocumentDtmConfig);
      // Settings built from the DTM's XML config always get an empty function filename.
      return new DtmFileSettings(installPath, vendor, dtmName, "");
    }

    protected override PumpDriveSettings OnGetPumpDriveSettings()
    {
      return new PumpDriveSettings()
      {
        FirmwareDirectory = DRASATOR.DTMLib.PumpDriveConfig.FirmwareDirectory,
        FirmwareZipfilePrefix = DRASATOR.DTMLib.PumpDriveConfig.FirmwareZipfilePrefix,
        UnpackedFirmwareDirectory = DRASATOR.DTMLib.PumpDriveConfig.UnpackedFirmwareDirectory,
        InstallDirectory = DRASATOR.DTMLib.PumpDriveConfig.InstallDirectory,
      };
    }

    protected override DtmSettings DoLoadDtmSettings(int deviceId, string productId)
    {
      // The mapped id is used for the lookups, while the checks receive the raw id.
      // DoCheckIsDtmInstalled maps the id itself.
      int mappedDeviceId = GetMappedDeviceId(deviceId, productId);
      if (CheckIsDtmInstalled(deviceId, productId))
      {
        if (IsGeneratedDtm(deviceId, productId))
        {
          mLogger.Info(string.Format("LoadDtmSettings for device-id {0:X} and productId {1}.", deviceId, productId));
          return LoadDtmSettingsForGeneratedDtm(mappedDeviceId, productId);
        }
        else
        {
          mLogger.Info(string.Format("LoadDtmSettings for device-id {0:X} and productId {1}.", deviceId, productId));
          DTMConfig dtmConfig = KnownDevices.GetDTMConfigForDeviceTypesId(mappedDeviceId);
          return LoadDtmSettingsOfKnownDtm(mappedDeviceId, dtmConfig);
        }
      }
      else
      {
        mLogger.Info(string.Format("LoadDtmSettings failed. Dtm for device-id {0:X} and productId {1} is not installed.", deviceId, productId));
        // Returns null when the DTM is not installed, so callers must handle a null result.
        return null;
      }
    }

    protected override bool DoCheckIsDtmInstalled(int deviceId, string productId)
    {
      // A device id of int.MaxValue never counts as installed.
      if (deviceId != int.MaxValue)
      {
        int mappedDeviceId = GetMappedDeviceId(deviceId, productId);
        if (mDtmInstallInfoInstalledDtms.ContainsKey(mappedDeviceId))
          return true;
      }
      return false;
    }

    protected override bool DoCheckIsNewDeviceType(int deviceId, string productId)
    {
      // All three conditions must hold: a real id, a type unknown to the CommDTM, and a loaded
      // firmware update config.
      if (deviceId != int.MaxValue && !CheckIsDeviceTypeKnownInCommDTM(deviceId, productId) && mXmlDocumentFirmwareUpdateConfig != null)
      {
        // The id is formatted as uppercase hex. For example, 255 gives the path
        // DRASATOR/devices/device[@id='FF'].
        string searchPath = string.Format("DRASATOR/devices/device[@id='{0:X}']", deviceId);
        return mXmlDocumentFirmwareUpdateConfig.SelectSingleNode(searchPath) != null;
      }
      return false;
    }
    #endregion overrides





  }
}
