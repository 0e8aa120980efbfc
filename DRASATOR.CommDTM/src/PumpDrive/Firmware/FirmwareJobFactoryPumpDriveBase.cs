/*
 * Supplies the PumpDrive frame layouts shared by the firmware job factories: the start-download
 * frame with file type, size and name, the data-download job, the stop-download frame, a boot-mode
 * register write, and S-record file loading. Derived factories queue start, data and stop jobs in
 * that order. The stop job is marked as not awaiting a reply.
 */
using System;

using Ixmetia.DTMKit.Trace;

using DRASATOR.DTMLib.Parameter;
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.Firmware;

using DRASATOR.CommDTM.Firmware;
using DRASATOR.PumpDriveLib.Devices.Firmware;
using DRASATOR.PumpDriveLib.Devices.Fieldbus;
using System.IO;
using Ixmetia.Common.Localization;

namespace DRASATOR.CommDTM.PumpDrive.Firmware
{
    public abstract class FirmwareJobFactoryPumpDriveBase : FirmwareJobFactory
    {
        protected FirmwareJobFactoryPumpDriveBase(ILocalizationManager localization) : base(localization)
        {
        }

        protected FirmwareJob[] StartDownload(string description, int address, SerialNumber addressIsSerialNumber, byte filetype, int filesize, string fnm)
        {
            try
            {
                // Only the bare file name goes into the frame. If GetFileName throws, the error is
                // logged and the name is sent unchanged.
                fnm = Path.GetFileName(fnm);
            }
            catch (Exception ex)
            {
                KitLogger.GetErrorLogger().Error(string.Empty, ex);
            }

            // Layout: 16-bit length, file type byte, 4-byte size, name bytes, zero terminator. For
            // "fw.s19" the frame is 7 + 6 + 1 = 14 bytes, and the length field holds 12, the count
            // of bytes after it.
            var frame = new byte[7 + fnm.Length + 1];
            int p = 0;
            IOFrame.Add(frame, ref p, (ushort)(frame.Length - 2));
            frame[p++] = filetype;
            // The size is written most significant byte first.
            frame[p++] = (byte)((filesize >> 24) & 0xff);
            frame[p++] = (byte)((filesize >> 16) & 0xff);
            frame[p++] = (byte)((filesize >> 8) & 0xff);
            frame[p++] = (byte)(filesize & 0xff);
            for (int i = 0; i < fnm.Length; i++)
            {
                // Each character keeps only its low 8 bits.
                frame[p++] = (byte)fnm[i];
            }
            frame[p++] = 0;

            var job = new FirmwareJob(fnm, description, address, addressIsSerialNumber, FunctionCodes.StartDownloadFile, frame);
            return (new FirmwareJob[] { job });
        }

        /// <summary>
        /// Create a FirmwareJob to start boot-mode
        /// </summary>
        /// <returns>created job</returns>
        public DRASATOR.DTMLib.Firmware.FirmwareJob CreateJobForBootMode(string description, int address, SerialNumber addressIsSerialNumber)
        {
            // Uses the same nine-byte register write layout as the guard time write: register,
            // count 2, byte count 4, then a zero 32-bit value.
            var frame = new byte[9];
            var p = 0;
            IOFrame.Add(frame, ref p, (ushort)Registers.BootMode);
            IOFrame.Add(frame, ref p, 2);
            frame[p++] = 4;
            IOFrame.AddValue(frame, ref p, 0u);

            var fwjob = new FirmwareJob("", description, address, addressIsSerialNumber, FunctionCodes.WriteMultipleRegisters, frame)
            {
                WaitAfter = new TimeSpan(0, 0, DelayAfterBootMode)
            };

            return (fwjob);
        }

        protected static int DelayAfterBootMode = 2;

        protected override DRASATOR.DTMLib.Firmware.FirmwareJob OnCreateFileDownloadJob(byte[] frame, string filename, string description, int address, SerialNumber addressIsSerialNumber, bool isFirmwareUpdate)
        {
            // Every data frame from the shared download code becomes a DownloadFile job, whatever
            // the value of isFirmwareUpdate.
            return (new FirmwareJob(filename, description, address, addressIsSerialNumber, FunctionCodes.DownloadFile, frame));
        }

        protected FirmwareJob[] StopDownload(string filename, string description, int address, SerialNumber addressIsSerialNumber, byte filetype, int delayAfter)
        {
            // Three-byte frame: a zero byte, the file counter and the file type.
            byte[] frame = new byte[3];
            frame[0] = 0;
            frame[1] = 1; //filecounter  !!! hard coded
            frame[2] = filetype;
            var job = new FirmwareJob(filename, description, address, addressIsSerialNumber, FunctionCodes.EndDownloadFile, frame);
            // A delay of zero or less leaves WaitAfter unset.
            if (delayAfter > 0)
            {
                job.WaitAfter = new TimeSpan(0, 0, delayAfter);
            }
            // The job manager skips the reply check for this job.
            job.Noresponse = true;
            // Only the stop of the second firmware region requests a mapping table rebuild.
            if (filetype == (byte)Filetype.DeviceFW2)
            {
                job.RebuildMappingTable = true;
            }
            return (new FirmwareJob[] { job });
        }

        /// <summary>
        /// load sRecordFile
        /// </summary>
        /// <returns>sFile</returns>
        protected SRecordFile LoadSRecordFile(string sRecordFileName)
        {
            // Returns null only when OpenFile gives no reader. After a load error or an empty
            // file, the object is still returned once the problem is logged.
            SRecordFile sFile = null;

            var sr = OpenFile(sRecordFileName);
            if (sr != null)
            {
                sFile = new SRecordFile(new FileInfo(sRecordFileName).Name);
                // The handler is attached only while Load runs, so parse errors reach OnInfo. It
                // is detached afterwards.
                sFile.ErrorEvent += new SRecordFile.ErrorDelegate(ErrorEventHandler);
                if (sFile.Load(sr) == false)
                {
                    OnInfo("Error on read sRecordFile: " + sRecordFileName, true);
                }
                sFile.ErrorEvent -= new SRecordFile.ErrorDelegate(ErrorEventHandler);
                if (sFile.Count == 0)
                {
                    OnInfo(sRecordFileName + ": no entries", true);
                }
            }

            return (sFile);
        }

        private void ErrorEventHandler(string msg)
        {
            OnInfo(msg, true);
        }
    }
}
