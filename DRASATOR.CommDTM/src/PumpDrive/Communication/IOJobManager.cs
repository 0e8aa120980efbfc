using System;
using DRASATOR.CommDTM.Communication.Modbus.Calio;
using DRASATOR.CommDTM.Communication.Modbus.DrasatorModbus.HighLevel;
using DRASATOR.CommDTM.Communication.Modbus.DrasatorServiceM;
using DRASATOR.CommDTM.PumpControl.Communication.DrasatorService.HighLevel;
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.Drivers;
using DRASATOR.LevelControlLib.Engine;
using Ixmetia.DTMKit.Engine.Channel;
using Ixmetia.DTMKit.Trace;
using Ixmetia.DTMKit.Engine;
using System.Threading;
using DRASATOR.CommDTM.PumpDrive.Communication.Reel;
using DRASATOR.DTMLib.DeviceTypes;
using DRASATOR.DTMLib.Firmware;
using DRASATOR.DTMLib.Firmware.PumpDrive;
using DRASATOR.IDTMLib.BinaryLoading;
using DRASATOR.IDTMLib.DeviceInformation;

namespace DRASATOR.CommDTM.PumpDrive.Communication
{
    /// <summary>
    /// Handles the dtm jobs.
    /// </summary>
    public class IOJobManager : HighLevelIOJobManager
    {
        /// <summary>
        /// Only created for the Reel transport; it stays null for all other links.
        /// </summary>
        private Timer mDetectTimer;
        int mUpdatePeriod = 500;
        /// <summary>
        /// One job instance is reused; OnWorkerThread recognises it by reference, so it must not be
        /// replaced while queued.
        /// </summary>
        private HmiDetectJob mHmiDetectJob = new Reel.HmiDetectJob(null, Guid.NewGuid().ToString(), null);
        private DateTime mTimeStamp = DateTime.Now;
        private bool mHmiDetectJobStartPossible = true;

        /// <summary>
        /// Initializes a new instance of the <see cref="IOJobManager"/> class.
        /// </summary>
        /// <param name="kernel">The kernel for the dtm.</param>
        public IOJobManager(KernelCommDtm kernel)
            : base(kernel)
        {
            // Wait time of the worker between jobs, in milliseconds.
            SleepTimeout = 200;
        }



        /// <summary>
        /// Initializes the transporthandlers.
        /// </summary>
        protected override void CreateTransportHandlers()
        {
            KernelCommDtm kernelComDtm = (KernelCommDtm) mKernel;

            // Handlers are tried in the order they are added when a link is picked.
            IOTransportHandlers.Add(new CalioIOTransportHandler(this, mIOLogger, kernelComDtm, DeviceDriverType.RS232,null, "Calio Modbus")); //CommandChannel

            IOTransportHandlers.Add(new DrasatorServiceMTransporthandler(this, mIOLogger, kernelComDtm, DeviceDriverType.RS232, null, "DRASATOR Service/M"));

            IOTransportHandlers.Add(new ReelIOTransportHandler(this, mIOLogger, kernelComDtm, DeviceDriverType.RS232, null, "PD Reel RS232"));

            IOTransportHandlers.Add(new DrasatorModbusHighLevelIOTransporthandler(this, mIOLogger, kernelComDtm, DeviceDriverType.NAMEDPIPE, "\\\\.\\pipe\\ksbpipe", "PD HL-Modbus Pipe"));

            IOTransportHandlers.Add(new DrasatorModbusHighLevelIOTransporthandler(this, mIOLogger, kernelComDtm, DeviceDriverType.RS232, null, "PD HL-Modbus RS232"));

            IOTransportHandlers.Add(new DrasatorServiceHighLevelIOTransporthandler(this, mIOLogger, kernelComDtm, DeviceDriverType.NAMEDPIPE, "\\\\.\\pipe\\ksbpipe", "PC HL-Service Pipe"));

            IOTransportHandlers.Add(new DrasatorServiceHighLevelIOTransporthandler(this, mIOLogger, kernelComDtm, DeviceDriverType.RS232, null, "PC HL-Service RS232"));
        }

        /// <summary>
        /// Gets or sets a value indicating whether the HmiDetectJob start is possible.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [HMI detect job start possible]; otherwise, <c>false</c>.
        /// </value>
        public bool HmiDetectJobStartPossible
        {
            get { return mHmiDetectJobStartPossible; }
            set { mHmiDetectJobStartPossible = value; }
        }

        /// <summary>
        /// Opens the dtm.
        /// </summary>
        /// <param name="buildDeviceTable">if set to <c>true</c> build the device table.</param>
        /// <param name="pingTransportHandlers">if set to <c>true</c> pings the transporthandlers.</param>
        /// <returns>
        ///   <c>true</c> if it was successfull; otherwise <c>false</c>.
        /// </returns>
        public override bool OnOpen(bool buildDeviceTable, bool pingTransportHandlers)
        {
            if (pingTransportHandlers)
            {
                if (!SelectTransporthandler())
                    return false;
            }

            var resultSuccessfull = true;

            if (!mIOTransportHandler.OpenDriver())
            {
                resultSuccessfull = false;
            }
            else
            {
                // PDI2RE-252: For Reel, we started a timer to periodically check if a HMI firmware load job has to be created.
                if (mIOTransportHandler is ReelIOTransportHandler)
                {
                    mTimeStamp = DateTime.Now;
                    // Created stopped; it is only started once the device table shows that panel
                    // detection is needed.
                    mDetectTimer = new Timer(new TimerCallback(OnTimer), null, Timeout.Infinite, Timeout.Infinite);
                }

                if (buildDeviceTable)
                {
                    resultSuccessfull = BuildDeviceTable();
                }
                // PDI2RE-252: For Reel, we started a timer to periodically check if a HMI firmware load job has to be created.
                if (resultSuccessfull)
                {
                    if (mIOTransportHandler is ReelIOTransportHandler)
                    {
                        if (mIOTransportHandler.DeviceTable != null)
                        {
                            // Polling for a panel is only needed when no panel is present and at
                            // least one drive is not in boot load mode.
                            if (!mIOTransportHandler.DeviceTable.HmiExists && !((DeviceTable)mIOTransportHandler.DeviceTable).CheckAllDrivesInBootloadMode())
                            {
                                mDetectTimer.Change(mUpdatePeriod, mUpdatePeriod);
                                if (HmiDetectJobStartPossible)
                                    Add(mHmiDetectJob);
                            }
                            else
                            {
                                // -1 stops the timer without disposing it.
                                mDetectTimer.Change(-1, -1);
                            }
                        }
                    }
                }
            }

            return resultSuccessfull;
        }

        /// <summary>
        /// Executes the dtm jobs.
        /// </summary>
        /// <param name="job">The job.</param>
        /// <returns></returns>
        protected override string OnWorkerThread(DeviceJob job)
        {
            // Every job resets the time stamp, so the timer waits a full period after the last job
            // before queueing detection again.
            mTimeStamp = DateTime.Now;
            if (job == mHmiDetectJob)
            {
                var reelTransporthandler = mIOTransportHandler as ReelIOTransportHandler;
                // Detection is skipped when the Reel driver is closed, but the job still ends
                // without an error.
                if (reelTransporthandler != null && reelTransporthandler.Driver != null && reelTransporthandler.Driver.IsOpen)
                    reelTransporthandler.ExecuteHmiDetectJob();
                return string.Empty;
            }
            return base.OnWorkerThread(job);
        }

        /// <summary>
        /// Closes the dtm.
        /// </summary>
        /// <returns>Always <c>true</c>.</returns>
        protected override bool OnClose()
        {
            base.OnClose();

            // The timer is disposed after base closing and set to null so a later open creates a
            // new one.
            if (mDetectTimer != null)
            {
                mDetectTimer.Dispose();
                mDetectTimer = null;
            }
            return true;
        }

        private void OnTimer(object stateInfo)
        {
            using (mProtector.Protect)
            {
                DateTime currentTime =  DateTime.Now;

                // Timer ticks that come within one period of the last job are ignored.
                if (currentTime.Subtract(mTimeStamp).TotalMilliseconds < mUpdatePeriod)
                {
                    return;
                }

                // Detection is only queued when the job queue is empty, so it never runs ahead of
                // real work.
                if (mRequestJobs.Count == 0)
                {
                    mTimeStamp = currentTime;

                    if (mHmiDetectJobStartPossible)
                        Add(mHmiDetectJob);
                }
            }
        }
    }
}
