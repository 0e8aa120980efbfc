/*
 * Base high-level transport handler that maps high-level command types to Modbus executers over a
 * low-level IO wrapper. It keeps the per-device DTM settings, serial driver settings and device
 * config loader in step with device identification. After the device table is built, it creates a
 * loader from the table's HMI entry and hands it to the low-level handler and to each Modbus
 * executer. The assignment is repeated when the executer mapping completes, so whichever of the
 * two steps runs last still leaves every executer with the current loader. Firmware jobs go
 * straight to the low-level handler.
 */
using DRASATOR.CommDTM.Communication.Modbus.DrasatorModbus;
using DRASATOR.CommDTM.Communication.Modbus.DrasatorModbus.HighLevel.Executer;
using DRASATOR.CommDTM.PumpControl.Communication.DrasatorService.HighLevel.Executer;
using DRASATOR.DTMLib;
using DRASATOR.DTMLib.Configuration;
using DRASATOR.DTMLib.Drivers;
using DRASATOR.DTMLib.Firmware;
using DRASATOR.LevelControlLib.Configuration;
using DRASATOR.LevelControlLib.Engine;
using Ixmetia.DTMKit.Trace;
using Ixmetia.ProtocolContract;
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.Loader;
using IOTransportHandler = DRASATOR.LevelControlLib.Communication.IOTransportHandler;

namespace DRASATOR.CommDTM.Communication
{
    public abstract class HighLevelIOTransportHandler : DTMLib.Drivers.HighLevelIOTransportHandler
    {
        readonly IConfigurationManager mConfigurationManager;
        protected IOTransportHandler mLowLevelTransporthandler;
        protected LowLevelIOWrapper mLowLevelIOWrapper;

        private SerialDriverSettings mSerialDriverSettings;
        protected DtmSettingsNewDeviceType mDeviceDtmSettings;
        /// <summary>
        /// Starts as an empty loader so that a non-null loader exists before the device table has
        /// been built.
        /// </summary>
        protected IDeviceConfigLoaderCommDtm mDeviceConfigLoader = new DeviceConfigLoader();
        
        protected HighLevelIOTransportHandler(IIOJobManager ioJobManager, KitLogger ioResultLogger, KernelCommDtm kernel, string uniqueName)
            : base(ioJobManager, ioResultLogger, kernel, uniqueName)
        {
            mConfigurationManager = kernel.ConfigurationManager;

        }

        protected HighLevelIOTransportHandler(IIOJobManager ioJobManager, KitLogger ioResultLogger, KernelCommDtm kernel, DeviceDriverType driverType, string namedPipeName, string uniqueName)
            : base(ioJobManager, ioResultLogger, kernel, driverType, namedPipeName, uniqueName)
        {
            mConfigurationManager = kernel.ConfigurationManager;
        }

        public override SerialDriverSettings CurrentIOSettings
        {
            get
            {
                // With no loaded settings, each call logs and returns a new default instance that
                // is not stored, so any change made to it is lost.
                if (mSerialDriverSettings != null)
                    return mSerialDriverSettings;

                KitLogger.GetErrorLogger().Info("CurrentIOSettings of DrasatorModbusHighLevelIOTransporthandler == null!");
                return new SerialDriverSettings();
            }
        }


        protected override string OnExecuteFirmwareJob(FirmwareJob fwJob)
        {
            // A derived class must assign the low-level handler before any firmware job runs;
            // otherwise this call dereferences null.
            return mLowLevelTransporthandler.ExecuteFirmwareJob(fwJob);
        }

        protected override void DeleteOldDtmSettings()
        {
            // Clearing the settings makes IsHighLevelProtocolRequiredForDtm fall back to the base
            // value until new settings are loaded.
            mDeviceDtmSettings = null;
        }

        protected override void LoadDtmSettings(DeviceIdentificationInfo deviceIdentificationInfo)
        {
            mDeviceDtmSettings = IOTransportHandler.LoadDtmSettings(mConfigurationManager, deviceIdentificationInfo.DeviceId, deviceIdentificationInfo.ProductId);
        }

        protected override void OnDeviceTableBuildCompleted(DTMLib.Communication.DeviceTableBase deviceTableBase)
        {
            // The loader is created first, then passed to the low-level handler, then assigned to
            // the executers, so every consumer gets the same instance.
            mDeviceConfigLoader = OnCreateDeviceConfigLoader(deviceTableBase);

            if (mLowLevelTransporthandler != null)
            {
                mLowLevelTransporthandler.UseDeviceConfigLoaderFromHighLevelTransporthandler(mDeviceConfigLoader);
            }
            AssignDeviceConfigLoaderToAllExecuter();
        }

        protected virtual IDeviceConfigLoaderCommDtm OnCreateDeviceConfigLoader(DTMLib.Communication.DeviceTableBase deviceTableBase)
        {
            // Falls back to an empty loader when the table is not a DeviceTable or has no HMI
            // entry. Otherwise it uses the HMI device id and firmware version together with
            // mDeviceDtmSettings as loaded at that moment.
            DeviceTable deviceTable = deviceTableBase as DeviceTable;
            if (deviceTable == null) return new DeviceConfigLoader();

            if (deviceTable.HmiEntry == null)
            {
                KitLogger.GetErrorLogger().Warn("DeviceConfigLoader for device couldn't be created, because HMI has not been found! Empty DeviceConfigLoader is used!");
                return new DeviceConfigLoader();
            }

            return CreateDeviceConfigLoader(mDeviceDtmSettings as DtmSettings, deviceTable.HmiEntry.DeviceId, deviceTable.HmiEntry.FirmwareVersion);
        }

        public static IDeviceConfigLoaderCommDtm CreateDeviceConfigLoader(DtmSettings dtmSettings, int deviceId, string firmwareVersion)
        {
            // An empty firmware version gives an empty loader. Device id 131074 takes its
            // directories from PumpDriveConfig, but only if the install directory is set. Any
            // other id takes them from the DTM file settings, and null settings give an empty
            // loader.
            if (!string.IsNullOrEmpty(firmwareVersion))
            {
                if (deviceId == 131074)
                {
                    if (!string.IsNullOrEmpty(PumpDriveConfig.InstallDirectory))
                    {
                        return new DeviceConfigLoader(PumpDriveConfig.FirmwareDirectory, PumpDriveConfig.UnpackedFirmwareDirectory, PumpDriveConfig.FirmwareZipfilePrefix, firmwareVersion);
                    }
                }
                else if (dtmSettings != null)
                {
                    var fileSettings = dtmSettings.DtmFileSettings;
                    return new DeviceConfigLoader(fileSettings.FirmwareDirectory.FullName, fileSettings.UnpackedFirmwareDirectory.FullName, dtmSettings.FirmwareZipfilePrefix, firmwareVersion);
                }
            }
            return new DeviceConfigLoader();
        }

        private void AssignDeviceConfigLoaderToAllExecuter()
        {
            // Only HighLevelCommandExecuterDrasatorModbus executers receive the loader; all others
            // are left unchanged.
            foreach (HighLevelCommandExecuter executer in mHighLevelCommandMapper.Executers)
            {
                HighLevelCommandExecuterDrasatorModbus modbusExecuter = executer as HighLevelCommandExecuterDrasatorModbus;
                if (modbusExecuter != null)
                {
                    modbusExecuter.DeviceConfigLoader = mDeviceConfigLoader;
                }
            }
        }

        protected override void LoadSerialDriverSettings(int deviceId)
        {
            // When no settings are found, the low-level handler is not updated and only the null
            // state is logged.
            mSerialDriverSettings = mConfigurationManager.LoadSerialDriverSettings(deviceId);

            //set fieldbuscommunication
            if (mSerialDriverSettings != null)
            {
                if (mLowLevelIOWrapper != null)
                {
                    mLowLevelTransporthandler.UseIOSettingsFromHighLevelTransporthandler(mSerialDriverSettings);
                }
                return;
            }
            KitLogger.GetErrorLogger().Info("mSerialDriverSettings == null: " + (mSerialDriverSettings == null));
        }

        protected override bool IsHighLevelProtocolRequiredForDtm 
        { 
            get
            {
                // Once DTM settings are loaded they decide the value; until then, the base default
                // applies.
                if(mDeviceDtmSettings != null)
                    return mDeviceDtmSettings.IsHighLevelProtocolRequired;
                return base.IsHighLevelProtocolRequiredForDtm;
            } 
        }

        protected override void BuildHighLevelCommandExecuterMapping(SerialDriverSettings ioAndDriverSettings)
        {
            // Every executer shares the same wrapper, settings and kernel; executers created here
            // get the device loader only when OnCommandExecuterMappingCompleted runs.
            mHighLevelCommandMapper.Add(typeof(UploadParameter), new UploadExecuterDrasatorModbus(mLowLevelIOWrapper, ioAndDriverSettings, mKernel));

            mHighLevelCommandMapper.Add(typeof(DownloadParameter), new DownloadExecuterDrasatorModbus(mLowLevelIOWrapper, ioAndDriverSettings, mKernel));

            mHighLevelCommandMapper.Add(typeof(Function), new FunctionExecuterDrasatorModbus(mLowLevelIOWrapper, ioAndDriverSettings, mKernel));

            

            mHighLevelCommandMapper.Add(typeof(AcknowledgeFailure), new AcknowledgeAlarmExecuterDrasatorModbus(mLowLevelIOWrapper, ioAndDriverSettings, mKernel));

            mHighLevelCommandMapper.Add(typeof(GetFailures), new GetFailuresExecuter(mLowLevelIOWrapper, ioAndDriverSettings, mKernel));

            mHighLevelCommandMapper.Add(typeof(ClearHistory), new ClearHistoryExecuter(mLowLevelIOWrapper, ioAndDriverSettings, mKernel));

            mHighLevelCommandMapper.Add(typeof(HMISimulator), new HMISimulatorExecuter(mLowLevelIOWrapper, ioAndDriverSettings, mKernel));

            mHighLevelCommandMapper.Add(typeof(Histogramm), new HistogramExecuter(mLowLevelIOWrapper, ioAndDriverSettings, mKernel));

            mHighLevelCommandMapper.Add(typeof(Reset), new ResetExecuter(mLowLevelIOWrapper, ioAndDriverSettings, mKernel));

            mHighLevelCommandMapper.Add(typeof(Poll), new PollExecuter(mLowLevelIOWrapper, ioAndDriverSettings, mKernel));
        }

        protected override void OnCommandExecuterMappingCompleted()
        {
            AssignDeviceConfigLoaderToAllExecuter();
        }

        protected override void OnPrepareToRelease()
        {
            base.OnPrepareToRelease();
            // The driver's encryption state is released after the base release preparation has
            // run.
            DrasatorModbusEncryption.ReleaseEncryption(mDriver);
        }

    }
}
