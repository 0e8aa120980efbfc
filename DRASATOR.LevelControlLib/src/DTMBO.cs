/*
 * Extends the shared business object for this device family by hooking kernel creation: before the
 * kernel is built it chooses a configuration manager, loads the DTM settings and points trace
 * logging at the configured log file; after it is built it hands the kernel's localization to that
 * manager. The loaded settings then supply the install, data, icon and logo paths used here and by
 * the parameter and documentation classes. The command factory is built over this assembly plus
 * the second assembly passed in.
 */
using DRASATOR.DTMLib;
using DRASATOR.LevelControlLib.Configuration;
using System.IO;
using DRASATOR.DTMLib.Engine;
using Ixmetia.DTMKit.FDT;
using DRASATOR.DTMLib.Firmware;
using DRASATOR.DTMLib.Parameter;
using Jigfdt.Fdt100;
using Ixmetia.DTMKit.DeviceDescription;
using DRASATOR.IDTMLib.Protocols;
using DRASATOR.DTMLib.Communication.HighLevelCommandFactory;
using DRASATOR.LevelControlLib.Parameter;
using System.Reflection;
using DRASATOR.DTMLib.Communication;
using DRASATOR.IDTMLib.DeviceInformation;
using DRASATOR.DTMLib.DeviceTypes;

namespace DRASATOR.LevelControlLib
{
    /// <summary>
    /// Contains the business object (known as business layer) for the device
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public abstract class DTMBO : DTMLib.DTMBO
    {

        /// <summary>
        /// Load XML control file with defined parameters
        /// </summary>
        protected ConfigurationManager mConfigurationManager;
        protected DtmSettings mDtmSettings;

        public DtmSettings Settings
        {
            get
            {
                return mDtmSettings;
            }
        }

        protected override void OnBeforeMakeKernel()
        {
            base.OnBeforeMakeKernel();
            // Uses the two configuration file paths when both files are reported present,
            // otherwise falls back to the manager's boolean constructor.
            if (ConfigurationManagerBase.ConfigurationFilesExist)
            {
                mConfigurationManager = new ConfigurationManager(
                    ConfigurationManagerBase.CommDTMConfigFile,
                    ConfigurationManagerBase.FirmwareUpdateConfigFile);
            }
            else
            {
                mConfigurationManager = new ConfigurationManager(true);
            }
            // Settings may come back null; then the trace configuration file is left untouched and
            // GetInstallPath later returns an empty string.
            mDtmSettings = mConfigurationManager.LoadDtmSettings(this);
            if (mDtmSettings != null)
                Ixmetia.DTMKit.Trace.Config.XmlConfigurationFile = mDtmSettings.DtmFileSettings.Log4netConfigFile.FullName;
        }

        protected override void OnAfterMakeKernel()
        {
            // Depends on OnBeforeMakeKernel having created mConfigurationManager and on mKernel
            // existing by this point.
            mConfigurationManager.Localization = mKernel.Localization;
            base.OnAfterMakeKernel();
        }

        public override string DeviceIconFile
        {
            get { return mDtmSettings.DtmFileSettings.DevicePictureFile.FullName; }
        }

        public override string CompanyLogoFile
        {
            get { return mDtmSettings.DtmFileSettings.CompanyLogoFile.FullName; }
        }

        protected override string GetInstallPath()
        {
            if (mDtmSettings != null)
                return mDtmSettings.InstallPath.FullName;

            return string.Empty;
        }

        protected override DRASATOR.DTMLib.Communication.HighLevelCommandFactory.HighLevelCommandFactoryNew CreateHighLevelCommandFactory(DRASATOR.BusinessModel.Parameter.IParameterManager parameterManager, System.Reflection.Assembly secondFactoryAssembly)
        {
            // Registers this assembly as the first factory source; the cast requires mKernel to be
            // the DRASATOR engine Kernel, or an InvalidCastException is thrown.
            return new HighLevelCommandFactoryNew(Assembly.GetExecutingAssembly(), secondFactoryAssembly, parameterManager, (DRASATOR.DTMLib.Engine.Kernel)mKernel);
        }

        protected override DirectoryInfo GetDataPath()
        {
            return mDtmSettings.DataPath;
        }
    }
}
