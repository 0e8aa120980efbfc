/*
 * Turns a pump-drive firmware file into service-M tunnel jobs. Each job carries a complete frame:
 * device address, function code, the pump-drive job's data and an appended CRC.
 * CreateStartFirmwareJobs must run first, because it loads the S-record or binary file into
 * mTunnelFirmwareUpdateFileInfo. CreateDataFirmwareJobs and CreateStopFirmwareJobs read that
 * shared field and return an empty array or null while it is unset. The base class's
 * StartDownload, CreateFileDownloadJobs and StopDownload produce the pump-drive jobs that are
 * wrapped here. Data jobs also get a rolling transfer id patched into their frame, and each job
 * carries one of two reply checks as its IsResponseSuccessfulDelegate.
 */
using System;
using System.Collections.Generic;
using System.IO;

using DRASATOR.CommDTM.PumpControl.Communication.ModbusCommands;
using DRASATOR.CommDTM.Communication.Modbus;
using DRASATOR.CommDTM.PumpDrive.Firmware;
using DRASATOR.CommDTM.ServiceM.Firmware.Jobs;
using DRASATOR.DTMLib;
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.Firmware;
using DRASATOR.DTMLib.Firmware.ServiceM;
using DRASATOR.DTMLib.Parameter;
using Ixmetia.DTMKit.Engine;
using DRASATOR.DTMLib.Drivers;
using DRASATOR.LevelControlLib.Communication;
using DRASATOR.PumpDriveLib.Devices.Fieldbus;
using DRASATOR.IDTMLib.Firmware;
using DRASATOR.CommDTM.PumpControl.Firmware;
using DRASATOR.CommDTM.Communication.Modbus.DrasatorModbus;

namespace DRASATOR.CommDTM.ServiceM.Firmware.JobFactory
{
    public class FirmwareJobFactoryPumpDriveTunnel : FirmwareJobFactoryPumpDriveBase, IFirmwareJobFactoryServiceM
    {
        /// <summary>
        /// Highest transfer index; after it the counter wraps to 0 and then goes on at 1.
        /// </summary>
        private const byte MAX_TRANSFER_INDEX = 127;

        /// <summary>
        /// Default expected response body length for each tunnel job; UnprocessedRawCommand copies
        /// a job's FixedResponseDataBodyLength into its sub-command before sending.
        /// </summary>
        private const int RESPONSE_DATA_BODY_LENGTH = 7;
        /// <summary>
        /// The bootload mode job expects one byte more than the other tunnel jobs.
        /// </summary>
        private const int RESPONSE_DATA_BODY_LENGTH_BOOTLOADJOB = 8;
        /// <summary>
        /// Only this many leading bytes of the bootload reply are compared with the expected frame,
        /// so a shorter reply counts as failed.
        /// </summary>
        private const int NUMBER_OF_BYTES_TO_COMPARE_RESPONSE_BOOTLOADJOB = 6;

        private const SubFunctionCode TUNNELING_SUB_FUNCTION_CODE = SubFunctionCode.One;
        private const int DEVICE_ADDRESS = 1;
        /// <summary>
        /// A byte index, not a bit index, into the complete tunnel frame: index 0 is the address
        /// and 1 the function code, so 4 is the third byte of the wrapped pump-drive data.
        /// </summary>
        private const int BIT_INDEX_TRANSFER_ID = 4;

        private readonly IKernel mKernel;

        /// <summary>
        /// Set by InitFirmwareUpdateFileInfo during CreateStartFirmwareJobs and read by the data
        /// and stop job builders; each start call replaces it.
        /// </summary>
        private TunnelFirmwareUpdateFileInfo mTunnelFirmwareUpdateFileInfo;

        public FirmwareJobFactoryPumpDriveTunnel(IKernel kernel) : base(kernel.Localization)
        {
            if (kernel == null)
            {
                throw new ArgumentNullException("kernel");
            }

            mKernel = kernel;
        }

        public FirmwareJobServiceM[] CreateStartFirmwareJobs(
             DeviceFileInfo deviceFileInfo
            , FirmwareTimings firmwareTimings
            , ProtocolTimings protocolTimings
            , DTMFirmwareStandard dtmFirmwareStandard)
        {
            // Logs and throws if the file could not be loaded, so after this call returns the
            // field is set.
            InitFirmwareUpdateFileInfo(deviceFileInfo, dtmFirmwareStandard);

            // check all resources, if something is missing then nothing to do
            if (mTunnelFirmwareUpdateFileInfo != null)
            {
                // FileNumber is cast to byte, so only its low eight bits are used; for example 300
                // becomes 44.
                byte fileType = (byte)deviceFileInfo.FileNumber;

                // Only the first job that StartDownload returns is wrapped; an empty result makes
                // the method return null instead of an array.
                var jobs = StartDownload("", DEVICE_ADDRESS, null, fileType, mTunnelFirmwareUpdateFileInfo.FileSize, mTunnelFirmwareUpdateFileInfo.FileName);

                if(jobs.Length > 0)
                {
                    List<FirmwareJobServiceM> jobsServiceM = new List<FirmwareJobServiceM>();

                    // For S-record files the bootload mode job comes first in the returned array,
                    // ahead of the start job.
                    if (deviceFileInfo.IsSRecordFile)
                    {
                        FirmwareJobServiceM bootloadModeJob = CreateBootloadModeFirmwareJob(deviceFileInfo, protocolTimings);
                        jobsServiceM.Add(bootloadModeJob);
                    }

                    // create start job
                    TunnelFirmwareJob startJob = CreateMotionControlTunnelFirmwareJob(jobs[0], protocolTimings, IsResponseSuccessfulHandler, TimeSpan.Zero);
                    jobsServiceM.Add(startJob);
                    return jobsServiceM.ToArray();
                }
                else
                {
                    return null;
                }


            }

            return null;
        }

        /// <summary>
        /// Builds a tunnel job from a fixed payload sent with WriteMultipleRegisters to
        /// DEVICE_ADDRESS. It expects an 8-byte response body, checks the reply against the base
        /// class's boot-mode job frame and waits DelayAfterBootMode seconds afterwards.
        /// </summary>
        private FirmwareJobServiceM CreateBootloadModeFirmwareJob(DeviceFileInfo deviceFileInfo, ProtocolTimings protocolTimings)
        {
            var requestData = new byte[] { 0x08, 0x00, 0x00, 0x02, 0x04, 0x00, 0x01, 0x00, 0x00 };
            var bootLoadModeJob = CreateMotionControlTunnelFirmwareJob(deviceFileInfo.Filename, "Bootload mode job", DEVICE_ADDRESS, FunctionCodes.WriteMultipleRegisters,requestData,  protocolTimings,
                IsResponseSuccessfulHandlerBootloadMode, TimeSpan.Zero);
            // TimeSpan takes days, hours, minutes and seconds here, so the delay is counted in
            // seconds.
            bootLoadModeJob.WaitAfter = new TimeSpan(0, 0, 0, FirmwareJobFactoryPumpDriveBase.DelayAfterBootMode);
            // Set after construction to replace the default length of 7 that
            // CreateMotionControlTunnelFirmwareJob assigns.
            bootLoadModeJob.FixedResponseDataBodyLength = RESPONSE_DATA_BODY_LENGTH_BOOTLOADJOB;
            return bootLoadModeJob;
        }

        /// <summary>
        /// The expected reply prefix is the bytes 0x01 and 0x10, followed by the data of the base
        /// class's boot-mode job for address 1 and a default-constructed SerialNumber.
        /// </summary>
        private byte[] CreateRequestFrameBootloadMode()
        {
            DRASATOR.CommDTM.PumpDrive.Firmware.FirmwareJob firmwareJob = (DRASATOR.CommDTM.PumpDrive.Firmware.FirmwareJob)CreateJobForBootMode("bootloadmode",1,new SerialNumber());
            List<byte> expectedResponseFrame = new List<byte>() { 0x01, 0x10 };
            expectedResponseFrame.AddRange(firmwareJob.Data);
            return expectedResponseFrame.ToArray();
        }


        /// <summary>
        /// Succeeds only when the body is non-null, holds at least six bytes and matches the
        /// expected frame in those six bytes. A null or 5-byte body returns false without building
        /// the expected frame.
        /// </summary>
        private bool IsResponseSuccessfulHandlerBootloadMode(byte[] responseDataBody)
        {
            if (responseDataBody != null)
            {
                if (responseDataBody.Length >= NUMBER_OF_BYTES_TO_COMPARE_RESPONSE_BOOTLOADJOB)
                {
                    var expectedResponse = CreateRequestFrameBootloadMode();
                    for (int i = 0; i < NUMBER_OF_BYTES_TO_COMPARE_RESPONSE_BOOTLOADJOB; i++)
                    {
                        if (responseDataBody[i] != expectedResponse[i])
                        {
                            return false;
                        }
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Wraps a pump-drive job: its description, address (cast to byte), function code and data
        /// go into a new tunnel frame, and the file name is left empty.
        /// </summary>
        private static TunnelFirmwareJob CreateMotionControlTunnelFirmwareJob(DRASATOR.CommDTM.PumpDrive.Firmware.FirmwareJob reelFirmwareJob, ProtocolTimings protocolTimings, Func<byte[], bool> isResponseSuccessfulHandler, TimeSpan waitTimeAfterFirmwareUpdate)
        {
            TunnelFirmwareJob motionControlTunnelTunnelFirmwareJob = CreateMotionControlTunnelFirmwareJob("",
                reelFirmwareJob.Description, (byte)reelFirmwareJob.Address, reelFirmwareJob.FunctionCode, reelFirmwareJob.Data, protocolTimings, isResponseSuccessfulHandler, waitTimeAfterFirmwareUpdate);
            return motionControlTunnelTunnelFirmwareJob;
        }

        /// <summary>
        /// The frame is address, function code, payload, then a CRC computed over all bytes before
        /// it; a 9-byte payload, for example, gives 11 bytes plus the CRC. The job uses file number
        /// 0, the default 7-byte response length and sub-function One, which UnprocessedRawCommand
        /// turns into its sub code.
        /// </summary>
        private static TunnelFirmwareJob CreateMotionControlTunnelFirmwareJob(string filename, string description, byte address, FunctionCodes functionCode, byte[] frameWithoutCRC, ProtocolTimings protocolTimings, Func<byte[], bool> isResponseSuccessfulHandler, TimeSpan waitTimeAfterFirmwareUpdate)
        {
            List<byte> frameWithoutAddress =
                new List<byte>() { address, (byte)functionCode };
            frameWithoutAddress.AddRange(frameWithoutCRC);
            byte[] frameWithCRC = CreateFrameWithCRC(frameWithoutAddress.ToArray());

            return new TunnelFirmwareJob(filename, description, 0, frameWithCRC, protocolTimings)
            {
                IsResponseSuccessfulDelegate = isResponseSuccessfulHandler,
                FixedResponseDataBodyLength = RESPONSE_DATA_BODY_LENGTH,
                SubFunctionCode = TUNNELING_SUB_FUNCTION_CODE,
                WaitAfter = waitTimeAfterFirmwareUpdate
            };
        }

        /// <summary>
        /// Returns a new array with the CRC of the given bytes appended after them; the input array
        /// itself is not changed.
        /// </summary>
        private static byte[] CreateFrameWithCRC(byte[] frameWithoutCRC)
        {
            byte[] crc = IOFrame.CalculateCRC(frameWithoutCRC);

            List<byte> frame = new List<byte>();
            frame.AddRange(frameWithoutCRC);
            frame.AddRange(crc);

            return frame.ToArray();
        }

        private void InitFirmwareUpdateFileInfo(DeviceFileInfo deviceFileInfo, DTMFirmwareStandard dtmFirmwareStandard)
        {
            // Cleared first, so a failed load cannot leave the previous file's data in place.
            mTunnelFirmwareUpdateFileInfo = null;

            // Create firmware update file information from srecord
            if (deviceFileInfo.FileType == DeviceFileType.SRecordFile)
            {
                // For S-record files, FWFile takes the range between the firmware standard's
                // processor base and end addresses. BaseCounter keeps FWFile's FromAddress, which
                // is later passed to CreateFileDownloadJobs.
                DRASATOR.CommDTM.PumpDrive.Firmware.SRecordFile reelSRecordFile = LoadSRecordFile(deviceFileInfo.FilenamePath.FullName);

                if (reelSRecordFile != null)
                {
                    PumpDrive.Firmware.FWFile reelFile = new PumpDrive.Firmware.FWFile(reelSRecordFile
                        , (int)dtmFirmwareStandard.ProcessorBaseAddress
                        , (int)dtmFirmwareStandard.ProcessorEndAddress
                        , true);

                    mTunnelFirmwareUpdateFileInfo = new TunnelFirmwareUpdateFileInfo
                    {
                        FileName = deviceFileInfo.FilenamePath.FullName,
                        Content = reelFile.Data,
                        BaseCounter = reelFile.FromAddress,
                        FileSize = reelFile.Data.Length
                    };
                }
            }
            // Create firmware update file information from binary
            else
            {
                // Binary files are read in full with BaseCounter 0; a file with no remaining
                // bytes, or one that cannot be opened, leaves the field null.
                StreamReader file = OpenFile(deviceFileInfo.FilenamePath.FullName);

                if (file != null)
                {
                    BinaryFile binaryFile = new BinaryFile(file);

                    // Check if there are still elements in the iterator
                    if (binaryFile.Remaining > 0)
                    {
                        byte[] binaryContent = binaryFile.Read((int)binaryFile.Remaining);

                        mTunnelFirmwareUpdateFileInfo = new TunnelFirmwareUpdateFileInfo
                        {
                            FileName = deviceFileInfo.FilenamePath.FullName,
                            Content = binaryContent,
                            BaseCounter = 0,
                            FileSize = (int)binaryFile.Size
                        };
                        binaryFile.Close();
                    }
                }
            }

            // Whichever loader fails ends here: the error is logged and thrown, so the start job
            // builder never goes on without file data.
            if (mTunnelFirmwareUpdateFileInfo == null)
            {
                ArgumentNullException ex = new ArgumentNullException("TunnelFirmwareUpdateFileInfo", "Initialization of firmwareupdate file infos for reeltunnelling fails.");
                mKernel.Logging.LogError(ex.Message);
                throw ex;
            }
        }

        private byte GetReelFileType(DeviceFileInfo deviceFileInfo)
        {
            return (byte)deviceFileInfo.FileNumber;
        }

        public FirmwareJobServiceM[] CreateDataFirmwareJobs(
           DeviceFileInfo deviceFileInfo
           , FirmwareTimings firmwareTimings
           , ProtocolTimings protocolTimings
           , DTMFirmwareStandard dtmFirmwareStandard)
        {
            // check all resources, if something is missing then nothing to do
            if (mTunnelFirmwareUpdateFileInfo != null)
            {
                return this.CreateDataFirmwareJobsInternal(deviceFileInfo
                    , protocolTimings
                    , mTunnelFirmwareUpdateFileInfo.Content
                    , mTunnelFirmwareUpdateFileInfo.BaseCounter);
            }


            return new FirmwareJobServiceM[0];
        }

        /// <summary>
        /// Wraps each download job into a tunnel frame and writes a transfer id into it. Indices
        /// run 1, 2, … 127, 0, 1, … and the last job gets 128 added. For example, three jobs get
        /// ids 1, 2 and 131; with 129 jobs the 128th gets 0 and the last gets 1 + 128 = 129.
        /// </summary>
        private FirmwareJobServiceM[] CreateDataFirmwareJobsInternal(DeviceFileInfo deviceFileInfo, ProtocolTimings protocolTimings, byte[] content, int baseCounter)
        {
            // Content and base counter come from the start phase; the last argument tells the base
            // class whether the content came from an S-record file.
            var jobs = CreateFileDownloadJobs(mTunnelFirmwareUpdateFileInfo.FileName, "", 1, null,
                    content, baseCounter, true, deviceFileInfo.FileType == DeviceFileType.SRecordFile);

            if (jobs.Length > 0)
            {
                List<FirmwareJobServiceM> jobsServiceM = new List<FirmwareJobServiceM>(jobs.Length);

                byte transferIndex = 1;
                foreach (var firmwareJob in jobs)
                {
                    TunnelFirmwareJob tunnelJob = CreateMotionControlTunnelFirmwareJob((DRASATOR.CommDTM.PumpDrive.Firmware.FirmwareJob)firmwareJob,
                        protocolTimings, IsResponseSuccessfulHandler, TimeSpan.Zero);

                    // the 4th databyte of the datajobs has to be used for transfer id, counting from 1 to 127 return 0 and after that start n '1' again
                    // the bit 7 of the test_mode is used for the last data job byte, it should not be set for each writing
                    bool isLastJob = firmwareJob == jobs[jobs.Length - 1];
                    // isLastJob compares against the final array element, so only that job gets
                    // bit 7 set.
                    byte transferId = this.GetTransferId(transferIndex, isLastJob);
                    tunnelJob.Data[BIT_INDEX_TRANSFER_ID] = transferId;

                    jobsServiceM.Add(tunnelJob);

                    if (transferIndex == MAX_TRANSFER_INDEX)
                    {
                        transferIndex = 0;
                    }
                    else
                    {
                        transferIndex++;
                    }
                }

                return jobsServiceM.ToArray();
            }

            return new FirmwareJobServiceM[0];
        }

        /// <summary>
        /// Adding 128 sets bit 7, which is free because indices never exceed 127; for example index
        /// 5 on the last job gives 133.
        /// </summary>
        private byte GetTransferId(byte transferIndex, bool isLastJob)
        {
            if (isLastJob == true)
            {
                return (byte)(transferIndex + 128);
            }
            return transferIndex;
        }

        /// <summary>
        /// Needs the file info from CreateStartFirmwareJobs. Returns null when it is missing or
        /// StopDownload yields no jobs; otherwise returns one tunnel job built from the first stop
        /// job.
        /// </summary>
        public FirmwareJobServiceM[] CreateStopFirmwareJobs(
            DeviceFileInfo deviceFileInfo
           , FirmwareTimings firmwareTimings
           , ProtocolTimings protocolTimings
           , DTMFirmwareStandard dtmFirmwareStandard)
        {
            // check all resources, if something is missing then nothing to do
            if (mTunnelFirmwareUpdateFileInfo != null)
            {
                byte fileType = (byte)deviceFileInfo.FileNumber;

                var jobs = StopDownload(mTunnelFirmwareUpdateFileInfo.FileName, "", 1, null, fileType, firmwareTimings.WaitSecondsAfterFWUpdate);

                if (jobs.Length > 0)
                {
                    // The firmware timings are used only when their wait is flagged as specified;
                    // otherwise the firmware standard's value applies, so unspecified timings with
                    // a standard of 30 give a 30-second wait. StopDownload above gets the timings
                    // value either way.
                    int waitTime = firmwareTimings.WaitSecondsAfterFWUpdateSpecified
                                        ? firmwareTimings.WaitSecondsAfterFWUpdate
                                        : dtmFirmwareStandard.WaitSecondsAfterFWUpdate;

                    TunnelFirmwareJob tunnelJob = CreateMotionControlTunnelFirmwareJob(jobs[0],
                        protocolTimings, IsResponseSuccessfulHandler, TimeSpan.FromSeconds(waitTime));
                    // Passes on whether the device table is to be rebuilt after the update.
                    tunnelJob.RebuildDevicetable = deviceFileInfo.UpdateDeviceTable;

                    return new FirmwareJobServiceM[] { tunnelJob };

                }
            }

            return null;
        }

        /// <summary>
        /// Byte 4 of the response body holds the return code, and 0 or 1 counts as success. Any
        /// other code, a body shorter than five bytes or a null body is logged and returns false;
        /// 'undefined' is logged when no code could be read.
        /// </summary>
        private bool IsResponseSuccessfulHandler(byte[] reply)
        {
            string errorCode = "undefined";
            if (reply != null)
            {
                if (reply.Length >= 5)
                {
                    if (reply[4] == 0 || reply[4] == 1)
                    {
                        return true;
                    }

                    // The servicem answer contains different meanings for the same code. Think on this!
                    // The 4th byte contains a return value or a transferId. From the view of the servicem command only
                    // the return values are interested. The transferId are filtered before.
                    // Because of this, we checks only the return value. Thus we can return. Because of the fact, that 
                    // the MotionControl respond 'not success' the firmware update isn't progress. 
                    errorCode = reply[4].ToString();
                }
            }

            mKernel.Logging.LogError(string.Format("Unexpected return code: '{0}' for a firmware update job received!", errorCode));

            return false;
        }

        /// <summary>
        /// Only the start, data and stop builders of the service-M interface are supported; both
        /// base-class hooks throw NotSupportedException.
        /// </summary>
        protected override DRASATOR.DTMLib.Firmware.FirmwareJob[] OnCreateFirmwareJobsForFirmwareUpdate(int busId, SerialNumber serialNumber, string description, DTMFirmware firmwareInformation, int firmwareDownloadPacketSize)
        {
            throw new NotSupportedException();
        }

        protected override DRASATOR.DTMLib.Firmware.FirmwareJob[] OnCreateFirmwareJobsForBinaryUpdate(BinaryFileType binaryFileType, int busId, SerialNumber serialNumber, string description, DTMFirmware firmwareInformation, bool doReset, int waitSecondsAfterReset)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Holds the loaded firmware between the start, data and stop phases. BaseCounter is the
    /// S-record start address, or 0 for binary files, and FileSize is passed to StartDownload.
    /// </summary>
    public class TunnelFirmwareUpdateFileInfo
    {
        public string FileName { get; set; }
        public byte[] Content { get; set; }
        public int FileSize { get; set; }
        public int BaseCounter { get; set; }
    }
}
