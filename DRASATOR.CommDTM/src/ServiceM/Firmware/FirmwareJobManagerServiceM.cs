using DTMLibFirmware = DRASATOR.DTMLib.Firmware;

namespace DRASATOR.CommDTM.ServiceM.Firmware
{
    /// <summary>
    /// Deals with the firmware update procedure for the ServiceM protocol.
    /// <para>Sends the jobs, e.g. start job, data job, end job, and handles the responses in right order.</para>
    /// </summary>
    public class FirmwareJobManagerServiceM : DRASATOR.CommDTM.Firmware.JobManager, IFirmwareJobManagerServiceM
    {
        #region Constructors

        public FirmwareJobManagerServiceM(IChannelCommDtm channel, Ixmetia.DTMKit.Engine.IKernel kernel)
            : base(channel, kernel)
        {

        }

        #endregion

        #region IFirmwareJobManagerServiceM Members

        /// <summary>
        /// Update firmware on device.
        /// </summary>
        /// <param name="firmwareJobs">Firmware jobs which should be send.</param>
        /// <returns>True if update was successful, otherwise false.</returns>
        public bool UpdateFileOnDevice(Jobs.FirmwareJobServiceM[] firmwareJobs)
        {
            // The array is covariant, so it can be passed as the base job type without copying.
            DTMLibFirmware.FirmwareJob[] jobs = firmwareJobs;
            return base.SendFirmwareJobs(jobs);
        }

        #endregion

        #region Overwrite Methods

        /// <summary>
        /// Checks whether the returned job was successful or not.
        /// </summary>
        /// <param name="jobReturned">Job which was finished.</param>
        /// <param name="stopAll">If set to true, firmware update will stop.</param>
        /// <returns>True if job was successful, otherwise false.</returns>
        protected override bool OnJobDone(DTMLibFirmware.FirmwareJob jobReturned, ref bool stopAll)
        {
            // stopAll is never set here, so a failed job does not stop the remaining jobs in this
            // override.
            return jobReturned.Success;
        }

        #endregion
    }
}
