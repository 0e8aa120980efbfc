/*
 * Base worksteps for firmware updates run through the channel's FirmwareManager. WorkstepUpdate
 * subscribes to the manager's finished and info events before execution, unsubscribes when
 * execution fails or the update finishes, and turns the finish result into done or interrupted.
 * The finish handler is moved onto the InvokeControl's thread unless that control is null.
 * WorkstepUpdateWithFile adds a firmware file whose up-to-date state, computed by subclasses,
 * decides whether the step stays active, plus logging helpers for that check.
 */
using Ixmetia.Common.Localization;
using Ixmetia.DTMKit.Engine.Channel;
using DRASATOR.DTMLib.Communication;
using DRASATOR.LevelControlLib;
using DRASATOR.DTMLib;
using DRASATOR.DTMLib.Firmware;
using DRASATOR.LevelControlLib.Engine;

namespace DRASATOR.CommDTM.Firmware.Worksteps
{
    public abstract class WorkstepUpdate : FirmwareWorkstep
    {
        protected DRASATOR.CommDTM.Communication.Channel mChannel;
        SerialNumber mSerialNumber;
        int mBusId = -1;
        string mDescription = "";

        /// <summary>
        /// Null means the step runs in the firmware updater, where no thread marshalling takes
        /// place.
        /// </summary>
        System.Windows.Forms.Control InvokeControl { get; set; }

        public SerialNumber SerialNumber { get { return mSerialNumber; } }
        public int BusId { get { return mBusId; } }
        public string Description { get { return mDescription; } set { mDescription = value; } }

        public WorkstepUpdate(Ixmetia.Common.Localization.ILocalizationManager localization, System.Windows.Forms.Control invokeControl, string label, int workstepID, FirmwareWorkflow workflow, DRASATOR.CommDTM.Communication.Channel channel, SerialNumber serialNumber, int busId, string description)
            : base (localization, label, workstepID, workflow)
        {
            InvokeControl = invokeControl;
            mChannel = channel;
            mSerialNumber = serialNumber;
            mBusId = busId;
            mDescription = description;
        }

        protected override void OnBeforeExecute()
        {
            // Must be balanced by the unsubscribes in OnExecuteFailed or in the finish handler, so
            // the handlers are not left attached.
            FirmwareManager.FirmwareUpdateFinished += FirmwareUpdateFinishedEventhandler;
            FirmwareManager.Info += InfoEventhandler;
        }

        private void InfoEventhandler(object sender, InfoEventArgs e)
        {
            mWorkflow.OnInformation(e.Message, e.IsError);
        }

        protected override void OnExecuteFailed()
        {
            FirmwareManager.FirmwareUpdateFinished -= FirmwareUpdateFinishedEventhandler;
            FirmwareManager.Info -= InfoEventhandler;
        }

        private void FirmwareUpdateFinishedEventhandler(FirmwareJob fwJob, bool successful)
        {
            // Re-queues itself on the control's thread and returns; the unsubscribe and result
            // handling then run there.
            if (!IsExecutedInFwUpdater() && InvokeControl.InvokeRequired)
            {
                InvokeControl.BeginInvoke(new JobManager.FirmwareDownloadFinishedDelegate(FirmwareUpdateFinishedEventhandler), new object[] { fwJob, successful });
                return;
            }

            // Detached before the result is reported, whichever branch follows.
            FirmwareManager.FirmwareUpdateFinished -= FirmwareUpdateFinishedEventhandler;
            FirmwareManager.Info -= InfoEventhandler;

            // Started with general error (problem with topology or device with the the specified serial-number not found or not accessible via modbus tcp)
            if (fwJob == null)
            {
                // A null job reports done with the second flag set, the same as a cancel while the
                // device is alive.
                OnWorkstepDoneEvent(successful, true, false);
                return;
            }

            // Ended with success
            if (successful)
                OnWorkstepDoneEvent(successful, false, false);
            else
            {
                // Interrupt when you expect user feedback (sports watch dog, device not connectable, conflicting download from different sources)
                OnWorkstepInterrupted(fwJob);
            }
        }

        private bool IsExecutedInFwUpdater()
        {
            return InvokeControl == null;
        }

        protected override bool OnCancel()
        {
            // A running update is cancelled through the manager; otherwise the step ends itself.
            if (FirmwareManager.IsFirmwareUpdateRunning)
                FirmwareManager.CancelFirmwareUpdate();
            else
            {
                // Trace: with no update running and the device alive, the step reports done with
                // the second flag set; a dead device cancels the whole workflow. The method always
                // returns true.
                if (IsDeviceAlive())
                    OnWorkstepDoneEvent(false, true, false);
                else
                    CancelWorkflow();
            }

            return true;
        }

        private bool IsDeviceAlive()
        {
            // Counts as alive whenever the channel, its IO job manager or its transport handler is
            // missing; only a complete chain asks the device.
            return mChannel == null || mChannel.IOJobManager == null || mChannel.IOJobManager.mIOTransportHandler == null || mChannel.IOJobManager.mIOTransportHandler.CheckDeviceIsAlive();
        }

        /// <summary>
        /// Read on each access from the channel, so mChannel must not be null here.
        /// </summary>
        protected FirmwareManager FirmwareManager => mChannel.FirmwareManager;

        /// <summary>
        /// The default ignores the job and calls the base interruption; subclasses can use the job.
        /// </summary>
        protected virtual void OnWorkstepInterrupted(FirmwareJob fwJob)
        {
            base.OnWorkstepInterrupted();
        }
    }

    public abstract class WorkstepUpdateWithFile : WorkstepUpdate
    {
        protected Ixmetia.DTMKit.Trace.KitLogger mKitErrorLogger = Ixmetia.DTMKit.Trace.KitLogger.GetErrorLogger();
        /// <summary>
        /// Filled from the channel on first access and then kept.
        /// </summary>
        DeviceTable mDeviceTable;
        string mFilename = "";
        int mDeviceId = -1;
        string mFilterExtension = "";

        public WorkstepUpdateWithFile(Ixmetia.Common.Localization.ILocalizationManager localization, System.Windows.Forms.Control invokeControl, string label, int workstepID, FirmwareWorkflow workflow, DRASATOR.CommDTM.Communication.Channel channel, SerialNumber serialNumber, int busId, string description, string filterExtension)
            : base (localization, invokeControl, label, workstepID, workflow, channel, serialNumber, busId, description)
        {
            mFilterExtension = filterExtension;
            // -1 until a subclass or caller sets it.
            DeviceTypeCode = -1;
            IsSelectedFromOpenFileDialog = false;
        }

        public bool IsSelectedFromOpenFileDialog { get; set; }

        public string FirmwareVersion { get; set; }

        public string Filename
        {
            get { return mFilename; }
            set { SetFilename(value, true); }
        }

        protected DeviceTable DeviceTable
        {
            get
            {
                // Stays null until the channel has a device table; once set, it is not refreshed.
                if (mDeviceTable == null && mChannel != null && mChannel.DeviceTable != null)
                    mDeviceTable = (DeviceTable)mChannel.DeviceTable;

                return mDeviceTable;
            }
        }

        public string SetFilename(string fullFilename, bool checkIsUpToDate, bool isSelectedFromOpenFileDialog = false)
        {
            mFilename = fullFilename;

            // Set only for the duration of the check, so OnGetFileUpToDateState can see how the
            // file was chosen; it is then reset to false.
            IsSelectedFromOpenFileDialog = isSelectedFromOpenFileDialog;
            string fileversion;
            UpToDateState = GetFileUpToDateState(out fileversion);
            IsSelectedFromOpenFileDialog = false;

            // Trace: an up-to-date file sets Active to false, and any other state sets it to true;
            // the Filename setter always runs this check.
            if (checkIsUpToDate)
                Active = UpToDateState != UpToDateState.FileIsUpToDate;

            return fileversion;
        }

        public UpToDateState UpToDateState { get; private set; }

        public int DeviceId
        {
            get { return mDeviceId; }
            set { mDeviceId = value; }
        }

        public string FilterExtension
        {
            get { return mFilterExtension; }
            set { mFilterExtension = value; }
        }

        protected abstract UpToDateState OnGetFileUpToDateState(out string fileversion);

        /// <summary>
        /// Null, empty or non-existent paths skip the subclass check and report FileIsUpToDate with
        /// an empty version, so setting such a name through Filename deactivates the step.
        /// </summary>
        public UpToDateState GetFileUpToDateState(out string fileversion)
        {
            if (mFilename != null && mFilename.Length > 0 && System.IO.File.Exists(mFilename))
                return OnGetFileUpToDateState(out fileversion);

            fileversion = "";
            return UpToDateState.FileIsUpToDate;
        }

        public int DeviceTypeCode { get; set; }

        protected abstract string WorkstepDescription { get; }
        /// <summary>
        /// WorkstepDescription is placed directly before the text with no separator, so any spacing
        /// must come from the subclass.
        /// </summary>
        protected void LogFileIsUpToDateFileToCheck(string filename)
        {
            mKitErrorLogger.Info(string.Format("{0}Check {1} info from file: {2} and {1} info from device are up-to-date",
                WorkstepDescription, CompareOperationDescription, filename));
        }

        protected void LogFileIsUpToDateComparisonVersions(string versionFile, string versionDevice)
        {
            mKitErrorLogger.Info(string.Format("{0}Compare {1} version from file: {2} with {1} version from device: {3}",
                WorkstepDescription, CompareOperationDescription, versionFile, versionDevice));
        }

        protected void LogFileIsUpToDateResult(UpToDateState resultState)
        {
            mKitErrorLogger.Info(string.Format("{0}Comparison result of {1} version: {2}",
                WorkstepDescription, CompareOperationDescription, resultState.ToString()));
        }

        protected abstract string CompareOperationDescription { get; }
    }
}
