/*
 * Drives a device's online session and its high-level command traffic over the kernel's FDT
 * communication channel. Connect and disconnect requests move the kernel state between
 * CommunicationSet, GoingOnline, Online and GoingOffline, and the OnConnectResponse and
 * OnDisconnectResponse callbacks complete them by storing the communication reference and raising
 * Connected or Disconnected. Commands are serialized into transaction documents and queued as
 * FdtJob entries in the request manager; SentNextJobRequest sends them, while the mWaitResponse
 * flag marks a request that is still outstanding. OnTransactionResponse matches each response by
 * invoke id, removes the job, hands the deserialized command to its callbacks on a thread-pool
 * thread and triggers the next send.
 */
using System;
using String = System.String;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Jigfdt.Fdt100;
using DRASATOR.BusinessModel.Fdt.XML;
using DRASATOR.BusinessModel.Fdt.XML.LevelControlLib;
using DRASATOR.BusinessModel.Parameter;
using DRASATOR.IDTMLib.Protocols;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.DTMKit.FDT;
using Ixmetia.DTMKit.Util;
using Ixmetia.ProtocolContract;
using DTMState = Ixmetia.DTMKit.FDT.DTMState;
using Communication = DRASATOR.BusinessModel.Fdt.XML.Communication;

namespace DRASATOR.BusinessModel.Fdt
{
    /// <summary>
    /// Passes itself to ConnectRequest as the IFdtCommunicationEvents sink, so the responses to its
    /// own requests come back through the explicit interface members below.
    /// </summary>
    public class HighLevelFdtRequestHandler : IHighLevelFdtRequestHandler, IFdtCommunicationEvents
    {
        private readonly Ixmetia.DTMKit.Engine.IKernel mKernel;
        /// <summary>
        /// Holds the queued jobs and supplies the invoke ids that tie each FDT response back to its
        /// job.
        /// </summary>
        private readonly RequestManager mRequestManager = new RequestManager();
        /// <summary>
        /// mProtector scopes the send loop in SentNextJobRequest, and mTransactionResponseProtector
        /// scopes the handling of transaction responses, so the two are guarded separately.
        /// </summary>
        private readonly Protector mProtector = new Protector();
        private readonly Protector mTransactionResponseProtector = new Protector();

        /// <summary>
        /// Set from each connect response and possibly null or empty after a failure; every
        /// disconnect and transaction request document built afterwards carries it.
        /// </summary>
        private string mCommunicationReference;
        /// <summary>
        /// Connect response parser, created on first use by XmlConnectResponse and reused for every
        /// later connect response.
        /// </summary>
        private DRASATORConnectResponse mConnectResponse;
        /// <summary>
        /// True while a transaction request has been sent and its response has not yet been
        /// handled; until then SentNextJobRequest sends nothing unless it is called from a
        /// response.
        /// </summary>
        private bool mWaitResponse;
        public event EventHandler<ResponseEventArgs> Connected;
        public event EventHandler<ResponseEventArgs> Disconnected;

        public HighLevelFdtRequestHandler(Ixmetia.DTMKit.Engine.IKernel kernel)
        {
            mKernel = kernel;
        }

        /// <summary>
        /// Returns true at once when the kernel is already Online and false for any state other
        /// than CommunicationSet; otherwise it starts the asynchronous connect, whose outcome
        /// arrives in OnConnectResponse.
        /// </summary>
        public bool ConnectRequestAsync()
        {
            var state = mKernel.State;

            switch (state)
            {
                case DTMState.CommunicationSet:
                    break;
                case DTMState.Online:
                    return true;
                default:
                    return false;
            }

            // After the switch this is always CommunicationSet; it is kept so that a refused
            // request can put the state back.
            var preConnectState = mKernel.State;

            // The state moves to GoingOnline before the request is sent, which lets
            // DisconnectRequestAsync act on a connect that is still in progress.
            mKernel.NewState(DTMState.GoingOnline);

            var success = mKernel.IFdtCommunication.ConnectRequest(
                this, 
                mRequestManager.NewInvokeId, 
                ProtocolGuids.HighLeveGuid.ToString(),
                ConnectDocument);

            // A false return means no response will come, so the state is restored instead of
            // being left at GoingOnline.
            if (!success)
            {
                mKernel.NewState(preConnectState);
            }

            return success;
        }

        /// <summary>
        /// Drains the queue through NextJob(false), calling the callback once per job with true
        /// when the job is an upload. It then clears the manager, drops the outstanding-response
        /// flag and sets the progress to 100 of 100. The result tells whether any job was pending.
        /// </summary>
        public bool AbortAsync(Action<bool> abortCallback)
        {
            var abortionWasNecessary = false;
            
            while (true)
            {
                var job = mRequestManager.NextJob(false);

                if (job == null)
                    break;
                
                abortionWasNecessary = true;
                
                if (abortCallback != null)
                    abortCallback(job.Type == Job.JobType.Up);
            }
            mRequestManager.Clear();
            // Without this reset, the next SendHighLevelRequestAsync would find a response still
            // awaited and send nothing.
            mWaitResponse = false;
            mKernel.ChangeProgress(100, 100, "done");

            return abortionWasNecessary;
        }

        /// <summary>
        /// Only Online, GoingOnline and GoingOffline send a disconnect document; in any other state
        /// there is no session, and the method reports true without contacting the channel.
        /// </summary>
        public bool DisconnectRequestAsync()
        {
            switch (mKernel.State)
            {
                case DTMState.Online:
                case DTMState.GoingOnline:
                case DTMState.GoingOffline:
                {
                    // GoingOffline is set before the request is sent; OnDisconnectResponse later
                    // moves the state to CommunicationSet on success or back to Online on failure.
                    mKernel.NewState(DTMState.GoingOffline);
                    string processInfo = string.Format("Current Prozess:{0}:{1}; Current Thread:{2}:{3}",
                                                       Process.GetCurrentProcess().Id,
                                                       Process.GetCurrentProcess().MainWindowTitle,
                                                       Thread.CurrentThread.ManagedThreadId,
                                                       Thread.CurrentThread.Name);
                    mKernel.Logging.LogFdtInfo("IFdtCommunication.DisconnectRequest() " + processInfo);
                    var value = mKernel.IFdtCommunication.DisconnectRequest(mRequestManager.NewInvokeId,
                                                                     DisConnectDocument);
                    mKernel.Logging.LogFdtInfo(string.Format("IFdtCommunication.DisconnectRequest() returned {0}", value));
                    return value;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns false unless the kernel is Online, because the request document needs the
        /// current session's communication reference. Otherwise the command is wrapped in an FdtJob
        /// with a fresh invoke id, the callbacks are attached and the job is queued. The result is
        /// that of SentNextJobRequest(false), so it is false while a response is still awaited,
        /// even though the job stays queued and goes out after that response.
        /// </summary>
        public bool SendHighLevelRequestAsync<TCommand>(TCommand highLevelCommand, IGlobalParameterDataSet globalParameterDataSet, IEnumerable<Action<Command, IGlobalParameterDataSet>> finishedCallbacks) where TCommand : Command
        {
            if (mKernel.State != DTMState.Online)
            {
                return false;
            }

            string requestId = mRequestManager.NewInvokeId;
            var jobType = GetJobType(highLevelCommand);
            var job = CreateTransactionJob(jobType,globalParameterDataSet,highLevelCommand, highLevelCommand.ShowProgress, requestId);
            
            if (job == null)
            {
                return false;
            }

            if (finishedCallbacks != null)
                job.AddCommandFinishedCallbacks(finishedCallbacks);
            
            mRequestManager.Add(job);
            
            return SentNextJobRequest(false);
        }

        /// <summary>
        /// DownloadParameter is checked before UploadParameter, and any other command is sent as a
        /// generic high-level command. The job type decides how LogFdtTransaction describes the job
        /// and what AbortAsync reports to its callback.
        /// </summary>
        private Job.JobType GetJobType(Command highLevelCommand)
        {
            if (highLevelCommand is DownloadParameter)
                return Job.JobType.Down;
           
            if (highLevelCommand is UploadParameter)
                return Job.JobType.Up;
            
            return Job.JobType.HighLevelCommand;
        }

        #region IFdtCommunicationEvents Members

        /// <summary>
        /// Called by the communication DTM at the end of the abort process.
        /// </summary>
        /// <param name="communicationReference"></param>
        void IFdtCommunicationEvents.OnAbort(string communicationReference)
        {
            
        }

        /// <summary>
        /// Runs when the channel answers a connect request. On success the kernel goes Online,
        /// IDtmEvents is notified, the progress handler is hooked, Connected(true) is raised and
        /// queued jobs are sent. On failure the state returns to CommunicationSet and
        /// Connected(false) is raised. Exceptions are reported through OnError and logged rather
        /// than passed back to the channel.
        /// </summary>
        void IFdtCommunicationEvents.OnConnectResponse(string invokeId, string response)
        {
            try
            {
                mKernel.Logging.LogFdtInfo(string.Format("IFdtCommunicationEvents.OnConnectResponse(invokeId={0}, responseDoc={1})", invokeId, response));

                bool connectedSucceeded;
                // The reference is stored even when the connect fails, so a failed connect
                // overwrites the previous reference, possibly with null.
                mCommunicationReference = OnConnectResponse(response, out connectedSucceeded);

                if (connectedSucceeded)
                {
                    mKernel.NewState(DTMState.Online);
                    mKernel.IDtmEvents.OnOnlineStateChanged(mKernel.SysTag, true);
                    OnConnected();
                    RaiseConnectedEvent(true);
                    // Sends jobs that were queued earlier; with isResponse false it sends nothing
                    // if a response is still awaited.
                    SentNextJobRequest(false);
                }
                else
                {
                    mKernel.NewState(DTMState.CommunicationSet);
                    mKernel.IDtmEvents.OnOnlineStateChanged(mKernel.SysTag, false);

                    // This extra message is added only when the response carried no reference;
                    // OnConnectResponse has already reported the communication error text.
                    if (string.IsNullOrEmpty(mCommunicationReference))
                    {
                        mKernel.OnError("Connect failed. No communication reference defined.");
                    }

                    RaiseConnectedEvent(false);
                }
            }
            catch (Exception e)
            {
                mKernel.OnError("OnConnectResponse failed! Please have a look at the error log file.");
                mKernel.Logging.LogError(String.Format("OnConnectResponse failed: {0}", e));
            }
        }

        /// <summary>
        /// A response with an empty CommunicationError counts as success: the state ends at
        /// CommunicationSet and OnPreparedToReleaseCommunication is called. Otherwise the state
        /// goes back to Online and the error text is reported. In both cases the Disconnected event
        /// carries the outcome.
        /// </summary>
        void IFdtCommunicationEvents.OnDisconnectResponse(string invokeId, string response)
        {
            try
            {
                mKernel.Logging.LogFdtInfo(string.Format("IFdtCommunicationEvents.OnDisconnectResponse(invokeId={0}, responseDoc={1})", invokeId, response));

                DisconnectResponse disconnectResponse = new DisconnectResponse(mKernel.XMLManager);
                disconnectResponse.Load(response);

                if (IsResponseSucceeded(disconnectResponse))
                {
                    mKernel.NewState(DTMState.CommunicationSet);
                    string processInfo = String.Format("Current Prozess:{0}:{1}; Current Thread:{2}:{3}",
                                                        Process.GetCurrentProcess().Id,
                                                        Process.GetCurrentProcess().MainWindowTitle,
                                                        Thread.CurrentThread.ManagedThreadId,
                                                        Thread.CurrentThread.Name);
                    mKernel.Logging.LogFdtInfo("IDtmEvents.OnOnlineStateChanged() " + processInfo);
                    mKernel.IDtmEvents.OnOnlineStateChanged(mKernel.SysTag, false);
                    mKernel.Logging.LogFdtInfo("IDtmEvents.OnOnlineStateChanged() finished");
                    mKernel.OnPreparedToReleaseCommunication();
                    mKernel.Logging.LogFdtInfo("IFdtCommunicationEvents.OnDisconnectResponse(): Thread started.");
                    RaiseDisconnectedEvent(true);
                }
                else
                {
                    mKernel.NewState(DTMState.Online);
                    mKernel.IDtmEvents.OnOnlineStateChanged(mKernel.SysTag, true);
                    RaiseDisconnectedEvent(false);
                    mKernel.OnError("Disconnect failed! " + disconnectResponse.CommunicationError);
                }
            }
            catch (Exception e)
            {
                mKernel.OnError("OnDisconnectResponse failed! Please have a look at the error log file.");
                mKernel.Logging.LogError(String.Format("OnDisconnectResponse failed: {0}", e));
            }
        }

        /// <summary>
        /// Completes one transaction: the invoke id finds the job, the job is marked failed or not,
        /// its callbacks are scheduled, the job is removed from the manager and the next queued job
        /// is sent.
        /// </summary>
        void IFdtCommunicationEvents.OnTransactionResponse(string invokeId, string response)
        {
            using (mTransactionResponseProtector.Protect)
            {
                try
                {
                    Job job = mRequestManager.Get(invokeId);

                    // An unknown invoke id is only logged; mWaitResponse stays set and nothing
                    // further is sent from here.
                    if (job == null)
                    {
                        mKernel.Logging.LogFdtError(String.Format("'IFdtCommunicationEvents.OnTransactionResponse(...)' " +
                                                             "failed! Invoke-ID: {0}/t Response-Document: {1}",
                                                             invokeId,
                                                             response));
                        return;
                    }

                    // Success is decided by a plain text search: a response containing
                    // "communicationError" in any letter case marks the job failed, whatever the
                    // element's content.
                    bool succeeded = (response.IndexOf("communicationError", StringComparison.OrdinalIgnoreCase) == -1);
                    job.Failed = !succeeded;

                    LogFdtTransaction(job, response, false);

                    // Callbacks are scheduled before the job is removed and run on a pool thread,
                    // so they may still be running when the next request goes out.
                    OnCommandFinished(response, job);

                    mRequestManager.Remove(job);
                    // Passing isResponse true clears the outstanding flag, so the next queued job
                    // can go out.
                    SentNextJobRequest(true);
                }
                catch (Exception e)
                {
                    // Cleared so that an error while handling one response does not block every
                    // later send.
                    mWaitResponse = false;
                    mKernel.OnError("OnTransactionReponse failed! Please have a look at the error log file.");
                    mKernel.Logging.LogError(String.Format("OnTransactionReponse failed: {0}", e));
                }
            }
            
        }

        #endregion

        /// <summary>
        /// Forwards the progress bar's maximum, percent value and description to the kernel; any
        /// exception is logged so it does not propagate back into the progress bar's event.
        /// </summary>
        private void OnPerformProgressValueEvent(IDTMLib.ProgressBar.ProgressBarEventArgs eventArgs)
        {
            try
            {
                mKernel.ChangeProgress(eventArgs.ProgressbarMax, eventArgs.PercentValue, eventArgs.Description);
            }
            catch (Exception e)
            {
                mKernel.Logging.LogError(string.Format("Error while updating progress bar: {0}", e));
            }
        }

        private void OnConnected()
        {
            // Removing the handler before adding it keeps a single subscription when the device
            // connects several times.
            mKernel.ProgressBar.PerformProgressValueEvent -= OnPerformProgressValueEvent;
            mKernel.ProgressBar.PerformProgressValueEvent += OnPerformProgressValueEvent;
        }

        private void RaiseConnectedEvent(bool success)
        {
            if (Connected != null)
            {
                Connected(this, new ResponseEventArgs(success));
            }
        }

        private void RaiseDisconnectedEvent(bool success)
        {
            EventHandler<ResponseEventArgs> handler = Disconnected;

            if (handler != null)
            {
                handler(this, new ResponseEventArgs(success));
            }
        }

        /// <summary>
        /// Does nothing for a plain Job or when no callbacks are registered. The response is
        /// deserialized into a command; if that fails, a new instance of the job's CommandType
        /// carrying an Unknown "Deserialization failed!" error is passed instead, so the callbacks
        /// always receive a command.
        /// </summary>
        private void OnCommandFinished(string xmldoc, Job job)
        {
            FdtJob fdtJob = job as FdtJob;

            if (fdtJob == null)
                return;

            if (fdtJob.CommandFinishedDataSetCallbacks != null &&
                fdtJob.CommandFinishedDataSetCallbacks.Any())
            {
                Command command = null;

                IGlobalParameterDataSet globalDataSet = fdtJob.DataSet;

                TryToGetHighLevelCommand(xmldoc, ref command);
                
                if (command == null)
                {
                    // Requires CommandType to have a public parameterless constructor; otherwise
                    // Activator.CreateInstance throws, and the exception reaches the catch block
                    // in OnTransactionResponse.
                    command = (Command) Activator.CreateInstance(fdtJob.CommandType);
                    command.Errors.Add(new Error(){ErrorCode = Error.ErrorCodes.Unknown, ErrorMessage = "Deserialization failed!"});
                }

                var finishCallbacks = fdtJob.CommandFinishedDataSetCallbacks;

                // The callbacks run on a thread-pool thread, so the FDT callback returns without
                // waiting for them; the command and data set are captured for that thread.
                ThreadPool.QueueUserWorkItem(obj =>
                                                 {
                                                     InvokeFinishCallbacks(finishCallbacks,
                                                                           command,
                                                                           globalDataSet);
                                                 });
            }
        }

        /// <summary>
        /// Callbacks run in the order they were registered on the job.
        /// </summary>
        private void InvokeFinishCallbacks(IEnumerable<Action<Command,IGlobalParameterDataSet>> finishCallbacks,Command command,IGlobalParameterDataSet globalParameterDataSet)
        {
            foreach (var finishCallback in finishCallbacks)
            {
                try
                {
                    finishCallback(command,
                                   globalParameterDataSet);
                }
                catch (Exception exception)
                {
                    mKernel.Logging.LogError("Error in command finished callback", exception);
                    // The exception is logged and the remaining callbacks still run.
                }
            }
        }

        /// <summary>
        /// Loads the connect response into the cached object and reports success only when it
        /// carries a non-empty communication reference and no communication error. Any failure is
        /// reported through OnError with the localized message and the error text. The reference is
        /// returned in both cases.
        /// </summary>
        private string OnConnectResponse(string xmldoc, out bool connectSucceeded)
        {
            DRASATORConnectResponse connectResponse = XmlConnectResponse;
            // The cached object is reused across connects, so its reference and error are reset
            // before the new document is loaded.
            connectResponse.CommunicationReference = null;
            connectResponse.CommunicationError = "";            
            connectResponse.Load(xmldoc);

            if (!String.IsNullOrEmpty(connectResponse.CommunicationReference) && IsResponseSucceeded(connectResponse))
            {
                connectSucceeded = true;
            }
            else
            {
                    mKernel.OnError(String.Format(mKernel.Localization.GetResString(Config.StringResource + "ERR_TEXT_CONNECT_RESPONSE_ERROR"), connectResponse.CommunicationError));
                connectSucceeded = false;
            }

            return connectResponse.CommunicationReference;
        }

        /// <summary>
        /// A null or empty CommunicationError means success.
        /// </summary>
        private bool IsResponseSucceeded(Communication communication)
        {
            return String.IsNullOrEmpty(communication.CommunicationError);
        }

        private DRASATORConnectResponse XmlConnectResponse
        {
            get
            {
                if (mConnectResponse == null)
                    mConnectResponse = new ConnectResponse(mKernel.XMLManager);
                return mConnectResponse;
            }
        }

        /// <summary>
        /// Builds a fresh connect document on each read, carrying the kernel's current tag.
        /// </summary>
        private string ConnectDocument
        {
            get
            {
                var connectXML = new ConnectRequest(mKernel.XMLManager)
                                 {
                                     Tag = mKernel.Tag,
                                 };
                return connectXML.XML;
            }
        }

        /// <summary>
        /// Builds a fresh disconnect document carrying the reference from the last connect
        /// response.
        /// </summary>
        private string DisConnectDocument
        {
            get
            {
                var disconnectXML = new DisconnectRequest(mKernel.XMLManager)
                                    {
                                        CommunicationReference = CommunicationReference
                                    };
                return disconnectXML.XML;
            }
        }

        private string CommunicationReference
        {
            get { return mCommunicationReference ; }
        }
        
        /// <summary>
        /// Sends queued jobs and returns the result of the last TransactionRequest, or false when
        /// nothing was sent or no channel exists. With isResponse false it returns false while a
        /// response is awaited; OnTransactionResponse passes true, which clears that wait first.
        /// Example: two commands are submitted back to back. The first call sends and sets
        /// mWaitResponse; the second finds the flag set and returns false, leaving its job queued.
        /// </summary>
        private bool SentNextJobRequest(bool isResponse)
        {
            bool succeeded = false;

            if (mKernel.IFdtCommunication == null)
            {
                return false;
            }
            using (mProtector.Protect)
            {
                if (mWaitResponse)
                {
                    if (!isResponse)
                        return false;
                    mWaitResponse = false;
                }

                for (int i = 0; i < int.MaxValue; i++)
                {
                    // Jobs from NextJob(true) are taken before those from NextJob(false), and the
                    // loop stops once both return null.
                    Job job = mRequestManager.NextJob(true);
                    
                    if (job == null)
                    {
                        job = mRequestManager.NextJob(false);
                        if (job == null)
                        {
                            //Nothing to do for sending job thread
                            break;
                        }
                    }
                    LogFdtTransaction(job, true);
                    // Set before sending and cleared again if the channel refuses the request, so
                    // a refused request does not block later sends.
                    mWaitResponse = true;

                    // Up, Down and HighLevelCommand jobs all go out as a TransactionRequest with
                    // the job's invoke id and document.
                    switch (job.Type)
                    {
                        case Job.JobType.Up:
                        case Job.JobType.Down:
                            {
                                succeeded = mKernel.IFdtCommunication.TransactionRequest(job.invokeId, job.xmldoc);
                                if (!succeeded)
                                {
                                    mWaitResponse = false;
                                }
                                break;
                            }
                            case Job.JobType.HighLevelCommand:
                            {
                                succeeded = mKernel.IFdtCommunication.TransactionRequest(job.invokeId, job.xmldoc);
                                if (!succeeded)
                                {
                                    mWaitResponse = false;
                                }
                                break;
                            }
                    } //switch
                }

                return succeeded;
            }
        }

        /// <summary>
        /// A request is logged with the job's own document. A null job gets placeholder text, and
        /// the overload below then falls into its error path because it reads job.Type.
        /// </summary>
        private void LogFdtTransaction(Job job, bool isRequest)
        {
            string xmldoc = job != null ? job.xmldoc : "job=null->no fdt document available";
            LogFdtTransaction(job, xmldoc, isRequest);
        }

        /// <summary>
        /// Logs one line per request or response with the device name, job type, invoke id and an
        /// item reference. Parameter jobs show the slot address in hex (for example, 26 gives
        /// internalId=0x1a), high-level jobs whose Object is a DeviceFunction show its function
        /// code, and other job types log nothing. Jobs built by CreateTransactionJob have a null
        /// Object, so they keep the N/A reference.
        /// </summary>
        private void LogFdtTransaction(Job job, string xmldoc, bool isRequest)
        {
            try
            {
                string itemReference = "internalId/FunctionCode=N/A";
                switch (job.Type)
                {
                    case Job.JobType.Down:
                    case Job.JobType.Up:
                        {
                            var pv = job.Object as ParameterValue;
                            if (pv != null)
                            {
                                itemReference = "internalId=0x" + pv.ParameterRef.SlotAddress.ToString("x");
                            }
                            break;
                        }
                    case Job.JobType.HighLevelCommand:
                        {
                            DeviceFunction deviceFunction = job.Object as DeviceFunction;
                            if (deviceFunction != null)
                            {
                                itemReference = "functionCode=" + deviceFunction.FunctionCodeAsInt;
                            }
                            break;
                        }
                    default:
                        return;
                }

                mKernel.Logging.LogFdtInfo(isRequest 
                    ? String.Format("{0} ({1})request: invokeId={2}, {3}, fdtXml={4}", mKernel.DeviceName, job.Type, job.invokeId, itemReference,xmldoc)
                    : String.Format("{0} ({1})response: invokeId={2}, {3}, fdtXml={4}", mKernel.DeviceName, job.Type, job.invokeId, itemReference, xmldoc));
            }
            catch (InvalidCastException ix)
            {
                LogFdtTransactionLoggingError("InvalidCastException", ix, isRequest, job, xmldoc);
            }
            catch (Exception ex)
            {
                LogFdtTransactionLoggingError("Exception", ex, isRequest, job, xmldoc);
            }
        }

        /// <summary>
        /// Fallback logger that accepts a null job: it writes the exception to the error log and
        /// still emits an FDT info line, using placeholders for anything the job cannot supply.
        /// </summary>
        private void LogFdtTransactionLoggingError(string exceptionType, Exception ex, bool isRequest, Job job, string xmldoc)
        {
            string loggingTypeText = isRequest ? "request" : "response";
            string jobInvokeId = job != null ? job.invokeId : "job == null->no invokeId";
            string fdtDoc = job != null ? xmldoc : "job == null->no fdt document";
            string fdtType = job != null ? job.Type + " ERROR" : "ERROR->job == null";
            string itemReference = "N/A";
            if (job != null && job.Object is ParameterValue)
            {
                itemReference = (job.Object as ParameterValue).ParameterRef.SlotAddress.ToString("x");
            }

            mKernel.Logging.LogError(String.Format(exceptionType + " on logging Fdt transaction" + loggingTypeText + " for job with invokeId '{0}'. Fdt document = {1}", jobInvokeId, fdtDoc), ex);
            mKernel.Logging.LogFdtInfo(String.Format("{0} ({1}){2}: invokeId={3}, internalId={4}, fdtXml={5}", mKernel.DeviceName, fdtType, loggingTypeText, jobInvokeId, itemReference, fdtDoc));
        }

        /// <summary>
        /// Returns true only when the document loads, carries no communication error and
        /// deserializes to a non-null command; a communication error is also reported through
        /// OnError. The caller ignores the return value and checks the ref argument, which stays
        /// unchanged on failure.
        /// </summary>
        private bool TryToGetHighLevelCommand(string xmldoc, ref Command highLevelCommand)
        {
            var response = new HighLevelTransactionResponse(mKernel.XMLManager);
            if (!response.Load(xmldoc))
            {
                return false;
            }

            if (string.IsNullOrEmpty(response.CommunicationError))
            {
                highLevelCommand = Serializer.Deserialize(response.SerializedData);

                if (highLevelCommand == null)
                {
                    string errorMsg =
                        string.Format("Unknown error on deserializing high level upload command.\nSerialized data:\n{0}",
                                      response.SerializedData);
                    mKernel.Logging.LogError(errorMsg);
                    return false;
                }
            }
            else
            {
                mKernel.OnError(string.Format(mKernel.Localization.GetResString(Config.StringResource + "ERR_TEXT_UNEXPECTED_COMMDTM_EXCEPTION"), response.CommunicationError));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Serializes the command into a transaction request document. The job's description is the
        /// job type name, such as "Down", its Object is null, and CommandType records the command's
        /// runtime type for the fallback in OnCommandFinished.
        /// </summary>
        private FdtJob CreateTransactionJob(Job.JobType jobType, IGlobalParameterDataSet globalParameterDataSet, Command highLevelCommand, bool showProgressBar, string requestId)
        {
            var serializedData = Serializer.Serialize(highLevelCommand);

            string xmldoc = CreateTransactionRequestDocument(serializedData);
            
            return new FdtJob(jobType,
                              xmldoc,
                              null,
                              Enum.GetName(typeof (Job.JobType), jobType),
                              showProgressBar,
                              requestId) {HighPriority = false, DataSet = globalParameterDataSet, CommandType = highLevelCommand.GetType()};
        }

        /// <summary>
        /// Combines the serialized command with the communication reference current when the job is
        /// created.
        /// </summary>
        private string CreateTransactionRequestDocument(string serializedData)
        {
            var uploadReq = new HighLevelTransactionRequest(mKernel.XMLManager)
                            {
                                CommunicationReference = CommunicationReference,
                                SerializedData = serializedData
                            };
            return uploadReq.XML;
        }
    }

    /// <summary>
    /// Carries the outcome of a connect or disconnect to Connected and Disconnected subscribers.
    /// </summary>
    public class ResponseEventArgs : EventArgs
    {
        public ResponseEventArgs(bool succeeded)
        {
            Succeeded = succeeded;
        }

        public ResponseEventArgs()
        {
        }

        public bool Succeeded { get; set; }
    }
}
