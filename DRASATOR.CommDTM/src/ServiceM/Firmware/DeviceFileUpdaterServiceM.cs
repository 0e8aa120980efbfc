namespace DRASATOR.CommDTM.ServiceM.Firmware
{
    using DRASATOR.CommDTM.ServiceM.Firmware.JobFactory;
    using DRASATOR.CommDTM.ServiceM.Firmware.Jobs;
    using DRASATOR.DTMLib.Communication;
    using DRASATOR.DTMLib.Firmware;
    using DRASATOR.DTMLib.Firmware.ServiceM;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Implementation of IDeviceFileUpdater
    /// </summary>
    public class DeviceFileUpdaterServiceM : IDeviceFileUpdater
    {
        /// <summary>
        /// Reference to firmware JobManager
        /// </summary>
        private readonly IFirmwareJobManagerServiceM mFirmwareJobManagerServiceM;
        /// <summary>
        /// Reference to FirmwareJobFactoryMapper
        /// </summary>
        private readonly IFirmwareJobFactoryMapperServiceM mFirmwareJobFactoryMapperServiceM;
        /// <summary>
        /// Callback
        /// </summary>
        private Action<bool, DTMLib.Firmware.ServiceM.DeviceFileInfo> mUpdateCallback;
        /// <summary>
        /// Reference to kernel
        /// </summary>
        private readonly Ixmetia.DTMKit.Engine.IKernel mKernel;
        /// <summary>
        /// Current deviceFileInfo
        /// </summary>
        private DRASATOR.DTMLib.Firmware.ServiceM.DeviceFileInfo mDeviceFileInfo;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="kernel">kernel</param>
        /// <param name="firmwareJobManagerServiceM">firmware job manager</param>
        /// <param name="firmwareJobFactoryMapperServiceM">firmware job factory mapper</param>
        public DeviceFileUpdaterServiceM(Ixmetia.DTMKit.Engine.IKernel kernel, IFirmwareJobManagerServiceM firmwareJobManagerServiceM, IFirmwareJobFactoryMapperServiceM firmwareJobFactoryMapperServiceM)
        {
            // All dependencies are required; a missing one fails at construction rather than
            // during an update.
            if (kernel == null)
            {
                throw new ArgumentNullException("kernel");
            }
            if (firmwareJobManagerServiceM == null)
            {
                throw new ArgumentNullException("firmwareJobManagerServiceM");
            }
            if (firmwareJobFactoryMapperServiceM == null)
            {
                throw new ArgumentNullException("firmwareJobFactoryMapperServiceM");
            }
            mKernel = kernel;
            mFirmwareJobManagerServiceM = firmwareJobManagerServiceM;
            mFirmwareJobFactoryMapperServiceM = firmwareJobFactoryMapperServiceM;
        }

        /// <summary>
        /// Method to update the file on device.
        /// It's assumed that the given file is the active one. Don't call this method with a file which is not active.
        /// </summary>
        /// <param name="deviceFileInfo">file which should be updated</param>
        /// <param name="dtmFirmwareStandard">dtmFirmwareStandard</param>
        /// <param name="firmwareTimings">firmwareTimings</param>
        /// <param name="protocolTimings">protocolTimings</param>
        /// <param name="updateCallback">called when the update is finished</param>
        /// <returns>'true' if updating of file started, otherwise 'false'</returns>
        public bool UpdateDeviceFile(DTMLib.Firmware.ServiceM.DeviceFileInfo deviceFileInfo, DTMLib.Firmware.DTMFirmwareStandard dtmFirmwareStandard, FirmwareTimings firmwareTimings, ProtocolTimings protocolTimings, Action<bool, DTMLib.Firmware.ServiceM.DeviceFileInfo> updateCallback)
        {
            // Timings and standard are checked here because every job factory step receives them.
            // The callback is not checked.
            if (deviceFileInfo == null)
            {
                throw new ArgumentNullException("deviceFileInfo");
            }
            if (dtmFirmwareStandard == null)
            {
                throw new ArgumentNullException("dtmFirmwareStandard");
            }
            if (firmwareTimings == null)
            {
                throw new ArgumentNullException("firmwareTimings");
            }
            if (protocolTimings == null)
            {
                throw new ArgumentNullException("protocolTimings");
            }

            // Kept in fields so the finished handler can report which file the result belongs to.
            mDeviceFileInfo = deviceFileInfo;
            // A null callback is allowed; the finished handler then only unsubscribes.
            mUpdateCallback = updateCallback;
            try
            {
                FirmwareJobServiceM[] firmwareJobs = CreateFirmwareJobs(deviceFileInfo, dtmFirmwareStandard, firmwareTimings, protocolTimings);

                // The update is expected to need at least a start, a data and a stop job. Fewer
                // only logs an error; the jobs, even an empty array, are still passed on and the
                // result of UpdateFileOnDevice is returned.
                if (firmwareJobs.Length < 3)
                {
                    mKernel.Logging.LogError(string.Format("Unexpected error during creating firmware jobs. Jobs created: '{0}'", firmwareJobs.Length));
                }

                // Subscribed before the jobs are handed over, so a download that finishes during
                // UpdateFileOnDevice still reaches this handler. Each call subscribes again; a
                // second call before the first finishes adds a second handler and replaces the
                // stored file and callback, so both handlers report the newer file.
                mFirmwareJobManagerServiceM.FirmwareDownloadFinishedEvent += OnFirmwareDownloadFinishedEvent;
                return mFirmwareJobManagerServiceM.UpdateFileOnDevice(firmwareJobs);
            }
            catch (Exception ex)
            {
                // Every exception from job creation, logging, subscribing or UpdateFileOnDevice is
                // rethrown as a plain Exception carrying only the file name and the inner message;
                // the original exception and its stack trace are not kept.
                throw new Exception(string.Format("Firmwareupdate of file '{0}' couldn't be done, creation of all required jobs failed! ERROR: {1}", deviceFileInfo.FilenamePath.Name, ex.Message));
            }
       }

        /// <summary>
        /// Called when a download process is finished
        /// </summary>
        /// <param name="fwJob">finished job</param>
        /// <param name="successful">true if the job was successful, false otherwise</param>
        private void OnFirmwareDownloadFinishedEvent(DTMLib.Firmware.FirmwareJob fwJob, bool successful)
        {
            // Unsubscribes on the first finished event, so the handler fires once per subscription
            // and this instance is not kept alive by the job manager afterwards.
            mFirmwareJobManagerServiceM.FirmwareDownloadFinishedEvent -= OnFirmwareDownloadFinishedEvent;
            // Unsubscribing comes first, so it happens even when no callback was given.
            if (mUpdateCallback != null)
            {
                mUpdateCallback(successful, mDeviceFileInfo);
            }
        }

        /// <summary>
        /// Creates all firmware jobs, which are needed for updating a firmware to a device.
        /// E.g. in case of RS485 / Ixmetia Binary, job execution could be "Send Start Download Command", "Send Data", "Send Stop Download Command", etc.
        /// </summary>
        /// <param name="deviceFileInfo">file which should be updated on device</param>
        /// <param name="dtmFirmwareStandard">dtmFirmwareStandard</param>
        /// <param name="firmwareTimings">firmwareTimings</param>
        /// <param name="protocolTimings">protocolTimings</param>
        /// <returns>array of created firmware jobs</returns>
        private FirmwareJobServiceM[] CreateFirmwareJobs(DTMLib.Firmware.ServiceM.DeviceFileInfo deviceFileInfo, DTMLib.Firmware.DTMFirmwareStandard dtmFirmwareStandard, FirmwareTimings firmwareTimings, ProtocolTimings protocolTimings)
        {
            List<FirmwareJobServiceM> firmwareJobList = new List<FirmwareJobServiceM>();
            // The factory is chosen by the file's update protocol. A null factory yields an empty
            // array, which the caller logs as too few jobs.
            IFirmwareJobFactoryServiceM firmwareJobFactory = mFirmwareJobFactoryMapperServiceM.CreateFirmwareJobFactory(deviceFileInfo.FirmwareUpdateProtocol);
            if (firmwareJobFactory != null)
            {
                // Start, data and stop jobs are appended in this order, which is the order they
                // are handed to the job manager. A null result from any step is skipped and the
                // others still run.
                FirmwareJobServiceM[] fwJobs = firmwareJobFactory.CreateStartFirmwareJobs(deviceFileInfo, firmwareTimings, protocolTimings, dtmFirmwareStandard);
                if (fwJobs != null)
                {
                    firmwareJobList.AddRange(fwJobs);
                }

                fwJobs = firmwareJobFactory.CreateDataFirmwareJobs(deviceFileInfo, firmwareTimings, protocolTimings, dtmFirmwareStandard);
                if (fwJobs != null)
                {
                    firmwareJobList.AddRange(fwJobs);
                }

                fwJobs = firmwareJobFactory.CreateStopFirmwareJobs(deviceFileInfo, firmwareTimings, protocolTimings, dtmFirmwareStandard);
                if (fwJobs != null)
                {
                    firmwareJobList.AddRange(fwJobs);
                }
            }

            return firmwareJobList.ToArray();
        }
    }
}
