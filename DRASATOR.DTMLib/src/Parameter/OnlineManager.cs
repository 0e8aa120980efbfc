/*
 * Connects a device DTM to its pump device through the parent communication DTM and turns
 * parameter upload and download requests into one job per parameter. On connect, OnConnected runs
 * a one-time device identification. It compares the projected sub-devices with what the channel or
 * communication DTM reports, may load a device description that matches the connected firmware,
 * and only then enables I/O. Downloads filter and validate parameters, can ask the user about
 * invalid values, and attach reset or re-upload follow-ups to the last job. Responses are loaded
 * into one cached response document and checked for error text. Derived classes supply the XML
 * documents, the per-parameter jobs and the manager, and hook in through the protected virtual
 * methods.
 */
using DRASATOR.BusinessModel.Fdt.XML;
using DRASATOR.DTMLib.DeviceTypes;
using DRASATOR.IDTMLib.DeviceInformation;
using DRASATOR.IDTMLib.DTMExtension;
using DRASATOR.IDTMLib.Protocols;
using System;
using System.Collections;
using System.Text;
using System.Threading;
using System.Timers;
using System.Windows.Forms;
using Ixmetia.DTMKit.Controls.BasicControls;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.DTMKit.Engine;
using Ixmetia.DTMKit.FDT;
using Ixmetia.DTMKit.Util;
using Ixmetia.DTMKit.XML;
using Ixmetia.IDTMKit.CommDTM;
using OnlineManagerImpl =  Ixmetia.DTMKit.DeviceDescription.OnlineManager;

namespace DRASATOR.DTMLib.Parameter
{
    using Communication = DRASATOR.BusinessModel.Fdt.XML.Communication;
    using Parameter = Ixmetia.DTMKit.DeviceDescription.Parameter;

    /// <summary>
    /// Holds per-connection state. mDeviceChecked decides whether OnConnected repeats the device
    /// check; it is cleared on disconnect and on a failed type check. IOEnabled starts false and is
    /// set true only by OnConnected when the device is already checked, or by the finally block of
    /// OnDeviceTypeCheckedOK.
    /// </summary>
    public abstract class OnlineManager : OnlineManagerImpl
    {
        /// <summary>
        /// Cached transaction response. Every upload and download response is loaded into this same
        /// instance, so it only ever holds the latest response and must be checked right after its
        /// Load.
        /// </summary>
        private Communication mResponse;
        private Communication mRequest;
        /// <summary>
        /// Cached connect response. OnConnectResponse clears its reference and error before each
        /// Load, so values from an earlier connect cannot remain.
        /// </summary>
        private DRASATORConnectResponse mConnectResponse;
        private DRASATORConnectRequest mConnectRequest;
        /// <summary>
        /// Parameter manager of the current device description. CompleteDeviceIdentficationCheck
        /// marks its parameters read-only when the wrong device is connected, and
        /// LoadDeviceDecription replaces it through SetManager.
        /// </summary>
        protected Manager mManager;
        protected PumpStatus mPumpStatus;
        /// <summary>
        /// True once the connected device passed CheckDeviceType. OnConnected then skips the check
        /// and only enables I/O. OnDisConnected resets it so the next connection is checked again.
        /// </summary>
        private bool mDeviceChecked;
        /// <summary>
        /// Firmware version, variant code and parameter set read from the connected device. Only
        /// OnDeviceTypeCheckedOK writes it, so it stays null until the first successful type check.
        /// </summary>
        private DeviceDescriptionLoadParameters mDescriptionLoadParameters;
        public System.Windows.Forms.UserControl mHackGuiThreadControl;
        /// <summary>
        /// Delays connect-failure handling by one second. OnAfterConnectFailed starts it, and its
        /// Elapsed handler detaches and stops it before acting.
        /// </summary>
        private System.Timers.Timer mDelayTimer = new System.Timers.Timer();

        /// <summary>
        /// Factories for the XML documents. The lazily cached getters below call them once each
        /// with the kernel's XML manager, while ConnectDocument and DisConnectDocument call theirs
        /// on every read.
        /// </summary>
        protected abstract Communication CreateTransactionResponse(Ixmetia.DTMKit.XML.Manager xmlManager);
        protected abstract Communication CreateTransactionRequest(Ixmetia.DTMKit.XML.Manager xmlManager);
        protected abstract DRASATORDisconnectRequest CreateDisconnectRequest(Ixmetia.DTMKit.XML.Manager manager);
        protected abstract DRASATORConnectResponse CreateConnectResponse(Ixmetia.DTMKit.XML.Manager xmlManager);
        protected abstract DRASATORConnectRequest CreateConnectRequest(Ixmetia.DTMKit.XML.Manager xmlManager);
        public abstract PumpStatus PumpStatus { get; }
        /// <summary>
        /// Called by OnUploadFinished only after the response carried no error text; its return
        /// value is not used there.
        /// </summary>
        protected abstract bool OnParamUploadFinished(Job job);
        /// <summary>
        /// Creates the job that writes one parameter. A null result means no job, and
        /// CreateDownloadJobs then skips that parameter when choosing the last job.
        /// </summary>
        protected abstract Job Download(Parameter _p, ParameterDataSet dataSet, string requestId);
        /// <summary>
        /// Creates the job that reads one parameter. A null result is skipped by CreateUploadJobs.
        /// </summary>
        protected abstract Job Upload(Parameter _p, ParameterDataSet dataSet, bool showProgressBar, string requestId);
        /// <summary>
        /// Supplies the empty manager that LoadDeviceDecription fills with the description matching
        /// the connected device.
        /// </summary>
        protected abstract Manager CreateNewManager();

        /// <summary>
        /// Created on first use through CreateTransactionResponse and reused afterwards.
        /// OnUploadFinished and OnDownloadFinished load each response into it, and
        /// IsUploadOrDownloadSucceeded casts it to DRASATORTransactionResponse, so the factory has
        /// to return that type.
        /// </summary>
        protected Communication XmlResponse
        {
            get
            {
                if (mResponse == null)
                {
                    this.mResponse = this.CreateTransactionResponse(mBO.Kernel.XMLManager);
                }
                return this.mResponse;
            }
        }
        /// <summary>
        /// Same lazy, create-once pattern as XmlResponse, for the request document.
        /// </summary>
        protected Communication XmlRequest
        {
            get
            {
                if (mRequest == null)
                {
                    this.mRequest = this.CreateTransactionRequest(mBO.Kernel.XMLManager);
                }
                return this.mRequest;
            }
        }
        /// <summary>
        /// Builds a new connect request on every read rather than using the cached
        /// XmlConnectRequest. It tags the request with the kernel's tag before returning its XML.
        /// </summary>
        protected override string ConnectDocument
        {
            get
            {
                DRASATORConnectRequest xmlReq = this.CreateConnectRequest(mBO.Kernel.XMLManager);
                xmlReq.Tag = this.mBO.Kernel.Tag;
                return xmlReq.XML;
            }
        }
        /// <summary>
        /// Builds a new disconnect request on every read, carrying the communication reference the
        /// base currently holds.
        /// </summary>
        protected override string DisConnectDocument
        {
            get
            {
                DRASATORDisconnectRequest xmlReq = this.CreateDisconnectRequest(mBO.Kernel.XMLManager);
                xmlReq.CommunicationReference = base.CommunicationReference;
                return xmlReq.XML;
            }
        }
        /// <summary>
        /// Lazily created once; OnConnectResponse reuses this instance for every connect response.
        /// </summary>
        protected DRASATORConnectResponse XmlConnectResponse
        {
            get
            {
                if (this.mConnectResponse == null)
                {
                    this.mConnectResponse = this.CreateConnectResponse(mBO.Kernel.XMLManager);
                }
                return this.mConnectResponse;
            }
        }
        /// <summary>
        /// Cached request object, separate from the new object ConnectDocument creates on each
        /// read.
        /// </summary>
        protected DRASATORConnectRequest XmlConnectRequest
        {
            get
            {
                if (this.mConnectRequest == null)
                {
                    this.mConnectRequest = this.CreateConnectRequest(mBO.Kernel.XMLManager);
                }
                return this.mConnectRequest;
            }
        }
        /// <summary>
        /// Only swaps the reference. LoadDeviceDecription reads the old manager's firmware version
        /// before calling this.
        /// </summary>
        public void SetManager(Manager manager)
        {
            this.mManager = manager;
        }
        /// <summary>
        /// An as-cast, so it is null when the base object's kernel is not the DRASATOR kernel. Most
        /// members here dereference it without checking.
        /// </summary>
        public DRASATOR.DTMLib.Engine.Kernel Kernel
        {
            get
            {
                return this.mBO.Kernel as DRASATOR.DTMLib.Engine.Kernel;
            }
        }
        /// <summary>
        /// Settable from outside. Setting it true makes the next OnConnected enable I/O without a
        /// device check.
        /// </summary>
        public bool DeviceChecked
        {
            get
            {
                return this.mDeviceChecked;
            }
            set
            {
                this.mDeviceChecked = value;
            }
        }
        /// <summary>
        /// Null until OnDeviceTypeCheckedOK has run.
        /// </summary>
        public DeviceDescriptionLoadParameters DescriptionLoadParameters
        {
            get
            {
                return this.mDescriptionLoadParameters;
            }
        }
        protected Protector mReadRequestProtector = new Protector();

        /// <summary>
        /// I/O stays disabled until the device check in OnConnected passes. The JobFinishedEvent
        /// subscription made here is removed in PrepareToRelease.
        /// </summary>
        public OnlineManager(Ixmetia.DTMKit.DTMBObase bo)
            : base(bo)
        {
            base.IOEnabled = false;
            base.JobFinishedEvent += new JobFinishedDelegate(JobFinishedEventHandler);
        }
        /// <summary>
        /// Subscribes to the kernel's set-communication event; PrepareToRelease removes the handler
        /// again. The device type argument is not used.
        /// </summary>
        public override void OnSetDevice(DTMDeviceType devicetype)
        {
            this.Kernel.OnSetCommunicationEvent += new Ixmetia.DTMKit.Engine.OnSetCommunicationDelegate(Kernel_OnSetCommunicationEvent);
        }

        /// <summary>
        /// Decides the kernel's set-communication request. A wrong device gives false. A
        /// consistent, up-to-date description gives true. Otherwise the user's answer to the
        /// matching dialog decides. Each check calls GetDeviceInformation again, so the parent DTM
        /// is looked up and released up to three times.
        /// </summary>
        private bool Kernel_OnSetCommunicationEvent()
        {
            if (this.IsCorrectDeviceConnected())
            {
                if (this.CheckIsDeviceDescriptionConsistent())
                {
                    if (this.CheckDeviceDescriptionIsUpTodate())
                    {
                        return true;
                    }
                    // The dialog asks whether to cancel going online, so OK gives false and Cancel
                    // gives true.
                    return this.AskUserForSetCommunicationCancelDueToDescriptionIsNotUpToDate() != ResultMessageEnum.buttonOk;
                }
                // For an inconsistent description, Yes and No both give true; only Cancel gives
                // false.
                return this.AskUserForSetCommunicationCancelDueToDescriptionIsNotConsistent() != ResultMessageEnum.buttonCancel;
            }
            return false;
        }

        /// <summary>
        /// Gets the device information once and tests the IDevices path, then the communication-DTM
        /// path. GetDeviceInformation fills only one of the two, and the overloads return false for
        /// null, so in practice only one test decides. If GetDeviceInformation fails, the result is
        /// false with no extra warning, because that method reports through OnError itself.
        /// </summary>
        private bool IsCorrectDeviceConnected()
        {
            bool result = false;
            IDevices devices = null;
            ICommDTMInfo2 commDTMInfo = null;
            if (this.GetDeviceInformation(ref devices, ref commDTMInfo))
            {
                if (this.IsCorrectDeviceConnected(devices) || this.IsCorrectDeviceConnected(commDTMInfo))
                {
                    result = true;
                }
                else
                {
                    // Shown only when information was available but no projected device matched.
                    ShowIncorrectDevicesProjected();
                }
            }
            return result;
        }
        /// <summary>
        /// Treats missing load parameters as consistent. Otherwise it asks a new device description
        /// manager whether a description exists for the device's firmware version, variant code and
        /// parameter set.
        /// </summary>
        public bool CheckIsDeviceDescriptionConsistent()
        {
            Parameters parameters = (Parameters)this.mBO.Kernel.Configuration.Parameters;
            DeviceDescriptionLoadParameters descriptionLoadParameters = this.GetDescriptionLoadParameters();
            return descriptionLoadParameters == null || parameters.CreateDeviceDescriptionManager((DTMBO)this.mBO).DeviceDescriptionIsConsistent(descriptionLoadParameters.FirmwareVersion, descriptionLoadParameters.VariantCode, descriptionLoadParameters.ParameterSet);
        }
        /// <summary>
        /// Returns true when the parameters or the load parameters are null. Otherwise it compares
        /// the current DRASATOR manager with the device's load parameters.
        /// </summary>
        public bool CheckDeviceDescriptionIsUpTodate()
        {
            Parameters parameters = (Parameters)this.mBO.Kernel.Configuration.Parameters;
            DeviceDescriptionLoadParameters descriptionLoadParameters = this.GetDescriptionLoadParameters();
            return (parameters == null || descriptionLoadParameters == null || parameters.CreateDeviceDescriptionManager((DTMBO)this.mBO).CheckIsDeviceDescriptionUpToDate(parameters.DRASATORManager, descriptionLoadParameters));
        }
        /// <summary>
        /// Returns null when neither the channel nor the communication DTM could provide device
        /// information.
        /// </summary>
        private DeviceDescriptionLoadParameters GetDescriptionLoadParameters()
        {
            IDevices devices = null;
            ICommDTMInfo2 commDTMInfo = null;
            if (this.GetDeviceInformation(ref devices, ref commDTMInfo))
            {
                return this.GetDeviceDescriptionLoadParameters(devices, commDTMInfo);
            }
            return null;
        }
        /// <summary>
        /// Information dialog with OK/Cancel and OK as default; the caller treats OK as cancelling
        /// the set-communication request.
        /// </summary>
        private ResultMessageEnum AskUserForSetCommunicationCancelDueToDescriptionIsNotUpToDate()
        {
            string resString = this.Localization.GetResString(Config.DefaultResource + "MSG_TEXT_CANCEL_GOING_ONLINE_DUE_DESCRIPTION_NOT_UPTODATE");
            string resString2 = this.Localization.GetResString(Config.DefaultResource + "MSG_TITLE_CANCEL_GOING_ONLINE");
            return this.Kernel.OnQuanevelDialog(resString, resString2, MessageTypesEnum.messageInformation, MessageButtonsEnum.buttonsOkCancel, MessageDefaultEnum.buttonOk);
        }
        /// <summary>
        /// Exclamation dialog with Yes/No/Cancel and Cancel as default; the caller treats only
        /// Cancel as cancelling the request.
        /// </summary>
        private ResultMessageEnum AskUserForSetCommunicationCancelDueToDescriptionIsNotConsistent()
        {
            string resString = this.Localization.GetResString(Config.DefaultResource + "MSG_TEXT_CANCEL_GOING_ONLINE_DUE_DESCRIPTION_INCONSISTENT");
            string resString2 = this.Localization.GetResString(Config.DefaultResource + "MSG_TITLE_CANCEL_GOING_ONLINE");
            return this.Kernel.OnQuanevelDialog(resString, resString2, MessageTypesEnum.messageExclamation, MessageButtonsEnum.buttonsYesNoCancel, MessageDefaultEnum.buttonCancel);
        }

        /// <summary>
        /// Filters the requested list, queues one upload job per remaining parameter, then marks
        /// those values unmodified and signals that job creation is done. The unmodified marking
        /// runs as soon as the jobs are created, not when their responses arrive. The returned job
        /// is the last non-null one, or null.
        /// </summary>
        protected override Job OnUpload(ArrayList parameterList, ParameterDataSet dataSet, bool showProgressBar, bool showProgressWindow, string requestId)
        {
            ArrayList uploadParameters = CreateUploadParameterList(this.Kernel.DRASATORDeviceType, parameterList);
            Job lastJob = CreateUploadJobs(uploadParameters, dataSet, showProgressBar, showProgressWindow, requestId);
            SetUploadParametersToUnmodified(uploadParameters, dataSet);
            OnJobCreationFinished();
            return lastJob;
        }
        /// <summary>
        /// Keeps request order, drops parameters excluded from up/download, and keeps one entry per
        /// global slot and module type. For example, two global parameters at slot 0x10 on
        /// sub-devices of the same module type keep only the first. On different module types, both
        /// are kept. Non-global parameters are never merged.
        /// </summary>
        public static ArrayList CreateUploadParameterList(DRASATOR.DTMLib.DeviceTypes.DRASATORDevice drasatorDevice, ArrayList parameterList)
        {
            ArrayList filteredList = new ArrayList();
            foreach (Parameter parameter in parameterList)
            {
                bool parameterIgnoreWhileUploadWrite = parameter.ExcludeUpDownload;
                if (!parameterIgnoreWhileUploadWrite && !ContainsAlreadyGlobalParameter(drasatorDevice, filteredList, parameter))
                {
                    filteredList.Add(parameter);
                }
            }
            return filteredList;
        }
        /// <summary>
        /// Only global parameters can be duplicates. A listed parameter matches when its slot
        /// address is equal and its sub-device index resolves to the same module type on the
        /// projected device.
        /// </summary>
        public static bool ContainsAlreadyGlobalParameter(DRASATOR.DTMLib.DeviceTypes.DRASATORDevice drasatorDevice, IList parametersToUpload, Parameter parameter)
        {
            if (parameter.Domain == DomainEnum.Global)
            {
                foreach (Parameter parameterInFilteredList in parametersToUpload)
                {
                    if (parameterInFilteredList.SlotAddress == parameter.SlotAddress)
                    {
                        ModuleType moduleTypeProjected = drasatorDevice.GetModuleTypeBySubDeviceIndex(parameter.DeviceAddressIndex);
                        ModuleType moduleTypeInList = drasatorDevice.GetModuleTypeBySubDeviceIndex(parameterInFilteredList.DeviceAddressIndex);
                        if (moduleTypeProjected == moduleTypeInList)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Returns the last job that Upload actually created, so a trailing parameter without a job
        /// does not replace an earlier job.
        /// </summary>
        protected virtual Job CreateUploadJobs(ArrayList uploadParameters, ParameterDataSet dataSet, bool showProgressBar, bool showProgressWindow, string requestId)
        {
            Job lastUploadJob = null;
            foreach (Parameter parameter in uploadParameters)
            {
                Job uploadJob = Upload(parameter, dataSet, showProgressBar, requestId);
                if (uploadJob != null)
                {
                    lastUploadJob = uploadJob;
                }
            }
            return lastUploadJob;
        }
        /// <summary>
        /// Affects only online data sets and writable parameters. Values the data set cannot return
        /// are skipped.
        /// </summary>
        void SetUploadParametersToUnmodified(ArrayList uploadParameters, ParameterDataSet dataSet)
        {
            foreach (Parameter parameter in uploadParameters)
            {
                if (dataSet.IsOnlineData && !parameter.ReadOnly)
                {
                    ParameterValue value = dataSet.Read(parameter);
                    if (value != null)
                    {
                        value.Modified = false;
                    }
                }
            }
        }
        /// <summary>
        /// Splits the request into valid and invalid parameters. When invalid values exist outside
        /// a functions-only download, the user's answer decides the outcome. No creates jobs for
        /// the valid parameters plus a full upload afterwards. Yes or Cancel creates no jobs; for
        /// an offline data set, download-finished is then signalled at once with true.
        /// </summary>
        protected override Job OnDownload(string invokeId, ArrayList parameters, ParameterDataSet dataSet, bool onlyModified, bool showProgress, bool showProgressWindow, string requestId)
        {
            Job lastDownloadJob = null;
            bool downloadJobCreated = false;
            ArrayList invalidParameters = new ArrayList();
            ArrayList validParameters = GetValidDownloadParameters(parameters, dataSet, onlyModified, ref invalidParameters);
            bool doDownload = false;
            bool doUploadOfAllParameters = false;
            // Computed on the unfiltered request, so an empty request counts as functions-only and
            // its invalid values are never shown to the user.
            bool isFunctionsOnlyDownload = IsFunctionsOnlyDownload(parameters);
            if (!isFunctionsOnlyDownload && (invalidParameters.Count > 0))
            {
                // True here means the download is skipped.
                doDownload = ShowInvalidParamsAndAskUserForUploadAfterDownload(invalidParameters, ref doUploadOfAllParameters);
            }
            if (!doDownload)
            {
                // The tracking hook only sees the parameters that passed validation.
                GatherDownloadTrackingInformation(dataSet, validParameters, requestId);
                lastDownloadJob = CreateDownloadJobs(validParameters, dataSet, doUploadOfAllParameters, isFunctionsOnlyDownload, showProgress, showProgressWindow, ref downloadJobCreated,requestId);
            }
            else
            {
                lastDownloadJob = null;
                // For online data no finished event is raised here.
                if (!dataSet.IsOnlineData)
                {
                    this.mBO.Kernel.IDtmEvents.OnDownloadFinished(invokeId, true);
                }
            }
            // In a functions-only download, every valid parameter is a function, and the online
            // ones are marked unmodified right after their jobs are created.
            if (isFunctionsOnlyDownload)
            {
                SetFunctionsToUnmodified(validParameters, dataSet);
            }
            OnJobCreationFinished();
            return lastDownloadJob;
        }

        /// <summary>Called when the jobs of one upload or download are created.</summary>
        protected virtual void OnJobCreationFinished() { }

        /// <summary>
        /// Lets a derived manager note the parameters of a download before its jobs are queued.
        /// </summary>
        protected virtual void GatherDownloadTrackingInformation(ParameterDataSet editDataSet, ArrayList validDownloadParameters, string requestId)
        {
        }

        /// <summary>
        /// Creates one job per parameter and keeps the last non-null one, then lets
        /// TryToCreateAfterDownloadJob attach the follow-up work to that last job. The caller
        /// passes atLeastOneJobCreated as false; this method only ever sets it to true.
        /// </summary>
        protected virtual Job CreateDownloadJobs(ArrayList downloadParameters, ParameterDataSet dataSet, bool doUploadOfAllParameters, bool isFunctionsOnlyDownload, bool showProgress, bool showProgressWindow, ref bool atLeastOneJobCreated, string requestId)
        {
            Job lastDownloadJob = null;
            foreach (Parameter parameter in downloadParameters)
            {
                Job createdJob = Download(parameter, dataSet,requestId);
                if (createdJob != null)
                {
                    atLeastOneJobCreated = true;
                    lastDownloadJob = createdJob;
                }
            }
            // Follow-up work rides on the last job, so it runs after every write of this download
            // has been queued.
            lastDownloadJob = TryToCreateAfterDownloadJob(downloadParameters, dataSet, lastDownloadJob, doUploadOfAllParameters);
            return lastDownloadJob;
        }
        /// <summary>
        /// Does nothing when no job was created. Otherwise it decides three things: whether a full
        /// upload is needed (forced by the caller or requested by any online parameter), which
        /// dependent parameters to re-read when no full upload is needed, and whether a reset is
        /// needed. It attaches them only when at least one applies.
        /// </summary>
        private Job TryToCreateAfterDownloadJob(ArrayList downloadParameters, ParameterDataSet dataSet, Job lastDownloadJob, bool doUploadOfAllParameters)
        {
            if (lastDownloadJob != null)
            {
                // Example: the user answered No to the invalid-values dialog, so a full upload is
                // forced regardless of the parameters' own flags.
                bool doUploadOfAllParametersAfterJobFinished = doUploadOfAllParameters || IsUploadOfAllParametersAfterDownloadRequired(downloadParameters, dataSet);
                ArrayList listWithDependentParametersToUpload = new ArrayList();
                if (!doUploadOfAllParametersAfterJobFinished)
                {
                    // A full upload reads everything anyway, so dependents are collected only when
                    // it is not needed.
                    listWithDependentParametersToUpload = GetDependentUploadParameters(downloadParameters, dataSet);
                }
                // Checked for offline data too, unlike the upload flags.
                bool resetAfterJobFinished = IsResetAfterDownloadRequired(downloadParameters);
                if (resetAfterJobFinished || doUploadOfAllParametersAfterJobFinished || listWithDependentParametersToUpload.Count > 0)
                {
                    // A null result from an override keeps the plain last download job.
                    Job downloadJob = OnAfterJob(lastDownloadJob, resetAfterJobFinished, doUploadOfAllParametersAfterJobFinished, listWithDependentParametersToUpload);
                    if (downloadJob != null)
                    {
                        lastDownloadJob = downloadJob;
                    }
                }
            }
            return lastDownloadJob;
        }

        /// <summary>
        /// Wraps a single function in a list so it is judged by the same rules as a download.
        /// </summary>
        protected bool IsUploadOfAllParametersRequiredAfterFunctionExcution(Parameter function, bool doUploadOfAllParameters, ParameterDataSet dataSet)
        {
            ArrayList downloadParameters = new ArrayList();
            downloadParameters.Add(function);
            return IsUploadOfAllParametersAfterDownloadRequired(downloadParameters, doUploadOfAllParameters, dataSet);
        }
        protected bool IsUploadOfAllParametersAfterDownloadRequired(ArrayList downloadParameters, bool doUploadOfAllParameters, ParameterDataSet dataSet)
        {
            return doUploadOfAllParameters || IsUploadOfAllParametersAfterDownloadRequired(downloadParameters, dataSet);
        }
        /// <summary>
        /// True as soon as one parameter of online data asks for an upload after function execution
        /// or a complete upload after download. Offline values never trigger it. Each parameter
        /// must have a value in the data set, because its DataSetRef is read without a null check.
        /// </summary>
        protected bool IsUploadOfAllParametersAfterDownloadRequired(ArrayList downloadParameters, ParameterDataSet dataSet)
        {
            foreach (Parameter parameter in downloadParameters)
            {
                ParameterValue paramValue = dataSet.Read(parameter);
                if (paramValue.DataSetRef.IsOnlineData)
                {
                    if (parameter.DoUploadAfterFunctionExecuted || parameter.DoCompleteUploadAfterDownload)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// True if any parameter resets after change or after execute; the loop does not stop
        /// early, but that does not change the result.
        /// </summary>
        protected bool IsResetAfterDownloadRequired(ArrayList downloadParameters)
        {
            bool resetNeeded = false;
            foreach (Parameter parameter in downloadParameters)
            {
                if (parameter.ResetAfterChange || parameter.ResetAfterExecute)
                {
                    resetNeeded = true;
                }
            }
            return resetNeeded;
        }
        /// <summary>
        /// Returns an empty list when a full upload is required. Otherwise it returns the
        /// transitive dependents of every online parameter, each added once.
        /// </summary>
        protected ArrayList GetDependentUploadParameters(ArrayList downloadParameters, ParameterDataSet dataSet)
        {
            ArrayList listWithDependentParametersToUpload = new ArrayList();
            if (!IsUploadOfAllParametersAfterDownloadRequired(downloadParameters, dataSet))
            {
                foreach (Parameter parameter in downloadParameters)
                {
                    ParameterValue paramValue = dataSet.Read(parameter);
                    if (paramValue.DataSetRef.IsOnlineData)
                    {
                        CheckForDependentParams(parameter, listWithDependentParametersToUpload);
                    }
                }
            }
            return listWithDependentParametersToUpload;
        }
        /// <summary>
        /// Clears the modified flag on online values only; offline values keep it.
        /// </summary>
        private void SetFunctionsToUnmodified(ArrayList downloadParameters, ParameterDataSet dataSet)
        {
            foreach (Parameter parameter in downloadParameters)
            {
                ParameterValue paramValue = dataSet.Read(parameter);
                if (paramValue.DataSetRef.IsOnlineData)
                {
                    paramValue.Modified = false;
                }
            }
        }

        /// <summary>
        /// Builds the prompt: two resource lines, a blank line, the invalid IDs joined as "P1, P2",
        /// a newline and the closing resource line. No sets doUploadOfAllParameters and returns
        /// false so the download goes ahead. Yes or Cancel returns true, which the caller treats as
        /// skipping the download.
        /// </summary>
        private bool ShowInvalidParamsAndAskUserForUploadAfterDownload(ArrayList invalidParameters, ref bool doUploadOfAllParameters)
        {
            bool doDownload = false;
            System.Text.StringBuilder message = new System.Text.StringBuilder("");
            message.Append(this.Localization.GetResString(Config.DefaultResource + "MSG_TEXT_L1_DOWNLOAD_ONLINE_INVALID_PARAMS")); message.Append("\n");
            message.Append(this.Localization.GetResString(Config.DefaultResource + "MSG_TEXT_L2_DOWNLOAD_ONLINE_INVALID_PARAMS")); message.Append("\n");
            message.Append("\n");
            int i = 0;
            foreach (Parameter parameter in invalidParameters)
            {
                if (i > 0)
                {
                    message.Append(", ");
                }
                message.Append(parameter.ID);
                ++i;
            }
            message.Append(System.Environment.NewLine);
            message.Append(this.Localization.GetResString(Config.DefaultResource + "MSG_TEXT_DOWNLOAD_ONLY_VALID_PARAMS"));
            string text = message.ToString();
            string caption = this.Localization.GetResString(Config.DefaultResource + "MSG_TITLE_DOWNLOAD_START");
            // No is the default button, so simply confirming the dialog downloads the valid
            // parameters and re-reads everything afterwards.
            if (this.mBO.Kernel.OnQuanevelDialog(text, caption, MessageTypesEnum.messageExclamation, MessageButtonsEnum.buttonsYesNoCancel, MessageDefaultEnum.buttonNo) == ResultMessageEnum.buttonNo)
            {
                doUploadOfAllParameters = true;
            }
            else
            {
                doDownload = true;
            }
            return doDownload;
        }
        /// <summary>
        /// Keeps request order. invalidParameters receives only those that reached the value check
        /// and failed it.
        /// </summary>
        protected ArrayList GetValidDownloadParameters(ArrayList parameters, ParameterDataSet dataSet, bool onlyModified, ref ArrayList invalidParameters)
        {
            ArrayList validParameters = new ArrayList();
            foreach (Parameter parameter in parameters)
            {
                if (IsParameterAllowedToDownload(parameter, dataSet, onlyModified, ref invalidParameters))
                {
                    validParameters.Add(parameter);
                }
            }
            return validParameters;
        }
        /// <summary>
        /// The checks run in a fixed order: message-settings functions, the overridable pre-check,
        /// read rights, the exclusion flag, a missing value, the modified filter, then value
        /// validation. Only a failed validation adds the parameter to the invalid list.
        /// </summary>
        private bool IsParameterAllowedToDownload(Parameter parameter, ParameterDataSet dataSet, bool onlyModified, ref ArrayList invalidParameters)
        {
            if (parameter.IsMessageSettingsFunctionParameter)
            {
                return false;
            }
            if (!this.OnBeforeIsParameterAllowedToDownload(parameter))
            {
                return false;
            }
            // Parameters under I/O rights need read rights for the current user's rights to be
            // downloadable.
            if (parameter.IORights && !parameter.ReadRights.Check(mBO.Kernel.UserInformation.Rights))
            {
                return false;
            }
            // The exclusion flag does not apply to functions.
            if (parameter.ExcludeUpDownload && !parameter.IsFunction)
            {
                return false;
            }
            ParameterValue value = dataSet.Read(parameter);
            if (value != null)
            {
                // Tested before validation, so an unmodified invalid value is skipped silently
                // when only modified values are requested.
                if (onlyModified && !value.Modified)
                {
                    return false;
                }
                if (!value.Check())
                {
                    invalidParameters.Add(parameter);
                    return false;
                }
                return true;
            }
            // A parameter without a value in the data set is logged with its slot address in hex
            // and left out; it does not count as invalid.
            string error = string.Format("Error on creating download parameter list. ParameterValue is null for parameter '{0}'({1})", parameter.Name, parameter.SlotAddress.ToString("x"));
            mBO.Kernel.ErrorLogger.Error(error);
            return false;
        }
        /// <summary>
        /// Default pre-check: read-only parameters are not downloaded unless they are functions.
        /// Derived classes can add rules.
        /// </summary>
        protected virtual bool OnBeforeIsParameterAllowedToDownload(Parameter parameter)
        {
            if (parameter.ReadOnly && !parameter.IsFunction)
            {
                return false;
            }
            return true;
        }


        /// <summary>
        /// True for an empty list; it stops at the first parameter that is not a function.
        /// </summary>
        protected bool IsFunctionsOnlyDownload(ArrayList downloadParameters)
        {
            bool isFunctionsOnlyDownload = true;
            foreach (Parameter par in downloadParameters)
            {
                if (!par.IsFunction)
                {
                    isFunctionsOnlyDownload = false;
                    break;
                }
            }
            return isFunctionsOnlyDownload;
        }

        /// <summary>
        /// Collects, recursively, the parameters that depend on p: its explicit dependents and, for
        /// numbers, the parameters behind its minimum, maximum and unit. Errors are reported
        /// through the kernel and swallowed, so the list keeps whatever was added before the
        /// failure.
        /// </summary>
        private void CheckForDependentParams(Parameter p, ArrayList uploadListOfDependentParams)
        {
            try
            {
                if (p.Dependency.DependentParameters.Count > 0)
                {
                    this.AddDependentParamsToUploadList(p.Dependency.DependentParameters, uploadListOfDependentParams);
                }
                ParameterNumber thisParamAsNumber = p as ParameterNumber;
                if (thisParamAsNumber != null)
                {
                    if (thisParamAsNumber.HasMinimum)
                    {
                        this.AddDependentParamsToUploadList(thisParamAsNumber.MinimumRefParams, uploadListOfDependentParams);
                    }
                    if (thisParamAsNumber.HasMaximum)
                    {
                        this.AddDependentParamsToUploadList(thisParamAsNumber.MaximumRefParams, uploadListOfDependentParams);
                    }
                    if (thisParamAsNumber.UnitRefParams.Count > 0)
                    {
                        this.AddDependentParamsToUploadList(thisParamAsNumber.UnitRefParams, uploadListOfDependentParams);
                    }
                }
            }
            catch (Exception ex)
            {
                mBO.Kernel.OnError("Error on checking/adding dependent parameters to upload list!", ex);
            }
        }
        /// <summary>
        /// Each parameter is added before its own dependents are followed, and Contains stops
        /// repeats. Example: if A lists B and B lists A, B is added, then A is added while
        /// following B, and following A stops because B is already present. The parameter that
        /// started the search can end up in the list this way.
        /// </summary>
        private void AddDependentParamsToUploadList(IEnumerable parametersToAdd, ArrayList uploadListOfDependentParams)
        {
            try
            {
                foreach (Parameter parameterAdd in parametersToAdd)
                {
                    if (!uploadListOfDependentParams.Contains(parameterAdd))
                    {
                        uploadListOfDependentParams.Add(parameterAdd);
                        CheckForDependentParams(parameterAdd, uploadListOfDependentParams);
                    }
                }
            }
            catch (Exception ex)
            {
                mBO.Kernel.OnError("Error on adding parameter to upload list of dependent parameters!", ex);
            }
        }
        public static object GetValueInSpecificType(Parameter parameter, string valueAsString)
        {
            ValueParameter valueParam = parameter as ValueParameter;
            if (valueParam != null)
            {
                return Convert.ToDouble(valueAsString);
            }
            if (valueAsString == null)
            {
                valueAsString = string.Empty;
            }
            return valueAsString;
        }
        /// <summary>
        /// Stores the follow-up flags and the dependents list on the job's CustomObject, replacing
        /// whatever was there, and returns the same job.
        /// </summary>
        protected virtual Job OnAfterJob(Job job, bool resetAfter, bool doUploadOfAllParameters, ArrayList uploadListOfDependentParams)
        {
            job.CustomObject = new DRASATORJob(resetAfter, doUploadOfAllParameters, uploadListOfDependentParams);
            return job;
        }

        /// <summary>
        /// Default: no job is a file upload.
        /// </summary>
        protected virtual bool CheckIsFileUpload(Job job)
        {
            return false;
        }
        /// <summary>
        /// Returns false when the response XML cannot be loaded. File uploads count as success
        /// without the error check. Otherwise OnParamUploadFinished runs only for an error-free
        /// response.
        /// </summary>
        protected override bool OnUploadFinished(string _xmldoc, Job job)
        {
            if (!XmlResponse.Load(_xmldoc))
            {
                return false;
            }

            if (CheckIsFileUpload(job))
                return true;

            bool retVal = this.IsUploadOrDownloadSucceeded(job, true);
            if (retVal)
            {
                this.OnParamUploadFinished(job);
            }
            return retVal;
        }
        /// <summary>
        /// Same as the upload path, except OnAfterTransactionResponse runs after every loaded
        /// response, including ones carrying error text.
        /// </summary>
        protected override bool OnDownloadFinished(string xmldoc, Job job)
        {
            if (!this.XmlResponse.Load(xmldoc))
            {
                return false;
            }
            bool retVal = this.IsUploadOrDownloadSucceeded(job, false);
            if (retVal)
            {
                this.OnParamDownloadFinished(job);
            }
            this.OnAfterTransactionResponse(job, xmldoc);
            return retVal;
        }
        /// <summary>Called after each download response, e.g. to run the follow-up of its DRASATORJob.</summary>
        protected virtual void OnAfterTransactionResponse(Job job, string xmldoc) { }
        /// <summary>
        /// Needs the job object to be the ParameterValue that was transferred; anything else is
        /// logged and counts as failure. Any error text in the response is reported and counts as
        /// failure.
        /// </summary>
        protected virtual bool IsUploadOrDownloadSucceeded(Job job, bool isUpload)
        {
            ParameterValue parameterValue = job.Object as ParameterValue;
            if (parameterValue == null)
            {
                this.LogAndAssertObjectOfJobCastingError();
                return false;
            }

            // The response was loaded just before by the caller, so this reads the current job's
            // result.
            DRASATORTransactionResponse response = (DRASATORTransactionResponse)this.XmlResponse;
            if (response.ErrorInfo != null && response.ErrorInfo.Length > 0)
            {
                Parameter parameter = parameterValue.ParameterRef;
                string label = "";
                // Example: ID "P1", slot address 26, name "Speed" gives the quoted label
                // "P1(1a):Speed", with the slot shown in hex.
                if (parameter != null)
                    label += "\"" + parameter.ID + "(" + parameter.SlotAddress.ToString("x") + "):" + parameter.Name + "\"";

                this.HandleUpDownloadError(response.ErrorInfo, label, isUpload);
                return false;
            }
            return true;
        }

        /// <summary>
        /// After a failed upload the configuration's data set is marked invalid-modified; a failed
        /// download only shows the message.
        /// </summary>
        protected void HandleUpDownloadError(string errorInfo, string label, bool isUpload)
        {
            this.ShowUpDownloadErrorMessage(label, isUpload, errorInfo);
            if (isUpload)
            {
                this.mBO.Kernel.Configuration.Parameters.DataSetState = DataSetState.InvalidModified;
            }
        }
        /// <summary>
        /// The resource text receives the label and the device's error text as its two format
        /// arguments.
        /// </summary>
        private void ShowUpDownloadErrorMessage(string label, bool isUpload, string errorInfo)
        {
            string resID = isUpload ? "ERR_TEXT_UPLOAD_FAILED" : "ERR_TEXT_DOWNLOAD_FAILED";
            this.mBO.Kernel.OnError(this.Localization.GetResString(Config.DefaultResource + resID, new object[] { label, errorInfo }));
        }

        /// <summary>
        /// Passes on the job object, which may be null if it is not a ParameterValue; the overload
        /// below handles that case.
        /// </summary>
        protected virtual void OnParamDownloadFinished(Job job)
        {
            ParameterValue parameterValue = job.Object as ParameterValue;
            this.OnParamDownloadFinished(parameterValue);
        }
        /// <summary>
        /// A null value is only logged; no event is raised.
        /// </summary>
        protected void OnParamDownloadFinished(ParameterValue parameterValue)
        {
            if (parameterValue != null)
            {
                RaiseOnInstanceParameterChangedEvent(parameterValue);
            }
            else
            {
                this.LogAndAssertObjectOfJobCastingError();
            }
        }
        /// <summary>
        /// Raises the instance-changed event only while the value's data set is in the
        /// modified-value state.
        /// </summary>
        protected void RaiseOnInstanceParameterChangedEvent(ParameterValue parameterValue)
        {
            if (parameterValue.DataSetRef.DataSourceState == DataSourceState.ModifiedValue)
            {
                parameterValue.OnInstanceParameterChanged(new ParameterChangedEventArgs(ChangeElement.InstanceValueChanged, parameterValue.ParameterRef, parameterValue.Value));
            }
        }
        /// <summary>
        /// Only writes to the error log; nothing is thrown or asserted.
        /// </summary>
        protected void LogAndAssertObjectOfJobCastingError()
        {
            string error = "objectOfJob casting error in OnlineManager should never happen! Check upload/download request creation and upload/download response handling.";
            this.mBO.Kernel.ErrorLogger.Error(error);
        }
        /// <summary>
        /// Every connection of this manager uses the HighLeveGuid protocol id.
        /// </summary>
        protected override string ProtocolId
        {
            get
            {
                return ProtocolGuids.HighLeveGuid.ToString();
            }
        }
        /// <summary>
        /// Loads the reply into the cached connect response, reports the communication error
        /// through the kernel when the connect failed, and returns the reference either way.
        /// </summary>
        protected override string OnConnectResponse(string xmldoc, out bool connectSucceeded)
        {
            DRASATORConnectResponse response = this.XmlConnectResponse;
            // The cached object is reused, so reference and error are cleared before Load so that
            // an earlier connect's values cannot remain.
            response.CommunicationReference = null;
            response.CommunicationError = "";
            response.Load(xmldoc);
            if (IsConnectSucceeded(response))
            {
                connectSucceeded = true;
            }
            else
            {
                mBO.Kernel.OnError(string.Format(this.Localization.GetResString(Config.DefaultResource + "ERR_TEXT_CONNECT_RESPONSE_ERROR"), response.CommunicationError));
                connectSucceeded = false;
            }
            return response.CommunicationReference;
        }
        protected virtual bool IsConnectSucceeded(Communication connectResponseDocument)
        {
            DRASATORConnectResponse response = connectResponseDocument as DRASATORConnectResponse;
            // An empty or missing CommunicationError means success. A document that is not a
            // DRASATORConnectResponse would throw NullReferenceException here.
            return (response.CommunicationError == null || response.CommunicationError.Length < 1);
        }

        /// <summary>
        /// Clears the device check so the next connection verifies the device again, and cancels
        /// the base's pending jobs.
        /// </summary>
        protected override bool OnDisConnected(string xmldoc)
        {
            this.mDeviceChecked = false;
            base.Cancel();
            return true;
        }
        /// <summary>
        /// The first connection runs the device check, which decides whether I/O is enabled. A
        /// later connection with the device already checked enables I/O directly. Progress
        /// registration runs in both cases.
        /// </summary>
        protected override void OnConnected()
        {
            if (!mDeviceChecked)
            {
                this.CheckDevice();
            }
            else
            {
                base.IOEnabled = true;
            }
            this.RegisterForProgressBarPerformValueEvent();
        }
        protected virtual void RegisterForProgressBarPerformValueEvent()
        {
        }
        protected virtual void JobFinishedEventHandler(Job job, ParameterDataSet dataSet, string xmlResponseDoc)
        {
        }
        /// <summary>
        /// Removes both subscriptions made in the constructor and in OnSetDevice. Removing with a
        /// new delegate instance works because delegates with the same target and method compare
        /// equal.
        /// </summary>
        public override void PrepareToRelease()
        {
            base.JobFinishedEvent -= new JobFinishedDelegate(JobFinishedEventHandler);
            this.Kernel.OnSetCommunicationEvent -= new Ixmetia.DTMKit.Engine.OnSetCommunicationDelegate(Kernel_OnSetCommunicationEvent);
        }

        /// <summary>
        /// Disables I/O first. On a wrong device it reports the error, makes every parameter of the
        /// current manager read-only and leaves I/O disabled. On the right device,
        /// OnDeviceTypeCheckedOK loads the matching description and re-enables I/O.
        /// </summary>
        private void CompleteDeviceIdentficationCheck()
        {
            base.IOEnabled = false;
            if (!this.CheckDeviceType())
            {
                this.Kernel.OnError(this.Localization.GetResString(Config.DefaultResource + "ERR_TEXT_UPLOAD_BAD_DEVICE_TYPE"));
                // Makes every parameter read-only, so no values can be edited for the wrong
                // device.
                foreach (Ixmetia.DTMKit.DeviceDescription.Parameter parameter in mManager.Parameters)
                {
                    parameter.ReadOnly = true;
                }
                this.mDeviceChecked = false;
            }
            else
            {
                this.OnDeviceTypeCheckedOK();
                this.mDeviceChecked = true;
            }
        }
        /// <summary>
        /// Reads the device's load parameters and loads the matching description. Failures are
        /// caught: an inconsistent description is only logged, and any other error is shown and
        /// logged. The finally block always enables I/O, reports the device online and refreshes
        /// functions and parameters, even when loading failed.
        /// </summary>
        protected void OnDeviceTypeCheckedOK()
        {
            try
            {
                IDevices devices = null;
                ICommDTMInfo2 commDTMInfo = null;
                if (this.GetDeviceInformation(ref devices, ref commDTMInfo))
                {
                    this.mDescriptionLoadParameters = GetDeviceDescriptionLoadParameters(devices, commDTMInfo);
                    if (!LoadDeviceDecription(mDescriptionLoadParameters))
                    {
                        // Raised when the load parameters are null, which happens when there is no
                        // HMI and the one-to-one hook returns null.
                        throw new Exception("Couldn't load the devicedesription.");
                    }
                }
                else
                {
                    throw new Exception("No device information available.");
                }
            }
            catch (Exception ex)
            {
                if (ex is DeviceDescriptionInconsistenceException)
                {
                    this.mBO.Kernel.ErrorLogger.Error(ex.Message, ex);
                }
                else
                {
                    this.mBO.Kernel.OnQuanevelWarningDialog(ex.Message, "Error");
                    this.mBO.Kernel.ErrorLogger.Error(ex.Message, ex);
                }
            }
            finally
            {
                base.IOEnabled = true;
                base.OnOnlineStateChanged(this.mBO.Kernel.Systemtag, true);
                this.mBO.Kernel.Functions.Changed();
                this.mBO.Kernel.Parameters.OnParametersChanged("<FDT/>");
            }
        }
        /// <summary>
        /// Three cases. With IDevices and an HMI, the HMI device at index 247 supplies firmware,
        /// variant and parameter set. With IDevices and no HMI, the overridable one-to-one hook
        /// supplies them. Otherwise the communication DTM info supplies them. With neither, an
        /// empty set is returned. If the HMI exists but that device is not an IDeviceHmi, the new
        /// object comes back unfilled.
        /// </summary>
        private DeviceDescriptionLoadParameters GetDeviceDescriptionLoadParameters(DRASATOR.IDTMLib.DeviceInformation.IDevices deviceInformation, ICommDTMInfo2 commDtmInfo)
        {
            DeviceDescriptionLoadParameters descriptionLoadParameters = new DeviceDescriptionLoadParameters();
            if (deviceInformation != null)
            {
                if (deviceInformation.HmiExists)
                {
                    IDeviceHmi hmiDevice = deviceInformation.GetDevice(247) as IDeviceHmi;
                    if (hmiDevice != null)
                    {
                        descriptionLoadParameters.InformationAvailable = true;
                        descriptionLoadParameters.FirmwareVersion = hmiDevice.FirmwareVersion;
                        descriptionLoadParameters.ParameterSet = hmiDevice.ParameterSet;
                        descriptionLoadParameters.VariantCode = hmiDevice.VariantCode;
                    }
                }
                // Replaces the object created above with the hook's result, which is null by
                // default.
                if (!deviceInformation.HmiExists)
                {
                    descriptionLoadParameters = this.CreateDeviceDescriptionLoadParametersFor1to1Connection();
                }
            }
            else if (commDtmInfo != null)
            {
                // Same three values, taken from the communication DTM's info instead of the HMI.
                descriptionLoadParameters.InformationAvailable = true;
                descriptionLoadParameters.FirmwareVersion = commDtmInfo.FirmwareVersion;
                descriptionLoadParameters.ParameterSet = commDtmInfo.ParameterSet;
                descriptionLoadParameters.VariantCode = commDtmInfo.VariantCode;
            }
            return descriptionLoadParameters;
        }
        /// <summary>
        /// Default returns null, which LoadDeviceDecription treats as failure and the consistency
        /// and up-to-date checks treat as passing.
        /// </summary>
        protected virtual DeviceDescriptionLoadParameters CreateDeviceDescriptionLoadParametersFor1to1Connection()
        {
            return null;
        }
        /// <summary>
        /// Returns true when the communication channel itself offers IDevices; commDtmInfo is then
        /// left as passed in (null at every call site here). Otherwise it asks the parent
        /// communication DTM for its info on the pump-control channel and returns true only if that
        /// is an ICommDTMInfo2. Missing interfaces are reported through OnError.
        /// </summary>
        private bool GetDeviceInformation(ref IDevices deviceInformation, ref ICommDTMInfo2 commDtmInfo)
        {
            deviceInformation = this.mBO.Kernel.IFdtCommunication as IDevices;
            if (deviceInformation == null)
            {
                // The parent DTM is found through the topology by the system tag.
                string parentDtmPath = this.mBO.Kernel.TopologyManager.GetSystemTagParentDtm(this.mBO.Kernel.Systemtag);
                Jigfdt.Fdt100.IDtm parentDtmIfc = this.mBO.Kernel.TopologyManager.GetDtmForSystemTag(parentDtmPath);
                try
                {
                    ICommDTM commDtmIfc = parentDtmIfc as ICommDTM;
                    if (commDtmIfc == null)
                    {
                        this.mBO.Kernel.OnError("The Comm-DTM doesn't implement the interface 'ICommDTM' or and the channel doesn't implement the interface 'IDevices'.");
                    }
                    else
                    {
                        // Category 1 is passed as is to GetInfo together with the pump-control
                        // channel index.
                        int category = 1;
                        commDtmInfo = (commDtmIfc.GetInfo(category, Config.PUMP_CONTROL_CHANNEL_INDEX) as ICommDTMInfo2);
                        if (commDtmInfo == null)
                        {
                            this.mBO.Kernel.OnError("The Comm-DTM doesn't implement the interface 'ICommDTMInfo2'.");
                        }
                        else
                        {
                            return true;
                        }
                    }
                }
                finally
                {
                    // Runs on every path, so the parent DTM obtained from the topology manager is
                    // always released again.
                    this.mBO.Kernel.TopologyManager.ReleaseDtmForSystemTag(parentDtmPath);
                }
            }
            else
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Checks each enabled projected sub-device against the connected bus and collects a line
        /// for each one that is missing. True only when none is missing. For a level-control family
        /// the result is false without the topology error; otherwise the collected lines are
        /// reported under the invalid-topology text. The information is used through IDevices3.
        /// </summary>
        private bool IsCorrectDeviceConnected(IDevices deviceInformation)
        {
            StringBuilder buildErrorMessage = new StringBuilder();
            if (deviceInformation != null)
            {
                int correctSubDevicesCounter = 0;
                int enabledSubDevicesCounter = 0;
                foreach (DRASATORSubDevice subDevice in this.Kernel.DRASATORDeviceType.SubDevices)
                {
                    if (!subDevice.IsEnabled)
                        continue;
                    int busId = this.GetBusId(subDevice);
                    // The product id is passed only when the sub-device asks for it; otherwise an
                    // empty string is passed.
                    string productId = (subDevice.CheckAlsoProductIdForIdentification ? subDevice.ProductId : "");
                    int deviceId = (int)subDevice.DeviceTypesId;
                    // On the Modbus protocol the device id is passed as -1. GetHmiTypeDeviceId(-1)
                    // then gives -2, so no second attempt follows.
                    if (Kernel.DRASATORDeviceType.DeviceProtocol == IDTMLib.DeviceInformation.DeviceProtocolType.DrasatorModbus)
                    {
                        deviceId = -1;
                    }

                    // The id is tried first as projected and then, when one exists, as the
                    // matching HMI id.
                    if (((IDevices3)deviceInformation).CheckIsDeviceConnected(subDevice.ModuleType, subDevice.HmiType, subDevice.FieldbusModuleType, deviceId, productId, busId))
                    {
                        correctSubDevicesCounter++;
                    }
                    else
                    {
                        // Only the two drive types have an HMI id; every other id gives -2, which
                        // the > 0 test skips.
                        int hmiDeviceID = GetHmiTypeDeviceId(deviceId);
                        if (hmiDeviceID > 0 && ((IDevices3)deviceInformation).CheckIsDeviceConnected(subDevice.ModuleType, subDevice.HmiType, subDevice.FieldbusModuleType, hmiDeviceID, productId, busId))
                        {
                            correctSubDevicesCounter++;
                        }
                        else
                        {
                            string errorMessage = string.Empty;
                            errorMessage = Localization.GetResString(Config.DefaultResource + "ERROR_TEXT_DEVICE_NOT_CONNECTED", busId, ((int)subDevice.DeviceTypesId).ToString("x"));
                            buildErrorMessage.Append(errorMessage + System.Environment.NewLine);
                        }
                    }
                    enabledSubDevicesCounter++;
                }
                if (buildErrorMessage.Length == 0)
                {
                    return true;
                }
                // The missing-device lines are built but not shown for this family.
                if (Kernel.DRASATORDeviceType.DeviceFamily == DeviceTypes.DeviceFamily.LevelControl)
                {
                    return false;
                }
                string errorInvalidTopology = Localization.GetResString(Config.DefaultResource + "ERROR_TEXT_INVALID_TOPOLOGY");
                this.Kernel.OnError(errorInvalidTopology + System.Environment.NewLine + buildErrorMessage.ToString());
            }
            return false;
        }
        /// <summary>
        /// Compares only the first projected sub-device. It accepts the reported ID when it equals
        /// the device id or its HMI id. A reported ID of -1 instead falls back to a
        /// case-insensitive product-id comparison, but only when the sub-device asks for that.
        /// </summary>
        private bool IsCorrectDeviceConnected(ICommDTMInfo info)
        {
            if (info != null)
            {
                DRASATORSubDevice mainDevice = Kernel.DRASATORDeviceType.SubDevices[0];
                int currentMainDeviceId = info.ID;
                if (currentMainDeviceId == (int)mainDevice.DeviceTypesId || currentMainDeviceId == GetHmiTypeDeviceId((int)mainDevice.DeviceTypesId))
                {
                    return true;
                }
                // Example: info.ID -1, projected product id "ab12", reported "AB12" gives a match.
                if (currentMainDeviceId == -1 && mainDevice.CheckAlsoProductIdForIdentification)
                {
                    string productId = info.ProductID;
                    string projectedProductId = mainDevice.ProductId;
                    if (string.Compare(productId, projectedProductId, true) == 0)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Maps the two drive ids to their HMI ids and returns -2 for any other id.
        /// </summary>
        private int GetHmiTypeDeviceId(int dtmId)
        {
            switch (dtmId)
            {
                case (int)DeviceTypesId.LevelControlDrive:
                    return (int)DeviceTypesId.LevelControlHMI;
                case (int)DeviceTypesId.HebeanlageAdvancedDrive:
                    return (int)DeviceTypesId.HebeanlageAdvancedHMI;
                default:
                    return -2;
            }
        }
        /// <summary>
        /// The HMI of a pump drive is addressed by its CAN id; any other sub-device by its user id.
        /// </summary>
        private int GetBusId(DRASATORSubDevice subDevice)
        {
            if (subDevice.Address.IsHmiOfPumpDrive)
            {
                return subDevice.Address.CanId;
            }
            return subDevice.Address.UserId;
        }
        /// <summary>
        /// Returns false only for null load parameters. When the current description is not up to
        /// date for the device, it loads a new manager, installs it both in the configuration and
        /// here, tells the user about the old and new firmware version, and closes any open GUI
        /// functions.
        /// </summary>
        protected virtual bool LoadDeviceDecription(DeviceDescriptionLoadParameters descriptionLoadParameters)
        {
            if (descriptionLoadParameters != null)
            {
                Parameters params1 = this.mBO.Kernel.Configuration.Parameters as Parameters;
                DeviceDescriptionManager ddManager = params1.CreateDeviceDescriptionManager((DTMBO)this.mBO);
                if (!ddManager.CheckIsDeviceDescriptionUpToDate(this.mManager, descriptionLoadParameters))
                {
                    Manager newManager = CreateNewManager();
                    ddManager.LoadDeviceDescriptionForConnectedDevice(newManager, descriptionLoadParameters, params1.DRASATORManager);
                    ((Ixmetia.DTMKit.DeviceDescription.Parameters)this.mBO.Kernel.Configuration.Parameters).SetManager(newManager);
                    // Read before SetManager replaces mManager, so the message shows the old
                    // description's version next to the device's version.
                    string version1 = this.mManager.DeviceDescriptionFirmwareVersion;
                    this.SetManager(newManager);
                    string version2 = descriptionLoadParameters.FirmwareVersion;
                    string message = string.Format(this.Localization.GetResString(Config.DefaultResource + "MSG_TEXT_CONNECTING_DIFF_STRUCTURE"), version1, version2);
                    string caption = this.Localization.GetResString(Config.DefaultResource + "MSG_TITLE_CONNECTING_DIFF_STRUCTURE");
                    this.mBO.Kernel.OnQuanevelInfoDialog(message, caption);
                    // Open GUI functions were built on the replaced manager, so all of them are
                    // asked to close.
                    if (this.mBO.Kernel.Configuration.Functions.OpenedGUIFunctions.Count > 0)
                    {
                        this.mBO.Kernel.DtmFunctions.CloseAllGUIRequest();
                    }
                }
                return true;
            }
            return false;
        }
        /// <summary>
        /// Warns the user, then queues the disconnect on the thread pool, so it runs on a pool
        /// thread instead of inside the device check's call stack.
        /// </summary>
        private void HandleDtmIdIsNotEqualToDeviceId()
        {
            ShowIncorrectDevicesProjected();
            ThreadPool.QueueUserWorkItem(DoDisconnect);
        }
        protected virtual void ShowIncorrectDevicesProjected()
        {
            mBO.Kernel.OnQuanevelWarningDialog(this.Localization.GetResString(Config.DefaultResource + "MSG_DTM_ID_NOT_DEVICE_ID_WARNING_TEXT"),
                this.Localization.GetResString(Config.DefaultResource + "MSG_DTM_ID_NOT_DEVICE_ID_WARNING_TITLE"));
        }
        /// <summary>
        /// Does nothing when the kernel offers no extension plug-in callback.
        /// </summary>
        private void DoDisconnect(object state)
        {
            IExtensionPlugInCallback callbackExtensionPlugInDeviceDtm = this.Kernel.ExtensionPlugInCallback;
            if (callbackExtensionPlugInDeviceDtm != null)
            {
                callbackExtensionPlugInDeviceDtm.Disconnect();
            }
        }
        /// <summary>
        /// With a plug-in callback, the DTM state is set back to communication-set and the failure
        /// is handled one second later by the timer. Without one, the base handling runs at once.
        /// </summary>
        protected override void OnAfterConnectFailed()
        {
            IExtensionPlugInCallback callbackExtensionPlugInDeviceDtm;
            if (this.mBO.Kernel as DRASATOR.DTMLib.Engine.Kernel != null &&
                (callbackExtensionPlugInDeviceDtm = (this.mBO.Kernel as DRASATOR.DTMLib.Engine.Kernel).ExtensionPlugInCallback) != null)
            {
                this.mBO.Kernel.SetDTMStateExternal(DTMState.CommunicationSet);
                // Interval in milliseconds: one second.
                this.mDelayTimer.Interval = 1000.0;
                this.mDelayTimer.Elapsed += new ElapsedEventHandler(this.DelayTimerTimeElapsedEventhandler);
                this.mDelayTimer.Start();
            }
            else
            {
                base.OnAfterConnectFailed();
            }
        }
        /// <summary>
        /// Detaches and stops the timer first so one failure is handled once. The callback is
        /// fetched again, because it may have gone away during the delay.
        /// </summary>
        private void DelayTimerTimeElapsedEventhandler(object sender, ElapsedEventArgs e)
        {
            this.mDelayTimer.Elapsed -= new ElapsedEventHandler(this.DelayTimerTimeElapsedEventhandler);
            this.mDelayTimer.Stop();
            this.mDelayTimer.Interval = double.PositiveInfinity;
            IExtensionPlugInCallback callbackExtensionPlugInDeviceDtm;
            if (this.mBO.Kernel as DRASATOR.DTMLib.Engine.Kernel != null &&
                (callbackExtensionPlugInDeviceDtm = (this.mBO.Kernel as DRASATOR.DTMLib.Engine.Kernel).ExtensionPlugInCallback) != null)
            {
                this.HandleConnectFailure(callbackExtensionPlugInDeviceDtm);
            }
        }
        /// <summary>
        /// Disconnects first, then asks whether to retry. Yes connects again, No reports the device
        /// offline.
        /// </summary>
        protected void HandleConnectFailure(IExtensionPlugInCallback callbackExtensionPlugInDeviceDtm)
        {
            callbackExtensionPlugInDeviceDtm.Disconnect();
            string caption = this.Localization.GetResString(Config.DefaultResource + "MSG_TITLE_HANDLE_CONNECT_FAILURE");
            string text = this.Localization.GetResString(Config.DefaultResource + "MSG_TEXT_HANDLE_CONNECT_FAILURE");
            if (this.mBO.Kernel.OnQuanevelDialog(text, caption, MessageTypesEnum.messageExclamation, MessageButtonsEnum.buttonsYesNo, MessageDefaultEnum.buttonYes) == ResultMessageEnum.buttonYes)
            {
                callbackExtensionPlugInDeviceDtm.Connect();
            }
            else
            {
                base.OnOnlineStateChanged(this.mBO.Kernel.Systemtag, false);
            }
        }

        /// <summary>
        /// Virtual entry point that OnConnected calls for the first check of a connection.
        /// </summary>
        public virtual void CheckDevice()
        {
            this.CompleteDeviceIdentficationCheck();
        }
        /// <summary>
        /// Same device comparison as the set-communication check. A mismatch warns and queues a
        /// disconnect. Missing device information just gives false, since GetDeviceInformation
        /// already reported it.
        /// </summary>
        protected virtual bool CheckDeviceType()
        {
            bool result = false;
            IDevices devices = null;
            ICommDTMInfo2 commDTMInfo = null;
            if (this.GetDeviceInformation(ref devices, ref commDTMInfo))
            {
                if (this.IsCorrectDeviceConnected(devices) || this.IsCorrectDeviceConnected(commDTMInfo))
                {
                    result = true;
                }
                else
                {
                    // The topology error from IsCorrectDeviceConnected may already have been shown
                    // before this warning.
                    HandleDtmIdIsNotEqualToDeviceId();
                }
            }
            return result;
        }
        /// <summary>
        /// Requests are logged with their own XML document and the cyclic flag.
        /// </summary>
        protected override void LogFdtTransactionRequest(Job job, bool isCyclicalUpload)
        {
            this.LogFdtTransaction(job, job.xmldoc, isCyclicalUpload, true);
        }
        protected override void LogFdtTransactionResponse(Job job, string xmldoc)
        {
            this.LogFdtTransaction(job, xmldoc, false, false);
        }
        /// <summary>
        /// Logs only cyclic reads, downloads and function executions, with the slot address in hex
        /// or the function code. All other job types return without logging. Errors while
        /// formatting are caught and logged instead of propagating into the transaction.
        /// </summary>
        private void LogFdtTransaction(Job job, string xmldoc, bool isCyclicalUpload, bool isRequest)
        {
            try
            {
                string commandInfo = "internalId/FunctionCode=N/A";
                // Example request line: "Pump1 (Down)request: invokeId=7 isCyclical=False,
                // internalId=0x1a, fdtXml=<…>".
                switch (job.Type)
                {
                    case Job.JobType.UploadReadCyclical:
                    case Job.JobType.Down:
                        {
                            ParameterValue paramValue = job.Object as ParameterValue;
                            if (paramValue != null)
                                commandInfo = "internalId=0x" + paramValue.ParameterRef.SlotAddress.ToString("x");
                        }
                        break;
                    case Job.JobType.ExecuteFunction:
                        {
                            DeviceFunction functionBlock = job.Object as DeviceFunction;
                            if (functionBlock != null)
                                commandInfo = "functionCode=" + functionBlock.FunctionCodeAsInt;

                        }
                        break;
                    // HmiOpenGui and any other type fall through to return, so nothing is logged
                    // for them.
                    case Job.JobType.HmiOpenGui:
                    default:
                        return;
                }
                if (isRequest)
                {
                    this.mBO.FdtLogger.Info(string.Format("{0} ({1})request: invokeId={2} isCyclical={3}, {4}, fdtXml={5}",
                        this.mBO.Kernel.DeviceName, job.Type, job.invokeId, isCyclicalUpload, commandInfo, xmldoc));
                }
                else
                {
                    this.mBO.FdtLogger.Info(string.Format("{0} ({1})response: invokeId={2}, {3}, fdtXml={4}",
                        this.mBO.Kernel.DeviceName, job.Type, job.invokeId, commandInfo, xmldoc));
                }
            }
            catch (InvalidCastException icEx)
            {
                LogFdtTransactionLoggingError("InvalidCastException", icEx, isRequest, job, xmldoc);
            }
            catch (Exception ex)
            {
                LogFdtTransactionLoggingError("Exception", ex, isRequest, job, xmldoc);
            }
        }
        /// <summary>
        /// Writes the failure to the error log and still emits an FDT log line, using placeholders
        /// when the job is null and "N/A" when its object is not a parameter value.
        /// </summary>
        private void LogFdtTransactionLoggingError(string exceptionType, Exception ex, bool isRequest, Job job, string xmldoc)
        {
            string requestOrResponse = isRequest ? "request" : "response";

            string invokeId = job != null ? job.invokeId : "job == null->no invokeId";
            string fdtDoc = job != null ? xmldoc : "job == null->no fdt document";
            string jobType = job != null ? job.Type + " ERROR" : "ERROR->job == null";
            string internalID = "N/A";
            if (job != null && job.Object is ParameterValue)
            {
                internalID = (job.Object as ParameterValue).ParameterRef.SlotAddress.ToString("x");
            }

            this.mBO.Kernel.ErrorLogger.Error(string.Format(exceptionType + " on logging Fdt transaction" + requestOrResponse + " for job with invokeId '{0}'. Fdt document = {1}", invokeId, fdtDoc), ex);
            this.mBO.FdtLogger.Info(string.Format("{0} ({1}){2}: invokeId={3}, internalId={4}, fdtXml={5}",
                this.mBO.Kernel.DeviceName, jobType, requestOrResponse, invokeId, internalID, fdtDoc));
        }

        /// <summary>
        /// Shows the wait dialog only for a positive wait time, then uploads the given parameters
        /// under a new GUID as invoke id with the progress flag set.
        /// </summary>
        public void DoUploadAfterLastJobFinished(ArrayList paramUploadList, ParameterDataSet dataSet)
        {
            var time = this.WaitTimeBeforeReloadData;
            if (time > 0)
                WaitForm.ShowWaitBeforeUploadDialog(this.mBO.Kernel.Localization, this.mBO.Kernel.LanguageId, TimeSpan.FromMilliseconds(time));

            this.Upload(Guid.NewGuid().ToString(), paramUploadList, dataSet, true);
        }

        /// <summary>
        /// Milliseconds to wait before re-reading data; the default 0 skips the wait dialog.
        /// </summary>
        protected virtual int WaitTimeBeforeReloadData
        {
            get
            {
                return 0;
            }
        }


    }
}
