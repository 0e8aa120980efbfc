/*
 * Turns pump control firmware and parameter files into ordered lists of device jobs. For firmware,
 * an S-record file is either sent record by record or laid into a 0xFF-filled image that is cut
 * into packets. In both cases the data jobs sit between a start job ("85;0;0;") and a stop job
 * ("170;0;0;"). For parameters, a raw binary file is sent as 264-byte PUTFIXEDBINFILE pages after
 * a download-mode job, optionally followed by a START_PROGRAM reset. The firmware packet size
 * field is overwritten by the HMI firmware path and then read by the rounding and packet-splitting
 * helpers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using DRASATOR.CommDTM.Firmware;
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.Firmware;
using DRASATOR.IDTMLib.Firmware;
using DRASATOR.LevelControlLib;
using DRASATOR.PumpDriveLib.Devices.Fieldbus;
using DRASATOR.PumpDriveLib.Devices.Firmware;
using FunctionCodes = DRASATOR.LevelControlLib.FunctionCodes;
using Ixmetia.Common.Localization;
using Ixmetia.DTMKit.Engine.Channel;

namespace DRASATOR.CommDTM.PumpControl.Firmware
{
    public class FirmwareJobFactoryPumpControl : FirmwareJobFactory
    {
        /// <summary>
        /// Firmware packet size. It starts at 264, but CreateFirmwareJobsForFirmwareUpdateForHmi
        /// replaces it with the caller's packet size, and that value stays on the instance for
        /// later calls.
        /// </summary>
        private int mMHX_PAGE_SIZE = 264;
        /// <summary>
        /// Page size for parameter binaries; every PUTFIXEDBINFILE frame holds one such page plus
        /// two trailing bytes.
        /// </summary>
        private int mBIN_PAGE_SIZE = 264;

        public FirmwareJobFactoryPumpControl(ILocalizationManager localization) : base(localization) {}

        /// <summary>
        /// Picks the path from the runtime type of firmwareInformation. DTMFirmwareStandard goes to
        /// the HMI path. The PumpDrive DTMFirmware goes to the slave path once for the FW1 range
        /// and once for FW2, and the job lists are concatenated with FW1 first. Any other type,
        /// including null, throws.
        /// </summary>
        protected override FirmwareJob[] OnCreateFirmwareJobsForFirmwareUpdate(int busId, SerialNumber serialNumber, string description, DRASATOR.DTMLib.Firmware.DTMFirmware firmwareInformation, int firmwareDownloadPacketSize)
        {
            var firmwareInformationStandard = firmwareInformation as DTMFirmwareStandard;
            if (firmwareInformationStandard != null)
            {
                return CreateFirmwareJobsForFirmwareUpdateForHmi(busId, serialNumber, description, firmwareInformationStandard.ProcessorBaseAddress, firmwareInformationStandard.IsS2RecordDirectMode, firmwareInformationStandard.IsHMI, firmwareInformationStandard.WithCRC, firmwareInformationStandard.WaitSecondsAfterFWUpdate, firmwareInformationStandard.WaitSecondsAfterFWStopCmd, firmwareInformationStandard.FirmwareFilename, firmwareInformationStandard.ProcessorEndAddress, firmwareDownloadPacketSize, Filetype.DeviceFW1);
            }

            var firmwareInformationReel = firmwareInformation as DRASATOR.PumpDriveLib.Devices.Firmware.DTMFirmware;
            if (firmwareInformationReel == null)
            {
                throw new Exception("Invalid firmware information for reel slave devices at an pumpdrive insourcing hmi.");
            }

            var firmwareJobs = new ArrayList();
            // Both calls read the same FirmwareFile and differ only in address range and file
            // type; slave data jobs are built without CRC.
            FirmwareJob[] tmpJobs = CreateFirmwareJobsForFirmwareUpdateForSlave(busId, serialNumber, description, firmwareInformationReel, firmwareInformationReel.FW1, Filetype.DeviceFW1, false, firmwareDownloadPacketSize);
            if (tmpJobs.Length != 0)
            {
                firmwareJobs.AddRange(tmpJobs);
            }
            tmpJobs = CreateFirmwareJobsForFirmwareUpdateForSlave(busId, serialNumber, description, firmwareInformationReel, firmwareInformationReel.FW2, Filetype.DeviceFW2, false, firmwareDownloadPacketSize);
            if (tmpJobs.Length != 0)
            {
                firmwareJobs.AddRange(tmpJobs);
            }

            if (firmwareJobs.Count == 0)
            {
                return new FirmwareJob[0];
            }
            return (FirmwareJob[])firmwareJobs.ToArray(typeof(FirmwareJob));
        }

        /// <summary>
        /// Parses the S-record file and extracts the bytes inside addressRange through the
        /// PumpDrive FWFile. It then returns a start job with no wait, data jobs of
        /// firmwareDownloadPacketSize addressed from addressRange.From, and a stop job.
        /// </summary>
        private FirmwareJob[] CreateFirmwareJobsForFirmwareUpdateForSlave(int deviceAddress, SerialNumber serialNumber, string description, DRASATOR.PumpDriveLib.Devices.Firmware.DTMFirmware firmwareInformationReel, AddressRange addressRange, Filetype fileType, bool withCRC, int firmwareDownloadPacketSize)
        {
            var sr = new StreamReader(firmwareInformationReel.FirmwareFile);
            if (sr == null)
            {
                throw new Exception(Localization.GetResString(Config.DefaultResource + "ERR_TEXT_FW_FILE_CANT_LOAD", firmwareInformationReel.FirmwareFile));
            }
            var srFile = new DRASATOR.CommDTM.PumpDrive.Firmware.SRecordFile(firmwareInformationReel.FirmwareFile);
            if (!srFile.Load(sr))
            {
                throw new Exception(Localization.GetResString(Config.DefaultResource + "ERR_TEXT_FW_FILE_NO_SRECORD_FORMAT", firmwareInformationReel.FirmwareFile));
            }


            var filename = firmwareInformationReel.FirmwareFile;
            var processorBaseAddress = addressRange.From;
            var fwFile = new DRASATOR.CommDTM.PumpDrive.Firmware.FWFile(srFile, addressRange.From, addressRange.To, addressRange.IsByteAddress);


            var firmwareBinaryLength = fwFile.Data.Length;
            var firmwareJobs = new List<FirmwareJob>();
            var downloadFirmwareStartJob = CreateDownloadFirmwareStartJob(filename, description, deviceAddress, serialNumber, 0, firmwareBinaryLength, fileType);
            firmwareJobs.Add(downloadFirmwareStartJob);

            var firmwareDataJobs = CreateDownloadFirmwareDataJobs(filename, description, deviceAddress, serialNumber, (uint)processorBaseAddress, fwFile.Data, firmwareDownloadPacketSize, withCRC);
            firmwareJobs.AddRange(firmwareDataJobs);

            var downloadFirmwareStopJob = CreateDownloadFirmwareStopJob (filename, description, deviceAddress, serialNumber, 0);
            // Only the FW2 stop job asks for a device-table rebuild, so in the FW1-then-FW2
            // sequence the rebuild comes once, after the last job.
            downloadFirmwareStopJob.RebuildDevicetable = fileType == Filetype.DeviceFW2;//FW2 auch nach Ende rebilden
            firmwareJobs.Add(downloadFirmwareStopJob);

            return firmwareJobs.ToArray();
        }

        /// <summary>
        /// Parameter binary update. For DTMFirmwareStandard only BinaryFileType.Parameter is
        /// accepted, and the final wait is WaitSecondsAfterBinUpdate when specified, else
        /// WaitSecondsAfterFWUpdate. For the PumpDrive DTMFirmware the final wait is
        /// waitSecondsAfterReset when resetting and zero otherwise, and the first job is forced to
        /// set the active device.
        /// </summary>
        protected override FirmwareJob[] OnCreateFirmwareJobsForBinaryUpdate(BinaryFileType binaryFileType, int busId, SerialNumber serialNumber, string description, DRASATOR.DTMLib.Firmware.DTMFirmware firmwareInformation, bool doReset, int waitSecondsAfterReset)
        {
            var firmwareInformationStandard = firmwareInformation as DTMFirmwareStandard;
            if (firmwareInformationStandard != null)
            {
                if (binaryFileType == BinaryFileType.Parameter)
                {
                    var waitSecondsAfterParameterBinUpdate = firmwareInformationStandard.WaitSecondsAfterBinUpdateSpecified ? firmwareInformationStandard.WaitSecondsAfterBinUpdate : firmwareInformationStandard.WaitSecondsAfterFWUpdate;
                    return CreateFirmwareJobsForBinaryUpdate(busId, serialNumber, description, firmwareInformationStandard.IsHMI, firmwareInformationStandard.ParameterFilename, doReset, waitSecondsAfterParameterBinUpdate);
                }
                throw new ArgumentOutOfRangeException("binaryFileType");
            }

            var firmwareInformationReel = firmwareInformation as DRASATOR.PumpDriveLib.Devices.Firmware.DTMFirmware;
            if (firmwareInformationReel == null)
            {
                throw new Exception("Invalid firmware information for reel slave devices at an pumpdrive insourcing hmi.");
            }

            var waitSecondsAfterLastJob = doReset ? waitSecondsAfterReset : 0;
            var jobs = CreateFirmwareJobsForBinaryUpdate(busId, serialNumber, description, false, firmwareInformationReel.ParameterFile, doReset, waitSecondsAfterLastJob);
            ForceSetActiveDevice(jobs);
            return jobs;
        }

        /// <summary>
        /// Flags only the first job and leaves an empty array untouched; the cast matches the jobs
        /// built by CreateFirmwareJobsForBinaryUpdate.
        /// </summary>
        private void ForceSetActiveDevice(FirmwareJob[] jobs)
        {
            //ReSharper disable once PossibleNullReferenceException
            if (jobs.Length != 0)
            {
                ((LevelControlLib.Firmware.FirmwareJob)jobs[0]).ForceSetActiveDevice = true;
            }
        }

        /// <summary>
        /// Wraps a ready-made frame in a job with empty parameters: DOWNLOAD_FIRMWARE for firmware
        /// updates, PUTFIXEDBINFILE otherwise.
        /// </summary>
        protected override FirmwareJob OnCreateFileDownloadJob(byte[] frame, string filename, string description, int address, SerialNumber serialNumber, bool isFirmwareUpdate)
        {
            FunctionCodes functionCode = GetFunctionCode(isFirmwareUpdate);
            return new DRASATOR.LevelControlLib.Firmware.FirmwareJob(filename, description, address, serialNumber, functionCode, "", frame, null);
        }
        

        private FunctionCodes GetFunctionCode(bool isFirmwareUpdate)
        {
            return isFirmwareUpdate ? FunctionCodes.DOWNLOAD_FIRMWARE : FunctionCodes.PUTFIXEDBINFILE;
        }

        /// <summary>
        /// Builds a command job with empty filename, parameters and payload that expects a reply
        /// and uses CRC. FirmwareManagerPumpControl.ExecuteCommand sends it, and the binary update
        /// uses it with START_PROGRAM as its reset job.
        /// </summary>
        public FirmwareJob CreateExecuteCommandJob(string description, int deviceAddress, SerialNumber serialNumber, FunctionCodes fc)
        {
            var filename = "";
            var frame = new LevelControlLib.Firmware.FirmwareJob(filename, description, deviceAddress, serialNumber, fc, filename, null, null);
            frame.NoReponse = false;
            frame.withCRC = true;
            return frame;
        }

        /// <summary>
        /// Emits a SET_DOWNLOAD_MODE job, then one PUTFIXEDBINFILE job per page with parameters
        /// "hmiFlag;pageIndex;", then an optional reset job. The last job in the list receives the
        /// wait time and the device-table rebuild flag.
        /// </summary>
        private FirmwareJob[] CreateFirmwareJobsForBinaryUpdate(int deviceAddress, SerialNumber serialNumber, string description, bool isHMI, string filename, bool doReset, int waitSecondsAfterLastJob)
        {
            var firmwareJobs = new ArrayList();
            // A null or empty filename throws before any file is touched.
            if (filename == null || filename.Length == 0)
            {
                throw new Exception("Name for parameter-bin-file not specified!");
            }
            
            FileStream fs = null;
            fs = File.Open(filename, FileMode.Open, FileAccess.Read);
            if (fs == null)
            {
                throw new Exception(Localization.GetResString(Config.DefaultResource + "ERR_TEXT_BIN_FILE_CANT_LOAD", filename));
            }
            var downloadModeJob = new LevelControlLib.Firmware.FirmwareJob(filename, description, deviceAddress, serialNumber, FunctionCodes.SET_DOWNLOAD_MODE, "4711;", null, null);
            firmwareJobs.Add(downloadModeJob);
            var data = new byte[fs.Length];
            fs.Read(data, 0, (int)fs.Length);
            fs.Close();
            var pos = 0;
            LevelControlLib.Firmware.FirmwareJob job = null;
            var address = 0;
            // pos and address advance together, so pos always equals address * 264. For example, a
            // 600-byte file yields pages 0, 1 and 2 carrying 264, 264 and 72 data bytes.
            while (pos < data.Length)
            {
                var hmix = isHMI ? 1 : 0;
                var fcpara = hmix + ";" + address + ";";
                job = new LevelControlLib.Firmware.FirmwareJob(filename, description, deviceAddress, serialNumber, FunctionCodes.PUTFIXEDBINFILE, fcpara, null, null);
                // Only the first page job carries the total file size.
                if (address == 0)
                    job.DownloadFileSize = data.Length;
                job.Description += (":" + address);
                var iPaketSize = data.Length - address * mBIN_PAGE_SIZE;
                if (iPaketSize > mBIN_PAGE_SIZE)
                {
                    iPaketSize = mBIN_PAGE_SIZE;
                }
                // Every frame is 266 bytes, however many data bytes it holds. Bytes past the data
                // and the two copied bytes stay zero.
                job.ToDevice = new byte[mBIN_PAGE_SIZE + 2];
                int j;
                for (j = 0; j < iPaketSize; j++)
                {
                    job.ToDevice[j] = data[(address * mBIN_PAGE_SIZE) + j];
                }
                // The two bytes after the page's data repeat the file's first two bytes on every
                // page, e.g. at indexes 72 and 73 for a final 72-byte page.
                job.ToDevice[j] = data[0];
                job.ToDevice[j + 1] = data[1];
                firmwareJobs.Add(job);
                pos += mBIN_PAGE_SIZE;
                address++;
            }
            // The last page is marked as the last download job even when a reset job follows it.
            if (job != null)
            {
                job.IsLastDownloadJob = true;
            }
            // Wait time and rebuild go on whichever job is sent last: the reset job when doReset
            // is set, otherwise the final page.
            FirmwareJob lastDownload = null;

            if (doReset)
            {
                var resetJob = (LevelControlLib.Firmware.FirmwareJob)CreateExecuteCommandJob(description, deviceAddress, serialNumber, FunctionCodes.START_PROGRAM);
                firmwareJobs.Add(resetJob);
                resetJob.IsResetJob = true;
                lastDownload = resetJob;
            }
            else
            {
                lastDownload = job;
            }
            lastDownload.WaitAfter = TimeSpan.FromSeconds(waitSecondsAfterLastJob);
            lastDownload.RebuildDevicetable = true;

            if (firmwareJobs.Count == 0)
            {
                return new FirmwareJob[0];
            }
            return (FirmwareJob[])firmwareJobs.ToArray(typeof(FirmwareJob));
        }

        /// <summary>
        /// Loads the S-record file and sizes the image as the highest record end minus the
        /// processor start address, rounded up to whole packets. It then emits start, data and stop
        /// jobs. A size violation found before the start job propagates to the caller. Violations
        /// raised while building data jobs are reported through OnInfo and yield an empty array.
        /// </summary>
        private FirmwareJob[] CreateFirmwareJobsForFirmwareUpdateForHmi(int deviceAddress, SerialNumber serialNumber, string description, long processorBaseAddress, bool isS2RecordDirectMode, bool isHMI, bool withCRC, int waitSecondsAfterFirmwareUpdate, int waitSecondsAfterFWStopCmd, string filename, uint processorEndAddress, int firmwareDownloadPacketSize, Filetype filetype)
        {
            var firmwareJobs = new List<FirmwareJob>();
            if (filename == null || filename.Length == 0)
            {
                throw new Exception("Name for firmware-file not specified!");
            }
            var sr = new StreamReader(filename);
            if (sr == null)
            {
                throw new Exception(Localization.GetResString(Config.DefaultResource + "ERR_TEXT_FW_FILE_CANT_LOAD", filename));
            }
            var srFile = new SRecordFile(filename);
            if (!srFile.Load(sr))
            {
                throw new Exception(Localization.GetResString(Config.DefaultResource + "ERR_TEXT_FW_FILE_NO_SRECORD_FORMAT", filename));
            }

            var endAddress = GetEndAddress(srFile);

            // Keeps the low 32 bits of the base address; e.g. 0x1_0000_8000 becomes 0x8000.
            var processorStartAddress = (uint)(processorBaseAddress & 0xFFFFFFFF);

            // Must be set before the size is rounded and the data jobs are built, since rounding
            // and packet splitting read it.
            mMHX_PAGE_SIZE = firmwareDownloadPacketSize;
            // With 256-byte packets, an end of 0x8400 and a start of 0x8000 give 1024, which is
            // already whole; a 1000-byte span would round to 1024.
            var size = endAddress - processorStartAddress;
            size = GetBinarySizeRoundedToFullPackage(size);

            // A negative size means the records end below the processor start address.
            if(size < 0)
            {
                throw new FirmwareBufferSizeVioalationException(FirmwareBufferSizeVioalationException.CreateMessage(Localization, Localization.GetResString(DRASATOR.DTMLib.Config.DefaultResource + "ERR_TEXT_BUFFER_VIOALATION_BUFFER_TO_SMALL"), endAddress, processorStartAddress, size), endAddress, processorStartAddress, size);
            }

            // The start job carries the rounded image size, so the device learns the padded length
            // rather than the raw span.
            var downloadFirmwareStartJob = CreateDownloadFirmwareStartJob(filename, description, deviceAddress, serialNumber, waitSecondsAfterFWStopCmd, (int)size, filetype);
            firmwareJobs.Add(downloadFirmwareStartJob);

            try
            {
                var firmwareDataJobs = CreateFirmwareDataJobs(filename, description, deviceAddress, serialNumber, isS2RecordDirectMode, withCRC, srFile, processorStartAddress, processorEndAddress, size);
                if (firmwareDataJobs.Length != 0)
                {
                    firmwareJobs.AddRange(firmwareDataJobs);
                }

                var downloadFirmwareStopJob = CreateDownloadFirmwareStopJob(filename, description, deviceAddress, serialNumber, waitSecondsAfterFirmwareUpdate);
                // The stop job polls, rebuilds the device table and reselects the transport
                // handler before the next step.
                downloadFirmwareStopJob.Poll = true;
                downloadFirmwareStopJob.RebuildDevicetable = true;
                downloadFirmwareStopJob.ReselectTransporthandler = true;
                firmwareJobs.Add(downloadFirmwareStopJob);
                if (firmwareJobs.Count > 0)
                {
                    return firmwareJobs.ToArray();
                }
            }
            catch (FirmwareBufferSizeVioalationException fbsvex)
            {
                OnInfo(fbsvex.Message, true, true);
            }
            catch (ProcessorEndAddressViolationException peavex)
            {
                OnInfo(peavex.Message, true, true);
            }
            catch (SrecordAddressViolationException sravex)
            {
                OnInfo(sravex.Message, true, true);
            }

            // Reached after a caught violation; the start job already built is discarded.
            return new FirmwareJob[0];
        }

        /// <summary>
        /// S2 direct mode sends the records unchanged; normal mode builds a padded image limited by
        /// processorEndAddress.
        /// </summary>
        private FirmwareJob[] CreateFirmwareDataJobs(string filename, string description, int deviceAddress, SerialNumber serialNumber, bool isS2RecordDirectMode, bool withCRC, SRecordFile srFile, uint processorStartAddress, uint processorEndAddress, long size)
        {
            if (isS2RecordDirectMode)
            {
                return CreateFirmwareDataJobsForS2RecordDirectMode(filename, description, deviceAddress, serialNumber, withCRC, srFile);
            }
            return CreateFirmwareDataJobsForNormalMode(filename, description, deviceAddress, serialNumber, withCRC, srFile, processorStartAddress, processorEndAddress, size);
        }

        private FirmwareJob[] CreateFirmwareDataJobsForNormalMode(string filename, string description, int deviceAddress, SerialNumber serialNumber, bool withCRC, SRecordFile srFile, uint processorStartAddress, uint processorEndAddress, long filesize)
        {
            var binary = LoadFirmwareBinary(srFile, processorStartAddress, filesize, processorEndAddress);
            return CreateDownloadFirmwareDataJobs(filename, description, deviceAddress, serialNumber, processorStartAddress, binary, mMHX_PAGE_SIZE, withCRC);
        }

        /// <summary>
        /// Each S-record becomes its own job at its own address, with no padding and no end-address
        /// check. As in every loop here, records 0 and Count-1 are skipped.
        /// </summary>
        private FirmwareJob[] CreateFirmwareDataJobsForS2RecordDirectMode(string filename, string description, int deviceAddress, SerialNumber serialNumber, bool withCRC, SRecordFile srFile)
        {
            var jobs = new List<FirmwareJob>();
            for (var i = 1; i < srFile.Count - 1; i++)
            {
                var record = srFile[i];
                var job = CreateFirmwareDataJob(record.Address, record.Data.Length, filename, description, deviceAddress, serialNumber, record.Data, withCRC);
                jobs.Add(job);
            }
            return jobs.ToArray();
        }

        /// <summary>
        /// Parameters read "165;address;length;" with the address in decimal, e.g.
        /// "165;32768;256;". The description gets ":address" appended, and polling is off.
        /// </summary>
        private LevelControlLib.Firmware.FirmwareJob CreateFirmwareDataJob(long processorAddress, int packetLength, string filename, string description, int deviceAddress, SerialNumber serialNumber, byte[] data, bool withCRC)
        {
            var parameters = string.Format("{0};{1};{2};", 165, processorAddress, packetLength);
            var job = new LevelControlLib.Firmware.FirmwareJob(filename, description, deviceAddress, serialNumber, FunctionCodes.DOWNLOAD_FIRMWARE, parameters, null, null);
            job.Description += (":" + processorAddress);
            job.ToDevice = data;
            job.withCRC = withCRC;
            job.Poll = false;

            return job;
        }

        /// <summary>
        /// Cuts the binary into packets, shortening only the last one. For example, 600 bytes with
        /// 256-byte packets give 256, 256 and 88 bytes at offsets 0, 256 and 512, each addressed
        /// from processorBaseAddressOffset. The loop stops on exact equality, which the shortened
        /// last packet reaches, and an empty binary yields no jobs.
        /// </summary>
        private FirmwareJob[] CreateDownloadFirmwareDataJobs(string filename, string description, int deviceAddress, SerialNumber serialNumber, uint processorBaseAddressOffset, byte[] binary, int packetLength, bool withCRC)
        {
            var jobs = new List<FirmwareJob>();

            for (var fileAddress = 0; fileAddress != binary.Length; fileAddress += packetLength)
            {
                if (fileAddress + packetLength > binary.Length)
                {
                    packetLength = binary.Length - fileAddress;
                }

                var data = CreateData(fileAddress, binary, packetLength);
                var processorAddress = processorBaseAddressOffset + fileAddress;
                var job = CreateFirmwareDataJob(processorAddress, packetLength, filename, description, deviceAddress, serialNumber, data, withCRC);
                jobs.Add(job);
            }
            return jobs.ToArray();
        }

        /// <summary>
        /// Copies packetLength bytes starting at fileAddress into a new array.
        /// </summary>
        private byte[] CreateData(int fileAddress, byte[] binary, int packetLength)
        {
            var firmData = new byte[packetLength];
            for (var i = 0; i < firmData.Length; i++)
            {
                firmData[i] = binary[fileAddress + i];
            }
            return firmData;
        }

        /// <summary>
        /// The caller passes an already rounded size, so rounding it again leaves it unchanged.
        /// </summary>
        private byte[] LoadFirmwareBinary(SRecordFile srFile, uint processorBaseAddressOffset, long size, uint processorEndAddress)
        {
            var firmBinary = InitFirmBinary(GetBinarySizeRoundedToFullPackage(size));
            CopySRecordFileData(Localization, srFile, processorEndAddress, processorBaseAddressOffset, firmBinary);
            return firmBinary;
        }

        

        /// <summary>
        /// Rounds up to the next multiple of mMHX_PAGE_SIZE and leaves exact multiples alone; e.g.
        /// 600 with 264 gives remainder 72, rest 192, result 792.
        /// </summary>
        private long GetBinarySizeRoundedToFullPackage(long size)
        {
            long rest = 0;
            if (size % mMHX_PAGE_SIZE != 0)
            {
                rest = mMHX_PAGE_SIZE - (size % mMHX_PAGE_SIZE);
            }
            return size + rest;
        }
        
        /// <summary>
        /// Checks each data record's end (address plus length) against processorEndAddress, where
        /// an end exactly equal is allowed, and throws on the first record past it. Records are
        /// copied in file order, so a later overlapping record overwrites an earlier one.
        /// </summary>
        public static void CopySRecordFileData(ILocalizationManager localization, SRecordFile srFile, uint processorEndAddress, uint processorBaseAddressOffset, byte[] firmBinary)
        {
            for (var i = 1; i < srFile.Count - 1; i++)
            {
                var srec = srFile[i];
                if (srec.Address + srec.Data.Length > processorEndAddress)
                {
                    throw new ProcessorEndAddressViolationException(ProcessorEndAddressViolationException.CreateMessage(localization, srec, localization.GetResString(DRASATOR.DTMLib.Config.DefaultResource + "ERR_TEXT_FW_DOWNLOAD_PROC_END_ADDRESS_VIOLATION", processorEndAddress.ToString("x"))));
                }

                CopySRecordData(localization, srec, processorBaseAddressOffset, firmBinary);
            }
        }

        /// <summary>
        /// Places byte i at record address minus base offset plus i; e.g. a record at 0x8010 with
        /// base 0x8000 starts writing at index 16. A record starting below the base throws on its
        /// first byte.
        /// </summary>
        private static void CopySRecordData(ILocalizationManager localization, SRecord srec, uint processorBaseAddressOffset, byte[] firmBinary)
        {
            for (var i = 0; i < srec.Data.Length; i++)
            {
                var ffmem = srec.Address - processorBaseAddressOffset + i;
                if (ffmem < 0)
                {
                    throw new SrecordAddressViolationException(SrecordAddressViolationException.CreateMessage(localization, srec, processorBaseAddressOffset));
                }
                firmBinary[ffmem] = srec.Data[i];
            }
        }

        /// <summary>
        /// Returns the highest exclusive end address among the data records, or 0 when there are
        /// none; e.g. records ending at 0x8100 and 0x8200 give 0x8200.
        /// </summary>
        public static long GetEndAddress(SRecordFile srFile)
        {
            long endAdress = 0;
            for (var i = 1; i < srFile.Count - 1; i++)
            {
                var srec = srFile[i];
                if (endAdress < srec.Address + srec.Data.Length)
                {
                    endAdress = srec.Address + srec.Data.Length;
                }
            }
            return endAdress;
        }

        /// <summary>
        /// The device is not expected to answer this job, and the sequence then waits the given
        /// number of seconds.
        /// </summary>
        private LevelControlLib.Firmware.FirmwareJob CreateDownloadFirmwareStopJob(string filename, string description, int deviceAddress, SerialNumber serialNumber, int waitSecondsAfterFirmwareUpdate)
        {
            var parameters = "170;0;0;";
            var job = new LevelControlLib.Firmware.FirmwareJob(filename, description, deviceAddress, serialNumber, FunctionCodes.DOWNLOAD_FIRMWARE, parameters, null, null);
            job.NoReponse = true;
            job.WaitAfter = new TimeSpan(0, 0, waitSecondsAfterFirmwareUpdate);
            return job;
        }

        /// <summary>
        /// Carries the total size and the file type code; it is polled and followed by a wait,
        /// which the slave path sets to zero.
        /// </summary>
        private LevelControlLib.Firmware.FirmwareJob CreateDownloadFirmwareStartJob(string filename, string description, int deviceAddress, SerialNumber serialNumber, int waitSecondsAfterFWStopCmd, int filesize, Filetype filetype)
        {
            var parameters = "85;0;0;";
            var job = new LevelControlLib.Firmware.FirmwareJob(filename, description, deviceAddress, serialNumber, FunctionCodes.DOWNLOAD_FIRMWARE, parameters, null, filesize, (ushort)filetype);
            job.WaitAfter = new TimeSpan(0, 0, waitSecondsAfterFWStopCmd);
            job.Poll = true;

            return job;
        }


        /// <summary>
        /// Pre-fills the image with 0xFF, so bytes covered by no record are sent as 0xFF.
        /// </summary>
        public static byte[] InitFirmBinary(long length)
        {
            var binary = new byte[length];
            for (var i = 0; i < length; i++)
            {
                binary[i] = 0xff;
            }
            return binary;
        }
    }
}
