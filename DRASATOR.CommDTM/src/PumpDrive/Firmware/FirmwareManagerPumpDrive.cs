/*
 * Runs pump drive maintenance steps such as boot mode, safe mode, the server guard time and a
 * system reboot. Each step takes its jobs from FirmwareJobFactoryPumpDrive and sends them through
 * the inherited JobManager. Boot mode and safe mode run synchronously. Each subscribes a handler
 * to FirmwareDownloadFinishedEvent, starts its job and blocks on the inherited mAREvent. The
 * handler unsubscribes itself, stores the result in a shared flag field and signals the event.
 * Boot mode runs only from OnPrepareUpdate, and only for firmware updates.
 */
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.Firmware;

using DRASATOR.CommDTM.ServiceM.Firmware;
using DRASATOR.CommDTM.PumpDrive.Firmware;
using DRASATOR.IDTMLib.DeviceInformation;
using DRASATOR.PumpDriveLib.Devices.Fieldbus;
using Ixmetia.DTMKit.Engine;
using DRASATOR.DTMLib.Parameter;
using Ixmetia.IDTMKitRemote.Exceptions.FirmwareUpdate;
using Ixmetia.IDTMKit;

namespace DRASATOR.CommDTM.PumpDrive.Firmware
{
    /// <summary>
    /// FirmwareManager for PumpDrive
    /// </summary>
    public class FirmwareManagerPumpDrive : DRASATOR.CommDTM.Firmware.FirmwareManager
    {
        /// <summary>
        /// These flags are set by the finish handlers and read after mAREvent is signalled.
        /// </summary>
        private bool mBootModeSucceeded;
        private bool mSafeModeSucceeded;

        /// <summary>
        /// The constructor hands the base a FirmwareJobFactoryPumpDrive, and this property casts it
        /// back to reach the pump drive builders.
        /// </summary>
        private FirmwareJobFactoryPumpDrive FirmwareJobFactoryPumpDrive => (FirmwareJobFactoryPumpDrive)FirmwareJobFactory;

        public FirmwareManagerPumpDrive(IChannelCommDtm channel, IKernel kernel)
            : base(channel, kernel, new JobManager(channel, kernel), new FirmwareJobFactoryPumpDrive(kernel.Localization))
        {
        }

        public bool StartBootMode(int busId, SerialNumber serialNumber, string description)
        {
            var job = FirmwareJobFactoryPumpDrive.CreateJobForBootMode(description, busId, serialNumber);
            // The single job goes through SendFirmwareJob, while the other starters pass arrays to
            // JobManager.SendFirmwareJobs.
            return (SendFirmwareJob(job));
        }

        /// <summary>
        /// Start firmware job safemode
        /// </summary>
        public bool StartSafeMode(int busId, SerialNumber serialNumber, string description, RegisterOnOff onOff)
        {
            var jobs = FirmwareJobFactoryPumpDrive.CreateJobForSafeMode(description, busId, serialNumber, onOff);
            return (JobManager.SendFirmwareJobs(jobs));
        }

        public bool DownloadServerGuardTime(int busId, SerialNumber serialNumber, string description, double serverGuardTime)
        {
            // The factory scales the seconds value by 1000 and truncates it, so 2.5 is written as
            // 2500.
            var jobs = FirmwareJobFactoryPumpDrive.CreateJobForServerGuardTime(description, busId, serialNumber, serverGuardTime);
            return (JobManager.SendFirmwareJobs(jobs));
        }

        public bool StartSystemReboot(int busId, SerialNumber serialNumber)
        {
            // The array holds two register reads followed by the reboot coil job, and they are
            // sent in that order.
            var jobs = FirmwareJobFactoryPumpDrive.CreateJobsForSystemReboot(busId, serialNumber);
            return (JobManager.SendFirmwareJobs(jobs));
        }

        /// <summary>
        /// Only firmware updates switch to boot mode; failing to do so aborts the update by
        /// throwing.
        /// </summary>
        protected override bool OnPrepareUpdate(int busId, SerialNumber serialNumber, bool isFirmwareUpdate)
        {
            // The base result is discarded. This override either returns true or throws.
            base.OnPrepareUpdate(busId, serialNumber, isFirmwareUpdate);
            if (isFirmwareUpdate)
            {
                if (!ExecuteBootmode(busId, serialNumber))
                {
                    throw new SetReelDeviceToBootModeException($"Setting the device with the busid '{busId}' to bootmode failed.");
                }
            }
            return (true);
        }

        private bool ExecuteSaveModeForAllDrives(RegisterOnOff onOff)
        {
            bool successful = true;

            if (DeviceTable.NumberOfDrives > 0)
            {
                foreach (DeviceTableEntryDrive entry in DeviceTable.DriveEntries)
                {
                    // All drives are attempted even after a failure; the result is true only if
                    // every one succeeded.
                    successful &= ExecuteSafeMode(entry, entry.BusId, entry.SerialNumber, onOff);
                }
            }
            return (successful);
        }

        /// <summary>
        /// The base result is discarded here too, so every call returns true.
        /// </summary>
        protected override bool OnAfterUpdate(IDevice2 device, int busId, SerialNumber serialNumber, bool isFirmwareUpdate)
        {
            base.OnAfterUpdate(device, busId, serialNumber, isFirmwareUpdate);

            return (true);
        }

        /// <summary>
        /// Blocks until the finish event fires. The handler removes itself, and the finally block
        /// removes it when no job could be started.
        /// </summary>
        private bool ExecuteBootmode(int busId, SerialNumber serialNumber)
        {
            // The flag is reset before subscribing, so a result left over from an earlier call
            // cannot be returned.
            mBootModeSucceeded = false;

            JobManager.FirmwareDownloadFinishedEvent += new DRASATOR.CommDTM.Firmware.JobManager.FirmwareDownloadFinishedDelegate(FirmwareDownloadFinishedEventhandlerBootmode);
            try
            {
                // The return value of StartBootMode is not checked. The outcome comes only from
                // the finish handler.
                StartBootMode(busId, serialNumber, "");

                // Waits without a timeout until a finish handler sets the event.
                mAREvent.WaitOne();
            }
            finally
            {
                // Removing a delegate that the handler has already removed leaves the event
                // unchanged.
                JobManager.FirmwareDownloadFinishedEvent -= new DRASATOR.CommDTM.Firmware.JobManager.FirmwareDownloadFinishedDelegate(FirmwareDownloadFinishedEventhandlerBootmode);
            }

            return (mBootModeSucceeded);
        }

        private void FirmwareDownloadFinishedEventhandlerBootmode(DRASATOR.DTMLib.Firmware.FirmwareJob fwjob, bool successful)
        {
            // Unsubscribing first means later job completions neither overwrite the flag nor
            // signal the event again.
            JobManager.FirmwareDownloadFinishedEvent -= new DRASATOR.CommDTM.Firmware.JobManager.FirmwareDownloadFinishedDelegate(FirmwareDownloadFinishedEventhandlerBootmode);
            mBootModeSucceeded = successful;
            // The flag is stored before Set, so the waiting thread reads this job's result.
            mAREvent.Set();
        }

        private bool ExecuteSafeMode(IDevice2 device, int busId, SerialNumber serialNumber, RegisterOnOff onOff)
        {
            // Only non-fieldbus subdevices are switched; any other device counts as success
            // without sending a job.
            if ((device is ISubdevice2 subdevice) && !subdevice.IsFieldbus)
            {
                // The flag field is shared by every drive in ExecuteSaveModeForAllDrives, so it is
                // reset for each one.
                mSafeModeSucceeded = false;
                JobManager.FirmwareDownloadFinishedEvent += new DRASATOR.CommDTM.Firmware.JobManager.FirmwareDownloadFinishedDelegate(FirmwareDownloadFinishedEventhandlerSafeMode);
                try
                {
                    StartSafeMode(busId, serialNumber, "", onOff);
                    // Blocks until FirmwareDownloadFinishedEventhandlerSafeMode signals the shared
                    // event.
                    mAREvent.WaitOne();
                }
                finally
                {
                    JobManager.FirmwareDownloadFinishedEvent -= new DRASATOR.CommDTM.Firmware.JobManager.FirmwareDownloadFinishedDelegate(FirmwareDownloadFinishedEventhandlerSafeMode);
                }
                return (mSafeModeSucceeded);
            }
            else
            {
                return (true);
            }
        }

        private void FirmwareDownloadFinishedEventhandlerSafeMode(DRASATOR.DTMLib.Firmware.FirmwareJob fwjob, bool successful)
        {
            // Unsubscribing here keeps the handler from reacting to the next drive's job, which
            // registers a fresh handler.
            JobManager.FirmwareDownloadFinishedEvent -= new DRASATOR.CommDTM.Firmware.JobManager.FirmwareDownloadFinishedDelegate(FirmwareDownloadFinishedEventhandlerSafeMode);
            mSafeModeSucceeded = successful;
            mAREvent.Set();
        }
    }
}
