/*
 * Builds and formats the frames of the Service/M variant of the DRASATOR Modbus protocol and runs
 * that protocol's transport layer. A request frame is laid out as address, function code, sub
 * code, an optional device number, header, data and CRC. The response frame and the sub command
 * handle the same sub code plus device number header when replies are parsed. The transport
 * handler sets up the serial driver, maps high-level contract commands to executers and runs
 * firmware jobs. Each ping pushes the device's encryption state into the executers, and a flag set
 * around each firmware command makes request pacing use the job's timings instead of the main
 * module's.
 */
using System;
using System.Linq;
using System.Text;
using DRASATOR.CommDTM.Communication.Modbus.DrasatorModbus;
using DRASATOR.CommDTM.ServiceM.Firmware.Jobs;
using DRASATOR.DTMLib.Communication.ServiceM;
using DRASATOR.DTMLib.Firmware;
using DRASATOR.IDTMLib.DeviceInformation;
using Ixmetia.DTMKit.Drivers.RS232;
using Ixmetia.DTMKit.Engine;
using Ixmetia.DTMKit.Engine.Channel;
using Ixmetia.DTMKit.Trace;
using DRASATOR.CommDTM.ServiceM.Firmware.Commands;
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.Communication.Modbus;
using DRASATOR.DTMLib.Configuration;
using DRASATOR.DTMLib.Drivers;
using DRASATOR.DTMLib.Loader;
using DRASATOR.LevelControlLib.Communication;
using DRASATOR.LevelControlLib.Configuration;
using DRASATOR.LevelControlLib.Engine;
using Ixmetia.ProtocolContract;
using System.Threading;
using DRASATOR.CommDTM.Communication.Modbus.DrasatorServiceM.Commands.AcknowledgeMessages;
using DRASATOR.CommDTM.Communication.Modbus.DrasatorServiceM.HighLevel.Executer;
using DRASATOR.CommDTM.ServiceM.Firmware;

namespace DRASATOR.CommDTM.Communication.Modbus.DrasatorServiceM
{
    #region CommandFrameClasses, CommandFrameFactories

    #region RequestFrame

    /// <summary>
    /// Request frame that puts the optional device number right after the sub code; with
    /// DeviceNumber null the frame is one byte shorter and every later part moves forward by one.
    /// </summary>
    public class DrasatorServiceMRequestFrame : DrasatorModbusRequestFrame
    {
        /// <summary>
        /// Defaults to 0x00, so a device number byte is sent unless a caller sets this to null.
        /// </summary>
        public byte? DeviceNumber = 0x00;

        #region ModBus Request

        public override byte[] Request
        {
            get
            {
                int headerLength = HeaderInfo == null ? 0 : HeaderInfo.Length;
                int dataLength = RequestData == null ? 0 : RequestData.Length;
                int crcLength = CRC == null ? 0 : CRC.Length;
                int deviceAddressLength = 1;
                int functionCodeLength = 1;
                int subCodeLength = 1;
                int deviceNumberLength = DeviceNumber == null ? 0 : 1;

                // Example: device number present, 2 header bytes, 4 data bytes and 2 CRC bytes
                // give 1+1+1+1+2+4+2 = 12 bytes, with the header at index 4, the data at 6 and the
                // CRC at 10.
                var requestFrame = new byte[deviceAddressLength + functionCodeLength + subCodeLength + deviceNumberLength + headerLength + dataLength + crcLength];
                int index = 0;
                requestFrame[index++] = DeviceAddress;
                requestFrame[index++] = FunctionCode;
                requestFrame[index++] = SubCode;
                if (DeviceNumber != null)
                {
                    requestFrame[index++] = (byte)DeviceNumber;
                }

                // A null or empty header, data or CRC adds zero bytes and is skipped, so position
                // still lands correctly for the parts that follow.
                var position = index;
                if (headerLength > 0)
                    Buffer.BlockCopy(HeaderInfo, 0, requestFrame, position, headerLength);
                position += headerLength;
                if (dataLength > 0)
                    Buffer.BlockCopy(RequestData, 0, requestFrame, position, dataLength);
                position += dataLength;
                if (crcLength > 0)
                    Buffer.BlockCopy(CRC, 0, requestFrame, position, crcLength);
                return requestFrame;
            }
        }

        /// <summary>
        /// Shows RequestDataDecrypted in the data field when it is set and tags the line with
        /// decrypted, so a log reader knows the bytes shown are not RequestData, which is what
        /// Request puts into the frame.
        /// </summary>
        public override string ToString()
        {
            string headerInfo = ModbusRequestFrameBase.ConvertToHexString(HeaderInfo);
            string requestData;

            if (RequestDataDecrypted != null)
            {
                requestData = ModbusRequestFrameBase.ConvertToHexString(RequestDataDecrypted);
            }
            else
            {
                requestData = ModbusRequestFrameBase.ConvertToHexString(RequestData);
            }

            string crc = ModbusRequestFrameBase.ConvertToHexString(CRC);
            // A null device number shows as an empty field; otherwise it is two hex digits, e.g. 5
            // becomes 05.
            string deviceNumber = DeviceNumber == null ? "" : ((byte)DeviceNumber).ToString("X").PadLeft(2, '0');
            string result = $"Address={DeviceAddress.ToString("X").PadLeft(2, '0')}; FunctionCode={FunctionCode.ToString("X").PadLeft(2, '0')}; SubCode={SubCode.ToString("X").PadLeft(2, '0')}; DeviceNumber={deviceNumber}; HeaderInfo={headerInfo}; RequestData={requestData}; CRC={crc}";
            if (RequestDataDecrypted != null)
            {
                result += "; decrypted";
            }

            return result;
        }

        #endregion
    }

    #endregion

    #region ResponseFrame

    /// <summary>
    /// Response frame with the same optional device number after the sub code; DeviceNumber starts
    /// as null and is filled through AdditionalCommandHeader.
    /// </summary>
    public class DrasatorServiceMResponseFrame : DrasatorModbusResponseFrame
    {
        public byte? DeviceNumber;


        public DrasatorServiceMResponseFrame(IDriver driver)
            : base(driver)
        {
        }
        
        public override byte[] Response
        {
            get
            {
                // An error reply is rebuilt as address, function code and exception code only,
                // written into the first three bytes of an array sized by ReponseLength.
                if (IsError)
                {
                    var errResponseFrame = new byte[ReponseLength];
                    var idx = 0;
                    errResponseFrame[idx++] = DeviceAddress;
                    errResponseFrame[idx++] = FunctionCode;
                    errResponseFrame[idx++] = ModbusExceptionCode;
                    return errResponseFrame;
                }

                var responseFrame = new byte[ReponseLength];
                var index = 0;
                responseFrame[index++] = DeviceAddress;
                responseFrame[index++] = FunctionCode;
                responseFrame[index++] = SubCode;
                if (DeviceNumber != null)
                {
                    responseFrame[index++] = (byte)DeviceNumber;
                }

                var position = index;
                if ((DataHeader != null) && (DataHeader.Length > 0))
                {
                    Buffer.BlockCopy(DataHeader, 0, responseFrame, position, DataHeader.Length);
                    position += DataHeader.Length;
                }

                // A non-zero exception code overwrites index 2, the byte where SubCode was just
                // written; the data header written before this is not moved.
                if (ModbusExceptionCode != 0)
                {
                    const int exceptionFrameIndex = 2;
                    responseFrame[exceptionFrameIndex] = ModbusExceptionCode;
                }
                // The body and then the CRC follow the header; a null or empty part is skipped
                // without advancing position.
                if ((ResponseDataBody != null) && (ResponseDataBody.Length > 0))
                {
                    Buffer.BlockCopy(ResponseDataBody, 0, responseFrame, position, ResponseDataBody.Length);
                    position += ResponseDataBody.Length;
                }

                if ((CRC != null) && (CRC.Length > 0))
                    Buffer.BlockCopy(CRC, 0, responseFrame, position, CRC.Length);

                return responseFrame;
            }
        }

        /// <summary>
        /// Covers the one or two bytes after the function code. The getter returns SubCode, plus
        /// DeviceNumber when it is set. The setter takes value[0] as SubCode and value[1] as
        /// DeviceNumber, ignores null or empty input, and leaves DeviceNumber as it was for a
        /// one-byte value.
        /// </summary>
        public override byte[] AdditionalCommandHeader
        {
            get
            {
                if (DeviceNumber != null)
                    return new[] { SubCode, (byte)DeviceNumber };

                return new[] { SubCode };
            }
            set
            {
                if (value != null && value.Length > 0)
                {
                    SubCode = value[0];
                    if (value.Length > 1)
                        DeviceNumber = value[1];
                }
            }
        }

        public override string ToString()
        {
            string dataHeader = ModbusRequestFrameBase.ConvertToHexString(DataHeader);
            string responseData = "";
            // With IsLogEncrypted the body is decrypted through DrasatorModbusEncryption with this
            // frame's driver before hex conversion, so the log shows plain data; a null body
            // leaves the field empty.
            if (IsLogEncrypted)
            {
                if (ResponseDataBody != null)
                {
                    responseData = ModbusRequestFrameBase.ConvertToHexString(DrasatorModbusEncryption.DecryptValue(mDriver, ResponseDataBody));
                }
            }

            else if (ResponseDataBody != null)
            {
                responseData = ModbusRequestFrameBase.ConvertToHexString(ResponseDataBody);
            }

            string crc = ModbusRequestFrameBase.ConvertToHexString(CRC);

            // Error replies are logged without device number, header or data, only the exception
            // code in hex.
            if (IsError)
            {
                return $"Address={DeviceAddress.ToString("X").PadLeft(2, '0')}; FunctionCode={FunctionCode.ToString("X").PadLeft(2, '0')}; SubCode={SubCode.ToString("X").PadLeft(2, '0')}; " +
                       $"ExceptionType={ModbusExceptionCode.ToString("X")}; CRC={crc}";
            }

            string deviceNumberString = DeviceNumber == null ? "" : ((byte)DeviceNumber).ToString("X").PadLeft(2, '0');
            string result = $"Address={DeviceAddress.ToString("X").PadLeft(2, '0')}; FunctionCode={FunctionCode.ToString("X").PadLeft(2, '0')}; SubCode={SubCode.ToString("X").PadLeft(2, '0')}; DeviceNumber={deviceNumberString}; HeaderInfo={dataHeader}; ResponseData={responseData}; CRC={crc}";
            if (IsLogEncrypted == false)
            {
                result += "; decrypted";
            }

            return result;
        }
    }

    #endregion

    #region SubCommand

    /// <summary>
    /// Tells the shared Modbus parsing how long the Service/M headers are and creates a Service/M
    /// response frame for each incoming reply.
    /// </summary>
    public class DrasatorServiceMSubCommand : DrasatorModbusSubCommand
    {   
        private const int DeviceNumberLength = 1;

        /// <summary>
        /// Defaults to 2, which matches the sub code plus device number that
        /// DrasatorServiceMResponseFrame.AdditionalCommandHeader splits into two fields.
        /// </summary>
        public int AdditionalCommandHeaderLength { get; set; } = 2;

        public DrasatorServiceMSubCommand(IDriverTransaction driver, int lengthResponseHeaders, StringBuilder logMessage, bool hasFixedResponseDataBodyLength, int fixedResponseDataBodyLength)
            : base(driver, lengthResponseHeaders, logMessage, hasFixedResponseDataBodyLength, fixedResponseDataBodyLength)
        {}

        protected override int GetCommandHeaderLength()
        {
            return 2;
        }

        protected override int GetAddtionalCommandHeaderLength()
        {
            return AdditionalCommandHeaderLength;
        }

        protected override ModbusResponseFrameBase NewModbusResponseFrame()
        {
            // Each reply gets a frame bound to this command's driver, which the frame's ToString
            // uses to decrypt the body.
            return new DrasatorServiceMResponseFrame(mDriver);
        }

        /// <summary>
        /// Exception code 6 is the standard Modbus Server Device Busy code; this sets which
        /// exception code the base class treats as busy.
        /// </summary>
        protected override byte BusyErrorExceptionCode
        {
            get { return 6; }
        }
    }

    #endregion
    #endregion

    #region Transport Handler

    /// <summary>
    /// Connects the Service/M protocol to the generic high-level IO handler. It chooses the driver
    /// settings, the device table and config loader types, the executers and the firmware job
    /// handling, and it paces requests from protocol timings.
    /// </summary>
    public class DrasatorServiceMTransporthandler : HighLevelIOTransportHandler
    {
        #region constant definitions

        public  const string PROTOCOL_NAME_DRASATOR_SERVICE_M = "DRASATOR Service/M protocol";

        #endregion

        #region member variables

        private readonly FirmwareJob2CommandMapper mFirmwareJob2CommandMapper;
        /// <summary>
        /// Copy of ProtocolSettings that carries the current firmware job's timings; it is rebuilt
        /// only when a job brings different timings.
        /// </summary>
        private ProtocolSettings mModuleProtocolSettingsForFirmwareUpdate;
        /// <summary>
        /// Starts as an empty timings object, so pacing has a value before the first device table
        /// build replaces it from the config loader.
        /// </summary>
        private ProtocolTimings mProtocolTimingsMainModule = new ProtocolTimings();
        /// <summary>
        /// Timings the firmware settings were last built from; null forces a rebuild on the next
        /// firmware job.
        /// </summary>
        private ProtocolTimings mLastProtocolTimingsFirmwareUpdate;
        /// <summary>
        /// True only while a firmware command runs; GetMinDelayBetweenRequestsTime reads it to
        /// choose which timings pace the requests.
        /// </summary>
        private bool mIsFirmwareJobExecuting;
        /// <summary>
        /// Set from the device identification on each successful ping and handed to the executers
        /// and the device table manager.
        /// </summary>
        private bool mEncryptionActivated;

        #endregion

        #region constructors

        /// <param name="ioJobManager"></param>
        /// <param name="kernel"></param>
        /// <param name="driverType">specify the driver type which will be used for IO communication</param>
        /// <param name="namedPipeName">Pipe-Name(service ID) in higher Context</param>
        /// <param name="uniqueName">Unique Name of Pipe-Connection (between Main-DTM and this Transportlayer/detemined by talking Device)</param>
        /// <param name="ioResultLogger">log channel for protocol result output</param>
        public DrasatorServiceMTransporthandler(IIOJobManager ioJobManager, KitLogger ioResultLogger, KernelCommDtm kernel, DeviceDriverType driverType, string namedPipeName, string uniqueName)
            : base(ioJobManager, ioResultLogger, kernel, driverType, namedPipeName, uniqueName)
        {
            // The mapper gets the shared driver, the logging callback and the value IsLogEncrypted
            // has at construction time.
            mFirmwareJob2CommandMapper = new FirmwareJob2CommandMapper(Driver, IsLogEncrypted, mKernel, OnLogCommunication);
        }

        #endregion

        #region IOTransportHandler Members

        public override string ProtocolName
        {
            get { return PROTOCOL_NAME_DRASATOR_SERVICE_M; }
        }

        public override DeviceProtocolType ProtocolType
        {
            get { return DeviceProtocolType.ServiceM; }
        }

        protected override DeviceTableManager OnCreateDeviceTableManager()
        {
            // Uses mEncryptionActivated as it is when the manager is created, so a manager made
            // before the first ping gets false.
            return new DeviceTableManagerDrasatorServiceM(DeviceProtocolType.ServiceM, IOResultLogger, (KernelCommDtm)mKernel, (IDriverTransaction2)mDriver, mEncryptionActivated);
        }

        protected override void OnPingSucceded(DeviceIdentificationInfo deviceIdentificationInfo)
        {
            // Executers were built with the encryption value known at mapping time, so each ping
            // pushes the device's current setting into them.
            mEncryptionActivated = deviceIdentificationInfo.IsEncryptionActivated;
            UpdateEncryptionInExecutern();
        }

        private void UpdateEncryptionInExecutern()
        {
            // Force new encryption-setting in executers.
            foreach (HighLevelCommandExecuter executer in mHighLevelCommandMapper.Executers)
            {
                // Executers of any other type are skipped and keep their own setting.
                if (executer is HighLevelExecuter highLevelExecuter)
                {
                    highLevelExecuter.EncryptionActivated = mEncryptionActivated;
                }
            }
        }            

        protected override void OnDeviceTableBuildCompleted(DeviceTableBase deviceTable)
        {
            base.OnDeviceTableBuildCompleted(deviceTable);

            // PumpDrive-CMe-ProtocolTimings must set new for FirmwareBurn and new for later communication with PumpDrive
            mLastProtocolTimingsFirmwareUpdate = null;
            // Clearing the last firmware timings makes the next OnExecuteFirmwareJob build fresh
            // settings, and the main-module timings are reloaded from the device config loader.
            mProtocolTimingsMainModule = mDeviceConfigLoader.LoadProtocolTimingsMainModule();
        }

        protected override IDeviceConfigLoaderCommDtm OnCreateDeviceConfigLoader(DeviceTableBase deviceTableBase)
        {
            // The cast throws InvalidCastException if the base passes in another table type; the
            // loader is keyed by the device id and by the firmware zip version held by the table
            // manager.
            var deviceTableServiceM = (DeviceTableServiceM)deviceTableBase;
            return CreateDeviceConfigLoader(mDeviceDtmSettings as DtmSettings, deviceTableServiceM.GetDeviceId(), ((DeviceTableManagerDrasatorServiceM)mDeviceTableManager).FirmwareZipfileVersion);
        }

        protected override void WaitBetweenRequests()
        {
            // Blocks the calling thread for the chosen minimum gap; with 0 the sleep only gives up
            // the rest of the time slice.
            Thread.Sleep(Convert.ToInt32(GetMinDelayBetweenRequestsTime()));
        }

        /// <summary>
        /// During a firmware job only the firmware timings count, and if they are null the result
        /// is 0, not the main-module value. Otherwise the main-module MinWaitTimeMSec is used, or 0
        /// when those timings are null. Example: MinWaitTimeMSec 20 in the firmware timings gives a
        /// 20 ms pause between requests while the job runs.
        /// </summary>
        private int GetMinDelayBetweenRequestsTime()
        {
            // Firmware update is executing, get the min delay time of Firmware update
            if(mIsFirmwareJobExecuting)
            {
                if(mModuleProtocolSettingsForFirmwareUpdate.ProtocolTimings != null)
                    return mModuleProtocolSettingsForFirmwareUpdate.ProtocolTimings.MinWaitTimeMSec;
            }

            // Use the delay time of current module
            else if(mProtocolTimingsMainModule != null)
            {
                return mProtocolTimingsMainModule.MinWaitTimeMSec;
            }

            return 0;
        }

        protected override ProtocolTimings GetProtocolTimings()
        {
            // Returns the main-module timings even during a firmware job; the firmware timings
            // reach the command through the settings passed to Execute.
            return mProtocolTimingsMainModule;
        }

        protected override IDriver OnCreateRS232Driver()
        {
            // Replaces the base driver's serial framing with even parity at 115200 baud; the casts
            // assume the base returns a SerialDriver.
            IDriver driver = base.OnCreateRS232Driver();
            ((SerialDriver)driver).Settings.Parity = System.IO.Ports.Parity.Even;
            ((SerialDriver)driver).Settings.BaudRate = 115200;
            return driver;
        }

        protected override void BuildHighLevelCommandExecuterMapping(SerialDriverSettings ioAndDriverSettings)
        {
            // Each contract command type gets one executer that shares the driver, kernel, logger
            // and log callback; each starts with the current mEncryptionActivated, which
            // OnPingSucceded updates later.
            mHighLevelCommandMapper.Add(typeof(UploadParameter), new HighLevel.Executer.UploadExecuterDrasatorServiceM(Driver, mKernel, IOResultLogger, mEncryptionActivated, OnLogCommunication));
            mHighLevelCommandMapper.Add(typeof(DownloadParameter), new HighLevel.Executer.DownloadExecuterDrasatorServiceM(Driver, mKernel, IOResultLogger, mEncryptionActivated, OnLogCommunication));
            mHighLevelCommandMapper.Add(typeof(Ixmetia.ProtocolContract.Function), new HighLevel.Executer.FunctionExecuterDrasatorServiceM(Driver, mKernel, IOResultLogger, mEncryptionActivated, OnLogCommunication));
            mHighLevelCommandMapper.Add(typeof(GetFailures), new HighLevel.Executer.GetFailuresExecuterDrasatorServiceM(Driver, mKernel, IOResultLogger, mEncryptionActivated, OnLogCommunication));
            mHighLevelCommandMapper.Add(typeof(AcknowledgeFailure), new HighLevel.Executer.AcknowledgeAlarmsExecuterDrasatorServiceM(Driver, mKernel, IOResultLogger, mEncryptionActivated, OnLogCommunication));
            mHighLevelCommandMapper.Add(typeof(ClearHistory), new HighLevel.Executer.ClearHistoryExecuterDrasatorServiceM(Driver, mKernel, IOResultLogger, mEncryptionActivated, OnLogCommunication));
            mHighLevelCommandMapper.Add(typeof(RTC), new HighLevel.Executer.RTCExecuterDrasatorServiceM(Driver, mKernel, IOResultLogger, mEncryptionActivated, OnLogCommunication));
            mHighLevelCommandMapper.Add(typeof(RootMenu), new HighLevel.Executer.RootMenuExecuterDrasatorServiceM(Driver, mKernel, IOResultLogger, mEncryptionActivated, OnLogCommunication));
        }

        private void OnLogCommunication(LoggingCommandEventArgs e)
        {
            // Forwards command log events to the shared IO result logger.
            LevelControlLib.Communication.IOTransportHandler.LogIOResult(IOResultLogger, e);
        }

        /// <summary>
        /// Maps the job to a firmware command, makes sure settings with the job's timings exist,
        /// runs the command with the flag set, then may wait and rebuild the device table. Returns
        /// done when a command was found and run, otherwise an empty string; a job with no matching
        /// command returns empty without reporting an error. The cast throws if the job is not a
        /// FirmwareJobServiceM.
        /// </summary>
        protected override string OnExecuteFirmwareJob(FirmwareJob fwJob)
        {
            var modulefwJob = (FirmwareJobServiceM)fwJob;
            if (mFirmwareJob2CommandMapper != null)
            {
                IFirmwareServiceMCommand command = mFirmwareJob2CommandMapper.GetFirmwareCommand(modulefwJob);
                if (command != null)
                {
                    // Settings are rebuilt when none were made yet or when the job's timings
                    // object differs from the last one used, as judged by !=, and the new timings
                    // are logged.
                    if (mLastProtocolTimingsFirmwareUpdate == null || modulefwJob.ProtocolTimings != mLastProtocolTimingsFirmwareUpdate)
                    {
                        mModuleProtocolSettingsForFirmwareUpdate = CreateProtocolSettingsForModule(ProtocolSettings, modulefwJob.ProtocolTimings);
                        IOResultLogger.Info(string.Format("ProtocolTimings for firmwareupdate of current module"));
                        IOResultLogger.Info(mModuleProtocolSettingsForFirmwareUpdate.ProtocolTimings.ToString());
                        mLastProtocolTimingsFirmwareUpdate = modulefwJob.ProtocolTimings;
                    }

                    // The finally clears the flag even if Execute throws, so request pacing goes
                    // back to the main-module timings.
                    try
                    {
                        mIsFirmwareJobExecuting = true;
                        command.Execute(modulefwJob, mModuleProtocolSettingsForFirmwareUpdate);
                    }
                    finally
                    {
                        mIsFirmwareJobExecuting = false;
                    }

                    if (modulefwJob.RebuildDevicetable)
                    {
                        // Wait time after Firmware Update
                        if(modulefwJob.WaitAfter.Ticks > 0)
                        {
                            System.Threading.Thread.Sleep(modulefwJob.WaitAfter);
                            // Reset the WaitAfter time to prevent from multiple waiting in the base class
                            // (After this job, firmware update are executed in the base class and the time will be waited)
                            modulefwJob.WaitAfter = TimeSpan.FromSeconds(0);
                        }

                        // The table is rebuilt with device identification; a missing table or one
                        // with no connected device is reported through the kernel, and the method
                        // still returns done.
                        BuildDeviceTable(doDeviceIdentification: true);
                        if (DeviceTable == null || (DeviceTable.DeviceConnected == false))
                        {
                            mKernel.OnError(mKernel.Localization.GetResString((LevelControlLib.Config.DefaultResource + "ERR_TEXT_BUILD_DEVICTABLE_AFTER_FIRMWARE")));                            
                        }
                    }
                    return "done";
                }
            }
            else
            {
                mKernel.OnError("Instance of FirmwareJob2CommandMapper is null!");
            }

            return string.Empty;
        }
        #endregion

        /// <summary>
        /// Clones the handler's settings and sets the job's timings on the clone, so
        /// SetProtocolTimings is never called on ProtocolSettings itself.
        /// </summary>
        private ProtocolSettings CreateProtocolSettingsForModule(ProtocolSettings protocolSettings, ProtocolTimings protocolTimings)
        {
            var moduleProtocolSettings = protocolSettings.Clone();
            moduleProtocolSettings.SetProtocolTimings(protocolTimings);
            return moduleProtocolSettings;
        }
    }

    #endregion
}
