/*
 * Defines request and response frame structs and a transport handler for the REEL Modbus protocol
 * over a serial driver with even parity. The handler builds one DeviceIOHandlerReel on its driver.
 * It shares that instance with the firmware download executer, every high-level command executer
 * and the device table manager, so their traffic and logging pass through it. Firmware jobs
 * resolve the target address from the device table and download. Afterwards they can rebuild the
 * device table until every previously known serial number reappears.
 */
using System;
using System.Threading;
using DRASATOR.CommDTM.Communication.Modbus.DrasatorModbus;
using DRASATOR.CommDTM.PumpDrive.Communication.Reel.HighLevelExecuter;
using DRASATOR.CommDTM.PumpDrive.Firmware;
using DRASATOR.DTMLib;
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.Configuration;
using DRASATOR.DTMLib.Drivers;
using DRASATOR.IDTMLib.DeviceInformation;
using DRASATOR.LevelControlLib.Engine;
using DRASATOR.PumpDriveLib.Devices.Fieldbus;
using Ixmetia.DTMKit.Drivers.RS232;
using Ixmetia.DTMKit.Trace;
using Ixmetia.DTMKit.XML;
using Ixmetia.ProtocolContract;

namespace DRASATOR.CommDTM.PumpDrive.Communication.Reel
{
    /// <summary>
    /// Plain carrier of address, function code and request bytes; the array reference is stored as
    /// given.
    /// </summary>
    public struct ReelRequestFrame
    {
        public int DeviceAddress;
        public int FunctionCode;
        public Byte[] RequestDataFrame;

        public ReelRequestFrame(int deviceAddress, int functionCode, Byte[] requestDataFrame)
        {
            DeviceAddress = deviceAddress;
            FunctionCode = functionCode;
            RequestDataFrame = requestDataFrame;
        }
    }

    public struct ReelResponseFrame
    {
        private readonly byte[] mReplyBytes;
        private readonly string mError;

        public ReelResponseFrame(Byte[] reply, string error)
        {
            mReplyBytes = reply;
            mError = error;
        }

        /// <summary>
        /// True only when an error text is present and non-empty; a default instance has a null
        /// error and counts as success.
        /// </summary>
        public bool IsError
        {
            get
            {
                bool isError = false;
                if (null != mError && 0 < mError.Length)
                {
                    isError = true;
                }

                return isError;
            }
        }

        public String Error
        {
            get
            {
                return mError;
            }
        }

        public Byte[] ReplyBytes
        {
            get
            {
                return mReplyBytes;
            }
        }
    }

    public class ReelIOTransportHandler : HighLevelIOTransportHandler
    {
        private readonly FirmwareDownloadExecuterReel mFirmwareDownloadExecuterReel;
        private readonly DeviceIOHandlerReel mDeviceIOHandler;
        private readonly byte[] mDataForHmiDetectJob;
        private readonly DRASATOR.DTMLib.Engine.Kernel mKernel;

        private IDriverTransaction Driver
        {
            get { return mDriver as IDriverTransaction; }
        }

        public override string ProtocolName
        {
            get
            {
                return "REEL Modbus Protocol";
            }
        }

        public override DeviceProtocolType ProtocolType
        {
            get
            {
                return DeviceProtocolType.ReelModbus;
            }
        }


        /// <summary>
        /// Casts the base table, so base.DeviceTable must be of this DeviceTable type.
        /// </summary>
        private DeviceTable ReelDeviceTable
        {
            get
            {
                return (DeviceTable)base.DeviceTable;
            }
        }
        /// <summary>
        /// Creates the shared IO handler from the driver available at construction; the detect
        /// request data is parsed once here.
        /// </summary>
        public ReelIOTransportHandler(IIOJobManager ioJobManager, KitLogger ioResultLogger, KernelCommDtm kernel, DeviceDriverType driverType, string namedPipeName, string uniqueName)
            : base(ioJobManager, ioResultLogger, kernel, driverType, namedPipeName, uniqueName)
        {
            mDeviceIOHandler = new DeviceIOHandlerReel(this.Driver, IOResultLogger);
            mFirmwareDownloadExecuterReel = new FirmwareDownloadExecuterReel(mDeviceIOHandler);
            mDataForHmiDetectJob = Util.FromString("00600002");
            mKernel = kernel;
        }

        protected override void BuildHighLevelCommandExecuterMapping(SerialDriverSettings ioAndDriverSettings)
        {
            // Each command type maps to its own executer, all sharing the IO handler, device
            // table, kernel and settings passed in.
            mHighLevelCommandMapper.Add(typeof(UploadParameter), new UploadExecuterReel(mDeviceIOHandler, ReelDeviceTable, mKernel, ioAndDriverSettings));
            mHighLevelCommandMapper.Add(typeof(DownloadParameter), new DownloadExecuterReel(mDeviceIOHandler, ReelDeviceTable, mKernel, ioAndDriverSettings));
            mHighLevelCommandMapper.Add(typeof(Function), new FunctionExecuterReel(mDeviceIOHandler, ReelDeviceTable, mKernel, ioAndDriverSettings));
            mHighLevelCommandMapper.Add(typeof(AcknowledgeFailure), new AcknowledgeAlarmExecuterReel(mDeviceIOHandler, ReelDeviceTable, mKernel, ioAndDriverSettings));
            mHighLevelCommandMapper.Add(typeof(Reset), new ResetExecuterReel(mDeviceIOHandler, ReelDeviceTable, mKernel, ioAndDriverSettings));
            mHighLevelCommandMapper.Add(typeof(GetFailures), new GetFailuresExecuterReel(mDeviceIOHandler, ReelDeviceTable, mKernel, ioAndDriverSettings));
        }

        protected override void OnCommandExecuterMappingCompleted()
        {
        }
		
		protected override DeviceTableManager OnCreateDeviceTableManager()
        {
            // Gives the table manager the same IO handler and driver that the command executers
            // use.
            return new DeviceTableManagerPumpDriveReelModbus(ProtocolType, IOResultLogger, mKernel, mDeviceIOHandler, this.mDriver);
        }
        /// <summary>
        /// Succeeds only for a connected device whose DeviceId is -1; pingInformation is left
        /// unchanged.
        /// </summary>
        protected override bool OnPing(DeviceIdentificationInfo deviceIdentificationInfo, ref PingInformation pingInformation)
        {
            if (null != deviceIdentificationInfo && deviceIdentificationInfo.IsDeviceConnected && deviceIdentificationInfo.DeviceId == -1)
            {
                return true;
            }

            return false;
        }

        protected override bool IsHighLevelProtocolRequiredForDtm
        {
            get { return true; }
        }

        protected override IDriver OnCreateRS232Driver()
        {
            // Explicit cast, so the base driver must be a DRASATORDriver; only parity is changed
            // in its settings.
            var serialDriver = (DRASATORDriver)base.OnCreateRS232Driver();
            serialDriver.Settings.Parity = System.IO.Ports.Parity.Even;
            return serialDriver;
        }

        private bool TransmitFirmwareJobToDevice(FirmwareJob fwJobPumpDrive)
        {
            // Keeps the low 16 bits; for example 0x10005 becomes 5. Address 247 is used as given
            // even when a serial number exists. Any other address is replaced by the CAN id found
            // for that serial number.
            int address = fwJobPumpDrive.Address & 0xFFFF;
            if (fwJobPumpDrive.SerialNumber != null && address != 247) //check for boot
            {
                address = this.ReelDeviceTable.GetCanId(fwJobPumpDrive.SerialNumber);
                if (address == -1)
                {
                    fwJobPumpDrive.Error = "Bad serialnumber: " + fwJobPumpDrive.Address;
                    return false;
                }
            }

            byte[] hdr = null;
            // Reply, error and header come back through the job; the job's error decides the
            // result at the end.
            fwJobPumpDrive.Reply = this.DownloadFirmware(address, fwJobPumpDrive.FunctionCode, fwJobPumpDrive.Data, fwJobPumpDrive.Noresponse, ProtocolSettings, ref fwJobPumpDrive.Error, ref hdr);

            if (fwJobPumpDrive.RebuildMappingTable)
            {
                // The wait happens once, and WaitAfter is reset to zero so a repeated transmission
                // of the same job does not wait again.
                if (fwJobPumpDrive.WaitAfter.Ticks > 0)
                {
                    System.Threading.Thread.Sleep(fwJobPumpDrive.WaitAfter);
                    fwJobPumpDrive.WaitAfter = new TimeSpan(0);
                }
                // Snapshot taken before rebuilding, used to check that no serial number has
                // disappeared.
                DeviceTable oldDevTable = ReelDeviceTable.Clone();

                // Up to 50 rebuilds, each failed one followed by a one-second pause. A rebuild
                // passes when every old serial number is present in the new table. Added devices
                // are allowed, and an empty old table passes on the first rebuild.
                int maxTries = 50;
                int tries;
                for (tries = 0; tries < maxTries; tries++)
                {
                    BuildDeviceTable(true);

                    bool isOk = true;

                    if (oldDevTable.AllSerialNumbers.Length > 0)
                    {
                        var sc = new System.Collections.Specialized.StringCollection();
                        sc.AddRange(ReelDeviceTable.AllSerialNumbers);

                        foreach (var serialNumber in oldDevTable.AllSerialNumbers)
                        {
                            if (!sc.Contains(serialNumber))
                            {
                                isOk = false;
                                break;
                            }
                        }
                    }

                    if (isOk)
                    {
                        break;
                    }
                    Thread.Sleep(1000);
                }

                // Overwrites any error left by the download itself.
                if (tries >= maxTries)
                {
                    fwJobPumpDrive.Error = "Can't reload device table.";
                }
            }

            return string.IsNullOrEmpty(fwJobPumpDrive.Error);
        }

        private Byte[] DownloadFirmware(int id, FunctionCodes codes, Byte[] bytes, bool noresponse, ProtocolSettings protocolSettings, ref string error, ref byte[] hdr)
        {
            return mFirmwareDownloadExecuterReel.Execute(id, codes, bytes, noresponse, protocolSettings, ref error, ref hdr);
        }

        /// <summary>
        /// Sends a fixed read request to address 1 and discards reply and error, so the outcome
        /// appears only in the IO handler's log.
        /// </summary>
        public void ExecuteHmiDetectJob()
        {
            int adress = 1;
            string error = null;
            byte[] hdr = null;
            mDeviceIOHandler.IO(adress, FunctionCodes.ReadHoldingRegisters, mDataForHmiDetectJob, false, ref error, ref hdr);
        }

        protected override string OnExecuteFirmwareJob(DRASATOR.DTMLib.Firmware.FirmwareJob fwJob)
        {
            // Other firmware job types are not processed and yield an empty string. Processed jobs
            // yield "done" whatever the outcome, which is kept in the job's Error field.
            var fw = fwJob as FirmwareJob;
            if (fw != null)
            {
                TransmitFirmwareJobToDevice(fw);
                return "done";
            }

            return string.Empty;
        }

        protected override void OnPrepareToRelease()
        {
            // The base release runs before the encryption tied to the driver is released.
            base.OnPrepareToRelease();
            DrasatorModbusEncryption.ReleaseEncryption(mDriver);
        }
    }
}
