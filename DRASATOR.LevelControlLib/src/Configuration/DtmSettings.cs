using DRASATOR.DTMLib;
using DRASATOR.DTMLib.Configuration;
using DRASATOR.DTMLib.DeviceTypes;
using DRASATOR.DTMLib.Firmware;
using System;
using System.IO;
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.Configuration;
using Ixmetia.DTMKit.FDT;

namespace DRASATOR.LevelControlLib.Configuration
{
    /// <summary>
    /// This class is used to parameterize the ConfigurationManager. The ConfigurationManager
    /// provides data for loading the DTM (eg. Paths, Devicetype description and so on).
    /// <para>
    /// To provide a custom configuration (e.g. language of ConfigToolXL for CommDTM) the
    /// SetUserDefinedConfiguration to DRASATOR.LevelControlLib.Engine.ConfigurationManager can used.
    /// </para>
    /// </summary>
    /// <remarks>
    /// <para>
    /// Standard (WetterstaionDTM).
    ///     DRASATOR.LevelControlLib.Configuration.ConfigurationManager manager = new DRASATOR.LevelControlLib.Configuration.ConfigurationManager();
    ///     manager.SetUserDefinedConfiguration(dtmSettings);
    ///     DRASATOR.LevelControlLib.Engine.KernelDtm kernelDtm = new DRASATOR.LevelControlLib.Engine.LevelControlKernelDtm(guiHandle);
    ///     kernelDtm.Initialize(ref manager);
    /// </para>
    /// <para>
    /// ConfigToolXL - change language and change file for logging.
    ///   ConfigurationManager mConfigurationManager = new ConfigurationManager();
    ///   DtmSettings dtmSettings = mConfigurationManager.CreateCommDtmSettings(-1, "AF400");
    ///   mConfigurationManager.SetUserDefinedConfiguration(dtmSettings);
    /// </para>
    /// </remarks>
    public class DtmSettings : DtmSettingsDtmGenerator
    {
        #region Class-Internal
        private DtmFileSettings mDtmFileSettings;
        private string mInstallPath = "";
        #endregion
        #region Initializing
        /// <summary>
        /// The base constructor validates its arguments first, so a null parameterSettings or
        /// serialDriverSettings throws before installPath is checked.
        /// </summary>
        public DtmSettings(SerialDriverSettings serialDriverSettings, DTMFirmware firmwareInformation, ParameterSettings parameterSettings, DRASATORDevice drasatorDevice, DTMInformation dtmInformation, FileInfo dtmConfigfile, string deviceTypeDescription, string installPath, DtmFileSettings dtmFilesettings, bool isHighLevelProtocolRequired)
            : base(serialDriverSettings, firmwareInformation, parameterSettings, drasatorDevice, dtmInformation, dtmConfigfile, deviceTypeDescription, isHighLevelProtocolRequired)
        {
            // An empty installPath also throws ArgumentNullException here, not ArgumentException.
            if (installPath == null || installPath.Length == 0)
            {
                throw new ArgumentNullException("installPath");
            }
            mInstallPath = installPath;
            // Nothing checks that dtmFilesettings uses the same install path as this instance; the
            // two paths are kept independently.
            if (dtmFilesettings == null)
            {
                throw new ArgumentNullException("dtmFilesettings");
            }
            mDtmFileSettings = dtmFilesettings;
        }
        #endregion
        #region Properties
        /// <summary>
        /// This is the same folder as DataPath; localization files are expected under
        /// installPath\Data.
        /// </summary>
        public DirectoryInfo LocalizationFilesPath
        {
            get
            {
                return DataPath;
            }
        }
        /// <summary>
        /// The application data directory.
        /// </summary>
        public DirectoryInfo DataPath
        {
            get
            {
                return new DirectoryInfo(Path.Combine(InstallPath.FullName, "Data"));
            }
        }
        /// <summary>
        /// The firmware directory.
        /// </summary>
        public DirectoryInfo FirmwarePath
        {
            get 
            {
                // Example: installPath "dir" gives "dir\Data\Firmware". Each read builds a new
                // DirectoryInfo.
                return new DirectoryInfo(Path.Combine(DataPath.FullName, "Firmware"));
            }
        }
        /// <summary>
        /// The installation directory. 
        /// </summary>
        public DirectoryInfo InstallPath
        {
            get
            {
                return new DirectoryInfo(mInstallPath);
            }
        }
        /// <summary>
        /// Configuration for all files that differ between manufacturer.
        /// </summary>
        public DtmFileSettings DtmFileSettings
        {
            get { return mDtmFileSettings; }
        }
        #endregion
    }
}
