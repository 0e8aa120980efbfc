/*
 * Builds the ordered job lists that update a PumpDrive: firmware taken from an S-record file and
 * split into two regions, plus help, unit or parameter binaries. Each download is a start job
 * announcing type and size, then data jobs made by the base's CreateFileDownloadJobs, then a stop
 * job carrying a post-delay, appended in that order. Failures are logged through OnInfo or
 * swallowed, and an empty array is returned instead of an exception, except when the firmware
 * information has the wrong type. Further helpers build single-register jobs for safe mode, the
 * server guard time and a system reboot.
 */
using System;
using System.Collections;

using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.Firmware;

using DRASATOR.CommDTM.PumpDrive.Firmware;
using DRASATOR.CommDTM.Firmware;
using DRASATOR.PumpDriveLib.Devices.Firmware;
using DRASATOR.PumpDriveLib.Devices.Fieldbus;
using DRASATOR.DTMLib.Parameter;
using Ixmetia.Common.Localization;
using DRASATOR.IDTMLib.Firmware;

namespace DRASATOR.CommDTM.PumpDrive.Firmware
{
    public class FirmwareJobFactoryPumpDrive : FirmwareJobFactoryPumpDriveBase
    {
        public FirmwareJobFactoryPumpDrive(ILocalizationManager localization) : base(localization)
        {
        }

        private bool mVerbose;
        public bool Verbose { get { return (mVerbose); } set { mVerbose = value; } }

        protected override DRASATOR.DTMLib.Firmware.FirmwareJob[] OnCreateFirmwareJobsForFirmwareUpdate(int busId, SerialNumber serialNumber, string description, DRASATOR.DTMLib.Firmware.DTMFirmware firmwareInformation, int firmwareDownloadPacketSize)
        {
            var pumpDriveFirmwareInformation = firmwareInformation as DRASATOR.PumpDriveLib.Devices.Firmware.DTMFirmware;
            // Only the PumpDrive kind of firmware information is accepted, and anything else
            // throws before any file is opened.
            if (pumpDriveFirmwareInformation == null) { throw new Exception("Invalid firmware information for a reel device."); }

            return (FirmwareDownload(description, pumpDriveFirmwareInformation, busId, serialNumber));
        }

        protected override DRASATOR.DTMLib.Firmware.FirmwareJob[] OnCreateFirmwareJobsForBinaryUpdate(BinaryFileType binaryFileType, int busId, SerialNumber serialNumber, string description, DRASATOR.DTMLib.Firmware.DTMFirmware firmwareInformation, bool doReset, int waitSecondsAfterReset)
        {
            var pumpDriveFirmwareInformation = firmwareInformation as DRASATOR.PumpDriveLib.Devices.Firmware.DTMFirmware;
            if (pumpDriveFirmwareInformation == null) { throw new Exception("Invalid firmware information for a reel device."); }

            switch (binaryFileType)
            {
                // Only the parameter download forwards the serial number. The help and unit
                // downloads pass null in its place.
                case BinaryFileType.Parameter:  return (ParameterDownload(description, pumpDriveFirmwareInformation, busId, serialNumber));
                case BinaryFileType.Help:       return (HelpDownload(description, pumpDriveFirmwareInformation, busId));
                case BinaryFileType.Unit:       return (UnitDownload(description, pumpDriveFirmwareInformation, busId));
                default:
                    throw new ArgumentOutOfRangeException("binaryFileType");
            }
        }

        private DRASATOR.DTMLib.Firmware.FirmwareJob[] FirmwareDownload(string description, DRASATOR.PumpDriveLib.Devices.Firmware.DTMFirmware firmware, int address, SerialNumber addressIsSerialNumber)
        {
            // A missing or empty file name means there is nothing to update, which gives an empty
            // job list rather than an error.
            if ((firmware.FirmwareFile == null) || (firmware.FirmwareFile.Length == 0))
            {
                return (new DRASATOR.DTMLib.Firmware.FirmwareJob[] { });
            }

            var sFile = LoadSRecordFile(firmware.FirmwareFile);
            // A null result means the file could not be opened. A file that loads with errors or
            // no records still goes on to Load.
            if (sFile == null) { return (new DRASATOR.DTMLib.Firmware.FirmwareJob[] { }); }

            var mtjobs = Load(sFile, description, firmware, address, addressIsSerialNumber);
            return (mtjobs);
        }

        /// <summary>
        /// Returns no jobs when no help file is configured. Otherwise the file is sent as one
        /// binary with the help file type and DelayAfterHelp.
        /// </summary>
        private DRASATOR.DTMLib.Firmware.FirmwareJob[] HelpDownload(string description, DRASATOR.PumpDriveLib.Devices.Firmware.DTMFirmware firmware, int address)
        {
            if ((firmware.HelpFile == null) || (firmware.HelpFile.Length == 0))
            {
                return (new DRASATOR.DTMLib.Firmware.FirmwareJob[] { });
            }

            var mtjobs = BinaryDownload(description, address, null, firmware.HelpFile, Filetype.HelpFile, DelayAfterHelp);
            return (mtjobs);
        }

        /// <summary>
        /// Returns no jobs when no unit file is configured. Otherwise the file is sent with the
        /// unit file type and DelayAfterUnit.
        /// </summary>
        private DRASATOR.DTMLib.Firmware.FirmwareJob[] UnitDownload(string description, DRASATOR.PumpDriveLib.Devices.Firmware.DTMFirmware firmware, int address)
        {
            if ((firmware.UnitFile == null) || (firmware.UnitFile.Length == 0))
            {
                return (new DRASATOR.DTMLib.Firmware.FirmwareJob[] { });
            }

            var mtjobs = BinaryDownload(description, address, null, firmware.UnitFile, Filetype.UnitFile, DelayAfterUnit);
            return (mtjobs);
        }

        /// <summary>
        /// The parameter file goes out as a DeviceBinary transfer and gets the longest stop delay,
        /// DelayAfterBin.
        /// </summary>
        private DRASATOR.DTMLib.Firmware.FirmwareJob[] ParameterDownload(string description, DRASATOR.PumpDriveLib.Devices.Firmware.DTMFirmware firmware, int address, SerialNumber addressIsSerialNumber)
        {
            if ((firmware.ParameterFile == null) || (firmware.ParameterFile.Length == 0))
            {
                return (new DRASATOR.DTMLib.Firmware.FirmwareJob[] { });
            }

            var mtjobs = BinaryDownload(description, address, addressIsSerialNumber, firmware.ParameterFile, Filetype.DeviceBinary, DelayAfterBin);
            return (mtjobs);
        }

        /// <summary>
        /// Sends a whole file as one block: it opens the file, announces its remaining length,
        /// passes all bytes to CreateFileDownloadJobs, closes the file and then appends the stop
        /// job. An unopenable file, a start step that yields no jobs, or any exception gives an
        /// empty array, so a partial list is never returned.
        /// </summary>
        private DRASATOR.DTMLib.Firmware.FirmwareJob[] BinaryDownload(string description, int address, SerialNumber addressIsSerialNumber, string filename, Filetype filetype, int delayAfter)
        {
            try
            {
                var joblist = new ArrayList();

                var sr = OpenFile(filename);
                if (sr != null)
                {
                    var binFile = new BinaryFile(sr);

                    // The announced size is the unread byte count right after opening, which
                    // equals the amount read in the next step.
                    var jobs = StartDownload(description, address, addressIsSerialNumber, (byte)filetype, (int)binFile.Remaining, filename);
                    if (jobs.Length > 0)
                    {
                        joblist.AddRange(jobs);

                        if (binFile.Remaining > 0)
                        {
                            // The whole remainder is read into a single frame, and
                            // CreateFileDownloadJobs is what divides it into data jobs.
                            var frame = binFile.Read((int)binFile.Remaining);

                            // Address 0 is passed here, where the firmware regions pass their
                            // start address instead.
                            var jobsdn = CreateFileDownloadJobs(filename, description, address, addressIsSerialNumber, frame, 0, true, false);
                            if (jobsdn.Length > 0)
                            {
                                joblist.AddRange(jobsdn);
                            }
                        }

                        binFile.Close();

                        var jobe = StopDownload(filename, description, address, addressIsSerialNumber, (byte)filetype, delayAfter);
                        if (jobe.Length > 0)
                        {
                            joblist.AddRange(jobe);
                        }

                        return ((DRASATOR.DTMLib.Firmware.FirmwareJob[])joblist.ToArray(typeof(DRASATOR.DTMLib.Firmware.FirmwareJob)));
                    }
                }
            }
            catch
            {
            }

            return (new DRASATOR.DTMLib.Firmware.FirmwareJob[] { });
        }

        /// <summary>
        /// Builds both regions from the same record file, so the Mode values that each FWFile
        /// leaves on the records combine. A memory record ends up usable if either region took it,
        /// and unusable if it fell outside both or ran past a region's end.
        /// </summary>
        private DRASATOR.DTMLib.Firmware.FirmwareJob[] Load(SRecordFile file, string description, DRASATOR.PumpDriveLib.Devices.Firmware.DTMFirmware firmware, int address, SerialNumber addressIsSerialNumber)
        {
            var joblist = new ArrayList();
            try
            {
                // The region bounds and addressing mode come from the firmware information. Each
                // FWFile scans every record of the file.
                var fw1 = new FWFile(file, firmware.FW1.From, firmware.FW1.To, firmware.FW1.IsByteAddress);
                var fw2 = new FWFile(file, firmware.FW2.From, firmware.FW2.To, firmware.FW2.IsByteAddress);
                if ((fw1 == null) || (fw2 == null))
                {
                    OnInfo("no firmware files built", true);
                    return (new DRASATOR.DTMLib.Firmware.FirmwareJob[] { });
                }

                int ngood = 0;
                int nbad = 0;
                int nrecords = 0;
                // Only memory records are counted. Header and other record types are left out of
                // these statistics.
                foreach (SRecord sr in file)
                {
                    if (sr.Info == SRecord.RecordInfo.Memory)
                    {
                        nrecords++;
                        if (sr.Mode != SRecord.LoaderMode.Assigned)
                        {
                            if (Verbose)
                            {
                                // Each unusable record is reported with its hex address, byte
                                // length and record type, but only in verbose mode.
                                OnInfo("bad record: address=" + sr.Address.ToString("X") + " size=" + sr.Data.Length.ToString() + " type=" + sr.RecordType, true);
                            }
                            nbad++;
                        }
                        else
                        {
                            ngood++;
                        }
                    }
                }
                if (Verbose)
                {
                    // The record and region statistics are diagnostic only and do not change which
                    // jobs are built.
                    OnInfo(file.Count.ToString() + " SRecords, " + nrecords.ToString() + " valid, " + nbad.ToString() + " bad, " + ngood.ToString() + " usable", false);
                    ShowFwFileInfo("FW1", fw1);
                    ShowFwFileInfo("FW2", fw2);
                }

                // FW1 is queued before FW2. Only the FW2 stop job asks for the mapping table to be
                // rebuilt.
                var jobs = Download(description, address, addressIsSerialNumber, fw1, Filetype.DeviceFW1, file.Name, true, DelayAfterFW1);
                if (jobs != null)
                {
                    joblist.AddRange(jobs);
                }

                jobs = Download(description, address, addressIsSerialNumber, fw2, Filetype.DeviceFW2, file.Name, true, DelayAfterFW2);
                if (jobs != null)
                {
                    joblist.AddRange(jobs);
                }
            }
            catch (Exception ex)
            {
                // Jobs added before an exception are kept, so FW1 jobs can be returned without FW2
                // jobs.
                OnInfo("Failed: " + ex.Message, true);
            }

            if (joblist.Count == 0)
            {
                return (new DRASATOR.DTMLib.Firmware.FirmwareJob[] { });
            }
            else
            {
                return ((DRASATOR.DTMLib.Firmware.FirmwareJob[])joblist.ToArray(typeof(DRASATOR.DTMLib.Firmware.FirmwareJob)));
            }
        }

        /// <summary>
        /// Logs a region's byte size, hex address range, overlap count and gap count.
        /// </summary>
        private void ShowFwFileInfo(string file, FWFile fw)
        {
            if (Verbose)
            {
                var s = file + ": size=" + fw.Data.Length + " address=" + fw.FromAddress.ToString("X") + "-" + fw.ToAddress.ToString("X") + ", multiple assigned=" + fw.AssignedMultiple + ", unassigned=" + fw.UnAssigned;
                OnInfo(s, false);
            }
        }

        /// <summary>
        /// Wraps one region in start, data and stop jobs. The announced size is the region's byte
        /// length, e.g. 512 for a 256-word region. The data jobs receive the region's start address
        /// in the region's own addressing mode.
        /// </summary>
        private DRASATOR.DTMLib.Firmware.FirmwareJob[] Download(string description, int address, SerialNumber addressIsSerialNumber, FWFile fw, Filetype filetype, string fnm, bool lastone, int delayAfter)
        {
            var joblist = new ArrayList();

            DRASATOR.DTMLib.Firmware.FirmwareJob[] jobs = StartDownload(description, address, addressIsSerialNumber, (byte)filetype, fw.Data.Length, fnm);
            if (jobs != null)
            {
                joblist.AddRange(jobs);
            }

            jobs = CreateFileDownloadJobs(fnm, description, address, addressIsSerialNumber, fw.Data, fw.FromAddress, lastone, true);
            if (jobs != null)
            {
                joblist.AddRange(jobs);
            }

            // The stop job carries the region's delay, e.g. 2 seconds after FW1 and 30 after FW2.
            jobs = StopDownload(fnm, description, address, addressIsSerialNumber, (byte)filetype, delayAfter);
            if (jobs != null)
            {
                joblist.AddRange(jobs);
            }

            if (joblist.Count == 0)
            {
                return (new DRASATOR.DTMLib.Firmware.FirmwareJob[] { });
            }
            else
            {
                return ((DRASATOR.DTMLib.Firmware.FirmwareJob[])joblist.ToArray(typeof(DRASATOR.DTMLib.Firmware.FirmwareJob)));
            }
        }

        /// <summary>
        /// Create FirmwareJobs to start safe-mode
        /// </summary>
        /// <returns>created jobs</returns>
        public DRASATOR.DTMLib.Firmware.FirmwareJob[] CreateJobForSafeMode(string description, int address, SerialNumber addressIsSerialNumber, RegisterOnOff onoff)
        {
            // The frame holds the SafeMode register and the on or off value.
            var job = CreateCoilCommandJob(description, address, addressIsSerialNumber, Registers.SafeMode, onoff);
            // Only when safe mode is switched off at an address other than 247 does the job wait
            // DelayAfterSafeMode seconds and request a mapping table rebuild. Otherwise it has no
            // wait.
            if ((address != 247) && (onoff == RegisterOnOff.Off))
            {
                job.WaitAfter = new TimeSpan(0, 0, DelayAfterSafeMode);
                job.RebuildMappingTable = true;
            }
            return (new DRASATOR.DTMLib.Firmware.FirmwareJob[] { job });
        }

        public DRASATOR.DTMLib.Firmware.FirmwareJob[] CreateJobForServerGuardTime(string description, int address, SerialNumber addressIsSerialNumber, double value)
        {
            int exponent = -3; // the guard time register holds milliseconds
            // The value is scaled by 10^3, e.g. 1.5 becomes 1500, and the cast drops any remaining
            // fraction.
            uint intvalue = (uint)(value * Math.Pow(10, Math.Abs(exponent)));

            var job = CreateWriteRegisterJob("", description, address, addressIsSerialNumber, Registers.ServerGuardTime, intvalue);
            return (new DRASATOR.DTMLib.Firmware.FirmwareJob[] { job });
        }

        /// <summary>
        /// Returns three jobs in this order: two-register reads of the network manager and guard
        /// time registers, then the reboot coil command.
        /// </summary>
        public DRASATOR.DTMLib.Firmware.FirmwareJob[] CreateJobsForSystemReboot(int address, SerialNumber addressIsSerialNumber)
        {
            var jobReadServerSettings = CreateReadRegisterJob("", "", address, addressIsSerialNumber, Registers.NetworkManager, 2);
            var jobReadGuardTimeSettings = CreateReadRegisterJob("", "", address, addressIsSerialNumber, Registers.ServerGuardTime, 2);
            var job = CreateCoilCommandJob("system reboot", address, addressIsSerialNumber, Registers.SystemReboot, RegisterOnOff.On);
            // Only the reboot job waits DelayAfterSystemReboot seconds, asks for a mapping table
            // rebuild and has its errors ignored.
            job.RebuildMappingTable = true;
            job.WaitAfter = new TimeSpan(0, 0, DelayAfterSystemReboot);
            job.IgnoreErrors = true;

            return (new DRASATOR.DTMLib.Firmware.FirmwareJob[] { jobReadServerSettings, jobReadGuardTimeSettings, job });
        }

        public FirmwareJob CreateCoilCommandJob(string description, int address, SerialNumber addressIsSerialNumber, Registers register, RegisterOnOff onoff)
        {
            // Four-byte frame: the 16-bit register address followed by the 16-bit on or off value,
            // both written through IOFrame.Add.
            var frame = new byte[4];
            var p = 0;
            IOFrame.Add(frame, ref p, (ushort)register);
            IOFrame.Add(frame, ref p, (ushort)onoff);
            return (new FirmwareJob("", description, address, addressIsSerialNumber, FunctionCodes.WriteSingleCoil, frame));
        }

        private FirmwareJob CreateReadRegisterJob(string filename, string description, int address, SerialNumber addressIsSerialNumber, Registers register, int length)
        {
            // IOFrame builds the read request from the start register and the register count.
            var frame = IOFrame.GetByteArrayForRegister((ushort)register, length);
            return (new FirmwareJob(filename, description, address, addressIsSerialNumber, FunctionCodes.ReadHoldingRegisters, frame));
        }

        private FirmwareJob CreateWriteRegisterJob(string filename, string description, int address, SerialNumber addressIsSerialNumber, Registers register, uint value)
        {
            // Nine bytes: register address, register count 2, byte count 4, then the 32-bit value,
            // so one uint fills two 16-bit registers.
            var frame = new byte[9];
            var p = 0;
            IOFrame.Add(frame, ref p, (ushort)register);
            IOFrame.Add(frame, ref p, 2);
            frame[p++] = 4;
            IOFrame.AddValue(frame, ref p, value);
            return (new FirmwareJob(filename, description, address, addressIsSerialNumber, FunctionCodes.WriteMultipleRegisters, frame));
        }

        /// <summary>
        /// Waits in seconds, applied as WaitAfter on the matching stop or command job. They are
        /// static and shared by every factory instance.
        /// </summary>
        private static int DelayAfterFW1 = 2;
        private static int DelayAfterFW2 = 30;
        private static int DelayAfterHelp = 10;
        private static int DelayAfterBin = 60;
        private static int DelayAfterUnit = 20;
        private static int DelayAfterSafeMode = 10;
        private static int DelayAfterSystemReboot = 5;
    }
}
