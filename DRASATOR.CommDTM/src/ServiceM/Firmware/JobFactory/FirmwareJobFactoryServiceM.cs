/*
 * Builds the start, data and stop job sequence for a direct service-M firmware download. Each
 * method works only from the DeviceFileInfo passed in and keeps no file state between calls. The
 * start and stop jobs carry fixed one-byte payloads. The data jobs read the whole S-record or
 * binary file, cut it into chunks of at most 242 bytes and mark the first and last chunk. The
 * kernel supplies logging for read failures and localization for the buffer error message.
 */
using System.Collections;
using System.IO;

using DRASATOR.CommDTM.PumpControl.Firmware;
using DRASATOR.CommDTM.ServiceM.Firmware.Jobs;
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.Firmware;
using DRASATOR.DTMLib.Firmware.ServiceM;
using System;
using System.Collections.Generic;
using DRASATOR.CommDTM.PumpDrive.Firmware;
using Ixmetia.DTMKit.Engine;

namespace DRASATOR.CommDTM.ServiceM.Firmware.JobFactory
{
    using DRASATOR.DTMLib;
    using DRASATOR.DTMLib.Communication;
    using DRASATOR.DTMLib.Drivers;
    using DRASATOR.LevelControlLib.Communication;

    
    public class FirmwareJobFactoryServiceM : IFirmwareJobFactoryServiceM
    {
        /// <summary>
        /// Chunk size for data jobs; the last chunk holds whatever remains.
        /// </summary>
        private const int DATA_JOB_MAX_DATA_LENGTH = 242;

        private readonly IKernel mKernel;

        public FirmwareJobFactoryServiceM(IKernel kernel)
        {
            if (kernel == null)
            {
                throw new ArgumentNullException("kernel");
            }

            mKernel = kernel;
        }

        public FirmwareJobServiceM[] CreateStartFirmwareJobs(DeviceFileInfo deviceFileInfo, FirmwareTimings firmwareTimings, ProtocolTimings protocolTimings, DTMFirmwareStandard dtmFirmwareStandard)
        {
            // A single start job whose payload is the one byte 0x02.
            return new FirmwareJobServiceM[]
            {
                new StartFirmwareJob(deviceFileInfo.Filename, "Start job", deviceFileInfo.FileNumber, new byte[] { 0x02 }, protocolTimings)
            };
        }

        /// <summary>
        /// When the file yields null or no bytes, this is logged and an empty array is returned. A
        /// file that fits in one chunk gives one job flagged as both first and last.
        /// </summary>
        public FirmwareJobServiceM[] CreateDataFirmwareJobs(DeviceFileInfo deviceFileInfo, FirmwareTimings firmwareTimings, ProtocolTimings protocolTimings, DTMFirmwareStandard dtmFirmwareStandard)
        {
            ArrayList result = new ArrayList();

            byte[] dataFile = this.PrepareFirmwareDataFromFile(deviceFileInfo, dtmFirmwareStandard);

            if (dataFile != null && dataFile.Length > 0)
            {
                List<byte[]> dataSegments = this.SplitDataPackets(dataFile);

                for (int i = 0; i < dataSegments.Count; i++)
                {
                    result.Add(new DataFirmwareJob(deviceFileInfo.Filename, "Data jobs", deviceFileInfo.FileNumber, dataSegments[i], i == 0, (i == dataSegments.Count - 1), protocolTimings));
                }
            }
            else
            {
                mKernel.Logging.LogError(string.Format("Unexpected error while creating firmware datajobs. NULL databytes read from '{0}' file.", deviceFileInfo.FilenamePath.FullName));
            }

            return (FirmwareJobServiceM[])result.ToArray(typeof(FirmwareJobServiceM));
        }

        /// <summary>
        /// A missing file raises FileNotFoundException. Any error while reading is rethrown
        /// wrapped, with the file name in the message and the original as inner exception. An
        /// S-record file that fails to load yields null rather than an exception.
        /// </summary>
        private byte[] PrepareFirmwareDataFromFile(DeviceFileInfo deviceFileInfo, DTMFirmwareStandard dtmFirmwareStandard)
        {
            

            byte[] rawBytes;
            if (deviceFileInfo.FilenamePath.Exists)
            {
                try
                {
                    if (deviceFileInfo.IsSRecordFile)
                    {
                        rawBytes = ReadSRecordFile(deviceFileInfo.FilenamePath, dtmFirmwareStandard.ProcessorBaseAddress);
                        
                    }
                    else
                    {
                        rawBytes = BinaryLoadManager.ReadBinaryFile(deviceFileInfo.FilenamePath.FullName);
                    }
                }
                catch (Exception ex)
                {
                    throw new Exception(string.Format("Error on reading binary content from file '{0}'", deviceFileInfo.FilenamePath.Name), ex);
                }
            }
            else
            {
                throw new FileNotFoundException("Could'n find file: ", deviceFileInfo.FilenamePath.FullName);
            }

            return rawBytes;
        }

        private byte[] ReadSRecordFile(FileInfo file, long processorBaseAddress)
        {
            byte[] content = null;
            System.IO.StreamReader fwFile = new System.IO.StreamReader(file.FullName);
            DRASATOR.CommDTM.PumpControl.Firmware.SRecordFile sRecordFile = new DRASATOR.CommDTM.PumpControl.Firmware.SRecordFile(file.FullName);

           
            if (sRecordFile.Load(fwFile))
            {
                long endAddress = DRASATOR.CommDTM.PumpControl.Firmware.FirmwareJobFactoryPumpControl.GetEndAddress(sRecordFile);

                // Only the low 32 bits of the base address are used, and the image spans from base
                // to end address. Base 0x8000 and end 0x18000 give 65536 bytes; an end below the
                // base throws the buffer exception.
                long plainAddress = processorBaseAddress & 0xFFFFFFFF;
                long firmwareSizeInBytes = endAddress - plainAddress;
                if (firmwareSizeInBytes < 0)
                {
                    throw new DRASATOR.CommDTM.PumpControl.Firmware.FirmwareBufferSizeVioalationException(
                        DRASATOR.CommDTM.PumpControl.Firmware.FirmwareBufferSizeVioalationException.CreateMessage(
                            mKernel.Localization,
                            mKernel.Localization.GetResString(DRASATOR.DTMLib.Config.DefaultResource + "ERR_TEXT_BUFFER_VIOALATION_BUFFER_TO_SMALL")
                            , endAddress, (uint)plainAddress, firmwareSizeInBytes
                        ), endAddress, (uint)plainAddress, firmwareSizeInBytes);

                }

                // The allocated buffer is filled by CopySRecordFileData from the records, using
                // the same end and base addresses.
                byte[] firmwareBytes = DRASATOR.CommDTM.PumpControl.Firmware.FirmwareJobFactoryPumpControl.InitFirmBinary(firmwareSizeInBytes);

                DRASATOR.CommDTM.PumpControl.Firmware.FirmwareJobFactoryPumpControl.CopySRecordFileData(mKernel.Localization, sRecordFile,
                                                                    (uint)endAddress, (uint)plainAddress, firmwareBytes);

                content = firmwareBytes;

            }
            else
            {
                mKernel.Logging.LogError(string.Format("Unexpected error while loading srecord file '{0}'.", file.FullName));
            }

            return content;
        }

       

        /// <summary>
        /// Cuts chunks from the front: a 500-byte file gives 242, 242 and 16 bytes, and exactly 484
        /// bytes gives two full chunks because the test is strictly greater.
        /// </summary>
        private List<byte[]> SplitDataPackets(byte[] fileData)
        {
            List<byte[]> result = new List<byte[]>();

            if (fileData != null && fileData.Length > 0)
            {
                int pos = 0;
                while (pos < fileData.Length)
                {
                    byte[] segment;
                    // see if we need to copy the whole array
                    if (fileData.Length > pos + DATA_JOB_MAX_DATA_LENGTH)
                    {
                        segment = new byte[DATA_JOB_MAX_DATA_LENGTH];
                    }
                    else
                    {
                        segment = new byte[fileData.Length - pos];
                    }

                    Array.Copy(fileData, pos, segment, 0, segment.Length);

                    result.Add(segment);

                    pos += segment.Length;
                }
            }

            return result;
        }

        /// <summary>
        /// One stop job with a single zero-byte payload that also carries UpdateDeviceTable. The
        /// wait after it comes from the firmware timings when specified, otherwise from the
        /// firmware standard.
        /// </summary>
        public FirmwareJobServiceM[] CreateStopFirmwareJobs(DeviceFileInfo deviceFileInfo, FirmwareTimings firmwareTimings, ProtocolTimings protocolTimings, DTMFirmwareStandard dtmFirmwareStandard)
        {
            EndFirmwareJob job = new EndFirmwareJob(deviceFileInfo.Filename, "Stop job", deviceFileInfo.FileNumber, new byte[1], protocolTimings, deviceFileInfo.UpdateDeviceTable);

            int waitSeconds = firmwareTimings.WaitSecondsAfterFWUpdateSpecified
                                ? firmwareTimings.WaitSecondsAfterFWUpdate
                                : dtmFirmwareStandard.WaitSecondsAfterFWUpdate;
            job.WaitAfter = TimeSpan.FromSeconds(waitSeconds);

            return new FirmwareJobServiceM[]
            {
                job
            };
        }
    }
}
