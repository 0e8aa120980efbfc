/*
 * Sets up the high-level side of the Drasator Modbus protocol on top of a low-level transport
 * handler that it creates itself. The constructor links the two handlers both ways, adopts the
 * low-level handler's driver, wraps both in a LowLevelIOWrapper and configures encryption on that
 * driver. The wrapper and driver are then shared by the pump-drive device table manager and by the
 * executers registered here. Before the base class runs a firmware job, the target device is first
 * selected by CAN id through the wrapper. The command mapping adds Drasator-specific executers for
 * five high-level command types after the base entries.
 */
using DRASATOR.CommDTM.Communication.Modbus.DrasatorModbus.HighLevel.Executer;
using DRASATOR.CommDTM.DeviceTypes;
using DRASATOR.CommDTM.PumpDrive.Communication.DrasatorModbus;
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.Configuration;
using DRASATOR.DTMLib.Drivers;
using DRASATOR.DTMLib.Firmware;
using DRASATOR.IDTMLib.DeviceInformation;
using DRASATOR.LevelControlLib.Engine;
using Ixmetia.DTMKit.Engine;
using Ixmetia.DTMKit.Trace;
using Ixmetia.ProtocolContract;

namespace DRASATOR.CommDTM.Communication.Modbus.DrasatorModbus.HighLevel
{
    public class DrasatorModbusHighLevelIOTransporthandler : HighLevelIOTransportHandler
    {
        public DrasatorModbusHighLevelIOTransporthandler(IIOJobManager ioJobManager, KitLogger ioResultLogger, KernelCommDtm kernel, DeviceDriverType driverType, string namedPipeName, string uniqueName)
            : base(ioJobManager, ioResultLogger, kernel, uniqueName)

        {
            this.DriverType = driverType;
            this.NamedPipeName = namedPipeName;

            // The low-level handler receives the same job manager, logger, kernel, driver type,
            // pipe name and unique name, and it provides the driver. mDriver must be read from it
            // before the wrapper and encryption setup below use it.
            mLowLevelTransporthandler = new DrasatorModbusIOTransportHandler(mIOJobManager, IOResultLogger, mKernel, driverType, namedPipeName, uniqueName);

            mLowLevelTransporthandler.SetHighLevelTransporthandler(this);
            mDriver = mLowLevelTransporthandler.Driver;

            mLowLevelIOWrapper = new LowLevelIOWrapper(mLowLevelTransporthandler, mDriver, IOResultLogger, IsLogEncrypted, mKernel);

            // Encryption settings are applied to the shared driver only after mDriver is assigned,
            // using the PumpMeter settings A, B and S with the last two arguments left null.
            DrasatorModbusEncryption.SetEncryptionSettings(mDriver, DeviceTypes.PumpMeter.Settings.A, DeviceTypes.PumpMeter.Settings.B, DeviceTypes.PumpMeter.Settings.S, null, null);
        }

        #region Properties

        /// <summary>
        /// Gets the protocol name 
        /// </summary>
        public override string ProtocolName
        {
            get { return "DRASATOR Modbus HL"; }
        }

        /// <summary>
        /// Gets the protocol type
        /// </summary>
        public override DeviceProtocolType ProtocolType
        {
            get { return DeviceProtocolType.DrasatorModbus; }
        }

        #endregion

        #region Protected methods

        protected override DeviceTableManager OnCreateDeviceTableManager()
        {
            return new DeviceTableManagerPumpDriveDrasatorModbus(ProtocolType, IOResultLogger, mKernel, mLowLevelIOWrapper, mDriver);
        }

        protected override string OnExecuteFirmwareJob(FirmwareJob fwJob)
        {
            // Set active device before firmware upload/download
            int canId = GetCanId(fwJob);
            // The active device is set by CAN id before the base firmware upload or download runs,
            // so the transfer is directed at that device.
            mLowLevelIOWrapper.SetActiveDeviceByCanId(canId, ProtocolSettings, false);

            return base.OnExecuteFirmwareJob(fwJob);
        }

        private int GetCanId(FirmwareJob fwJob)
        {
            // Do not support Id search
            if (fwJob.Address != 247)
            {
                // When the job address is not 247 and the job has a usable serial number, the
                // device table maps that serial number to a CAN id. A result of -1 means no match
                // and falls back to fwJob.Address. For example, address 5 with a serial number
                // found under CAN id 3 gives 3, while address 247 always gives 247.
                if (fwJob.SerialNumber != null && fwJob.SerialNumber.IsNumberAvailable)
                {
                    int canId = ((DeviceTable)DeviceTable).GetCanId(fwJob.SerialNumber);
                    if (canId != -1)
                    {
                        return canId;
                    }
                }
            }
            // Use supplied can id for other cases
            return fwJob.Address;
        }

        /// <summary>
        /// Build high level mapping
        /// </summary>
        /// <param name="ioAndDriverSettings">The device's IO settings</param>
        protected override void BuildHighLevelCommandExecuterMapping(SerialDriverSettings ioAndDriverSettings)
        {
            // The base entries are built first. The five entries below map high-level types to
            // Drasator Modbus executers that share the same wrapper and kernel; PumpStatus2 also
            // gets the IO settings, driver and logger, and ReadLiveData gets the IO settings.
            base.BuildHighLevelCommandExecuterMapping(ioAndDriverSettings);
            mHighLevelCommandMapper.Add(typeof(MessageSettings), new MessageSettingsExecuterDrasatorModbus(mLowLevelIOWrapper, mKernel));
            mHighLevelCommandMapper.Add(typeof(RTC), new RtcExecuterDrasatorModbus(mLowLevelIOWrapper, mKernel));
            mHighLevelCommandMapper.Add(typeof(RootMenu), new RootMenuExecuterDrasatorModbus(mLowLevelIOWrapper, mKernel));
            mHighLevelCommandMapper.Add(typeof(PumpStatus2), new PumpStatus2ExecuterDrasatorModbus(mLowLevelIOWrapper, ioAndDriverSettings, mKernel, mDriver, IOResultLogger));
            mHighLevelCommandMapper.Add(typeof(ReadLiveData), new ReadLiveDataExecuterDrasatorModbus(mLowLevelIOWrapper, ioAndDriverSettings, mKernel));
        }

        #endregion
    }
}
