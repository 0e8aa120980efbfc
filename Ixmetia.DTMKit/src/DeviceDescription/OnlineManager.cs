/*
 * Runs a single-lane pipeline between callers that want parameter values moved and the frame's
 * IFdtCommunication. Public upload, download and command methods let the derived class build Jobs
 * and then call StartIO. StartIO either issues a connect request or sends the next queued job. The
 * response callbacks then route each reply through FinishJob to the matching derived-class handler
 * and start the next send. mIOLock guards the shared connection and running-job state, so at most
 * one connect and one transaction are pending at any time.
 */
using System;
using System.Collections;
using Ixmetia.Common.Localization;
using Ixmetia.DTMKit.FDT;
using Jigfdt.Fdt100;

namespace Ixmetia.DTMKit.DeviceDescription
{
    /// <summary>
    /// Moves parameter values between the data sets and the device through the parent's
    /// IFdtCommunication: the derived class turns an up- or download into Jobs, this class queues
    /// them in a RequestManager, connects on the first job, sends one transaction at a time and
    /// hands each response back to the derived class.
    /// </summary>
    public abstract class OnlineManager : Ixmetia.Common.Remoting.RemotingObject, IFdtCommunicationEvents
    {
        public delegate void UpDownloadFinishedDelegate(object sender, UpDownloadFinishedEventArgs e);
        /// <summary>
        /// The isupload argument is true when raised from an upload and false when raised from a
        /// download.
        /// </summary>
        public delegate void CyclicalUploadStartedDelegate(string uuid, bool isupload);
        public delegate void IOStartedDelegate();
        public delegate void JobFinishedDelegate(Job job, ParameterDataSet dataSet, string xmlResponseDoc);

        /// <summary>
        /// Raised once per request, after the job that IsLastJob reports as last has finished.
        /// </summary>
        public event UpDownloadFinishedDelegate UpDownloadFinishedEvent;
        public event CyclicalUploadStartedDelegate CyclicalUploadStartedEvent;
        public event IOStartedDelegate IOStartedEvent;
        /// <summary>
        /// Raised for every finished job, including failed sends, where the response is null.
        /// </summary>
        public event JobFinishedDelegate JobFinishedEvent;

        protected readonly DTMBObase mBO;
        protected readonly RequestManager mRequests = new RequestManager();
        private readonly object mIOLock = new object();
        /// <summary>
        /// Non-null only while a connect request is outstanding; this stops Connect from sending a
        /// second request.
        /// </summary>
        private string mConnectInvokeId;
        /// <summary>
        /// The job whose transaction is in flight, reserved under mIOLock so that only one
        /// transaction is pending at a time.
        /// </summary>
        private Job mRunningJob;

        protected OnlineManager(DTMBObase bo)
        {
            mBO = bo;
        }

        protected ILocalizationManager Localization => mBO.Kernel.Localization;

        /// <summary>Reference the parent gave on connect; null while not connected.</summary>
        public string CommunicationReference { get; protected set; }

        /// <summary>Jobs are sent only while set (the derived class sets it once the device is checked).</summary>
        public bool IOEnabled { get; set; } = true;

        protected abstract string ConnectDocument { get; }
        protected abstract string DisConnectDocument { get; }
        protected abstract string ProtocolId { get; }
        /// <summary>
        /// Returns the communication reference, which becomes CommunicationReference only when
        /// connectSucceeded is true.
        /// </summary>
        protected abstract string OnConnectResponse(string xmldoc, out bool connectSucceeded);
        protected abstract bool OnDisConnected(string xmldoc);
        protected abstract Job OnUpload(ArrayList parameterList, ParameterDataSet dataSet, bool showProgressBar, bool showProgressWindow, string requestId);
        protected abstract Job OnDownload(string invokeId, ArrayList parameters, ParameterDataSet dataSet, bool onlyModified, bool showProgress, bool showProgressWindow, string requestId);
        protected abstract bool OnUploadFinished(string xmldoc, Job job);
        protected abstract bool OnDownloadFinished(string xmldoc, Job job);

        protected virtual bool OnCommandFinished(string xmldoc, Job job) => true;
        protected virtual void OnConnected() { }
        protected virtual void OnAfterConnectFailed() { }
        protected virtual void LogFdtTransactionRequest(Job job, bool isCyclicalUpload) { }
        protected virtual void LogFdtTransactionResponse(Job job, string xmldoc) { }
        protected virtual void Progress(string message) { }
        protected virtual void SetProgressMax() { }
        protected virtual void CheckDataSetAfterUpDownloadFinished(ParameterDataSet dataset) { }
        protected virtual void OnCancel() { }
        /// <summary>
        /// The default asks mRequests, and FinishJob calls it after the job has already been
        /// removed from the queue.
        /// </summary>
        protected virtual bool IsLastJob(Job job) => mRequests.IsLastJobOfRequest(job);
        protected virtual void LogFdtTransactionRequestStart(string invokeId, Job.JobType requestType, bool isCyclical) { }
        public virtual void OnSetDevice(DTMDeviceType devicetype) { }
        public virtual void PrepareToRelease() { }

        #region up- and download

        public Job Upload(string requestId, ArrayList parameters, ParameterDataSet dataSet, bool showProgressBar)
        {
            return Upload(requestId, parameters, dataSet, showProgressBar, false);
        }

        public Job Upload(string requestId, ArrayList parameters, ParameterDataSet dataSet, bool showProgressBar, bool isCyclicalUpload)
        {
            return StartUpload(requestId, parameters, dataSet, showProgressBar, false, isCyclicalUpload);
        }

        public Job UploadWithProgressWindow(string requestId, ArrayList parameters, ParameterDataSet dataSet, bool showProgressBar, bool isCyclicalUpload)
        {
            return StartUpload(requestId, parameters, dataSet, showProgressBar, true, isCyclicalUpload);
        }

        public bool Upload(Manager manager, string requestId, string paramPath, ParameterDataSet dataSet, bool showProgressBar)
        {
            return Upload(requestId, new ArrayList(manager.Parameters), dataSet, showProgressBar) != null;
        }

        /// <summary>
        /// The caller passes showProgressWindow before showProgressBar, but OnDownload receives
        /// them in the opposite order. Returns false when OnDownload yields no job, otherwise the
        /// StartIO result.
        /// </summary>
        public virtual bool Download(string requestId, ArrayList parameters, ParameterDataSet dataSet, bool onlyModified, bool showProgressWindow, bool showProgressBar, bool isCyclical)
        {
            LogFdtTransactionRequestStart(requestId, Job.JobType.Down, isCyclical);
            // The invoke id is allocated here for downloads. Uploads leave id handling to
            // OnUpload.
            Job job = OnDownload(mRequests.NewInvokeId, parameters, dataSet, onlyModified, showProgressBar, showProgressWindow, requestId);
            if (job == null)
                return false;
            if (isCyclical)
                CyclicalUploadStartedEvent?.Invoke(requestId, false);
            return StartIO(showProgressBar, showProgressWindow);
        }

        public bool Download(Manager manager, string requestId, string paramPath, ParameterDataSet dataSet, bool onlyModified, bool showProgressBar, bool showProgressWindow)
        {
            return Download(requestId, new ArrayList(manager.Parameters), dataSet, onlyModified, showProgressWindow, showProgressBar, false);
        }

        /// <summary>
        /// The window flag passed on is fixed to true whatever showProgressWindow holds.
        /// </summary>
        public bool DownloadWithProgressWindow(Manager manager, string requestId, string paramPath, ParameterDataSet dataSet, bool onlyModified, bool showProgressBar, bool showProgressWindow)
        {
            return Download(manager, requestId, paramPath, dataSet, onlyModified, showProgressBar, true);
        }

        private Job StartUpload(string requestId, ArrayList parameters, ParameterDataSet dataSet, bool showProgressBar, bool showProgressWindow, bool isCyclicalUpload)
        {
            LogFdtTransactionRequestStart(requestId, Job.JobType.Up, isCyclicalUpload);
            Job job = OnUpload(parameters, dataSet, showProgressBar, showProgressWindow, requestId);
            if (job == null)
                return null;
            if (isCyclicalUpload)
                CyclicalUploadStartedEvent?.Invoke(requestId, true);
            // The job is returned even if StartIO fails, because it may already be queued until a
            // later connect.
            StartIO(showProgressBar, showProgressWindow);
            return job;
        }

        /// <summary>Queues the function's request; the response is handed to the function.</summary>
        public Job Command(DeviceFunction function, string description) => Command(function, description, true, true);

        /// <summary>
        /// With startIO false the job only waits in the queue, so several commands can be queued
        /// and then started by one later StartIO.
        /// </summary>
        public Job Command(DeviceFunction function, string description, bool startIO, bool showProgressBar)
        {
            // The function's XML becomes the transaction document, and the function is stored as
            // the job object so FinishJob can hand the response back to it.
            Job job = new Job(Job.JobType.ExecuteFunction, function.ToXML, function, description, showProgressBar, mRequests.NewInvokeId);
            mRequests.Add(job);
            if (startIO)
                StartIO(showProgressBar, false);
            return job;
        }

        /// <summary>Drops every queued job.</summary>
        public void Cancel()
        {
            mRequests.Clear();
            OnCancel();
        }

        /// <summary>
        /// Delegates to Cancel, which empties the whole queue, and always reports true.
        /// </summary>
        public bool CancelAction(string invokeId)
        {
            Cancel();
            return true;
        }

        #endregion

        #region IO

        /// <summary>Connects if needed, else sends the next queued job unless one is running.</summary>
        protected bool StartIO(bool showProgressBar, bool showProgressWindow)
        {
            IFdtCommunication communication = mBO.Kernel.IFdtCommunication;
            if (communication == null)
                return false;
            // C# locks are reentrant, so calling Connect under this lock, which takes it again,
            // does not block. Queued jobs wait until a successful connect response calls
            // SendNextJob.
            lock (mIOLock)
            {
                if (CommunicationReference == null)
                    return Connect();
            }
            SendNextJob();
            return true;
        }

        /// <summary>Connects to the device; true when connected, connecting or the request went out.</summary>
        public virtual bool Connect()
        {
            IFdtCommunication communication = mBO.Kernel.IFdtCommunication;
            if (communication == null)
                return false;
            lock (mIOLock)
            {
                // Returning true here covers both an open connection and one still pending.
                if (CommunicationReference != null || mConnectInvokeId != null)
                    return true;
                mConnectInvokeId = mRequests.NewInvokeId;
                if (!communication.ConnectRequest(this, mConnectInvokeId, ProtocolId, ConnectDocument))
                {
                    // The id is released when the request is refused, so a later call can try
                    // again.
                    mConnectInvokeId = null;
                    return false;
                }
                return true;
            }
        }

        private void SendNextJob()
        {
            Job job;
            lock (mIOLock)
            {
                // Returns without sending while another transaction is pending. FinishJob calls
                // back here once that job completes.
                if (mRunningJob != null || !IOEnabled)
                    return;
                job = mRequests.NextJob(false);
                if (job == null)
                    return;
                // The job is reserved inside the lock, but the request itself goes out after the
                // lock is released.
                mRunningJob = job;
            }
            IOStartedEvent?.Invoke();
            LogFdtTransactionRequest(job, false);
            // A refused request finishes the job at once with a null response and moves on. A run
            // of refusals therefore drains the queue through nested FinishJob and SendNextJob
            // calls.
            if (!mBO.Kernel.IFdtCommunication.TransactionRequest(job.invokeId, job.xmldoc))
                FinishJob(job, null);
        }

        private void FinishJob(Job job, string response)
        {
            mRequests.Remove(job);
            // Evaluated before the running slot is freed and before the handlers run.
            bool last = IsLastJob(job);
            lock (mIOLock)
            {
                // The reference check keeps an abort or another path that already reset the slot
                // from being overwritten.
                if (mRunningJob == job)
                    mRunningJob = null;
            }
            // A null response comes from a refused send. No handler runs, but the events below
            // still fire.
            if (response != null)
            {
                LogFdtTransactionResponse(job, response);
                // The handlers' boolean results are not used here.
                if (job.Type == Job.JobType.Up)
                    OnUploadFinished(response, job);
                else if (job.Type == Job.JobType.Down)
                    OnDownloadFinished(response, job);
                else if (job.Type == Job.JobType.ExecuteFunction && job.Object is DeviceFunction function)
                {
                    function.FromXML(response);
                    function.OnExecuted();
                }
                else
                    OnCommandFinished(response, job);
            }
            // A sub job is reported with its parent's data set and response.
            JobFinishedEvent?.Invoke(job, job.DataSet, response);
            if (job.SubJob != null)
                JobFinishedEvent?.Invoke(job.SubJob, job.DataSet, response);
            if (last)
            {
                if (job.DataSet != null)
                    CheckDataSetAfterUpDownloadFinished(job.DataSet);
                // For ExecuteFunction and other job types the second argument is false, just as
                // for downloads.
                UpDownloadFinishedEvent?.Invoke(this, new UpDownloadFinishedEventArgs(job.RequestId, job.Type == Job.JobType.Up, false));
            }
            SendNextJob();
        }

        /// <summary>Tells the frame and the kernel that the device went on- or offline.</summary>
        protected void OnOnlineStateChanged(string systemTag, bool isOnline)
        {
            // The kernel's IDtmEvents may be null, in which case only the state change below
            // happens.
            mBO.Kernel.IDtmEvents?.OnOnlineStateChanged(systemTag, isOnline);
            // Going offline sets the state to CommunicationSet.
            mBO.Kernel.NewState(isOnline ? DTMState.Online : DTMState.CommunicationSet);
        }

        /// <summary>Disconnects from the device; true when nothing is connected or the request went out.</summary>
        public virtual bool Disconnect()
        {
            // The queue is dropped even when no disconnect request follows.
            Cancel();
            if (CommunicationReference == null || mBO.Kernel.IFdtCommunication == null)
                return true;
            // CommunicationReference stays set until OnDisconnectResponse clears it.
            return mBO.Kernel.IFdtCommunication.DisconnectRequest(mRequests.NewInvokeId, DisConnectDocument);
        }

        #endregion

        #region IFdtCommunicationEvents

        void IFdtCommunicationEvents.OnAbort(string communicationReference)
        {
            // Clearing the reference and the running slot means the next StartIO reconnects
            // instead of waiting on a reply that will not come.
            Cancel();
            CommunicationReference = null;
            lock (mIOLock)
            {
                mRunningJob = null;
            }
        }

        void IFdtCommunicationEvents.OnConnectResponse(string invokeId, string response)
        {
            bool succeeded;
            string reference = OnConnectResponse(response, out succeeded);
            lock (mIOLock)
            {
                // Clearing the pending id allows a new Connect whether this attempt succeeded or
                // failed.
                mConnectInvokeId = null;
                CommunicationReference = succeeded ? reference : null;
            }
            if (succeeded)
            {
                OnConnected();
                // Sends the jobs that were queued while the connection was being made.
                SendNextJob();
            }
            else
            {
                // After a failed connect every queued job is dropped, so callers must queue their
                // work again.
                Cancel();
                OnAfterConnectFailed();
            }
        }

        void IFdtCommunicationEvents.OnDisconnectResponse(string invokeId, string response)
        {
            CommunicationReference = null;
            OnDisConnected(response);
        }

        void IFdtCommunicationEvents.OnTransactionResponse(string invokeId, string response)
        {
            // Responses whose invoke id mRequests.Get returns no job for are ignored, and the
            // running slot is left as it is.
            Job job = mRequests.Get(invokeId);
            if (job != null)
                FinishJob(job, response);
        }

        #endregion
    }
}
