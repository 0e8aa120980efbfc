using System;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using Jigfdt.Fdt100;
using DRASATOR.IDTMLib;
using DRASATOR.IDTMLib.ProgressBar;
using Ixmetia.Common.Localization;
using Ixmetia.IDTMKit.DtmFunctions;
using Ixmetia.IDTMKit.Tracing;
using Ixmetia.DTMKit.Configuration;
using Ixmetia.DTMKit.FDT;
using Ixmetia.DTMKit.Remoting;
using Ixmetia.DTMKit.Trace;
using Ixmetia.DTMKit.XML;
using Manager = Ixmetia.DTMKit.XML.Manager;
using Ixmetia.IDTMKitRemote.Kernel;
using Ixmetia.Common.Remoting;
using RemotingObject = Ixmetia.DTMKit.Remoting.RemotingObject;
using String = System.String;

namespace Ixmetia.DTMKit.Engine
{
    /// <summary>
    /// Provides all functionality of a Device-DTM and offers all abilities to configure a prepared application.
    /// </summary>
    /// <remarks>
    /// The DTM-Kernel shall be created after the configuration of an overall object by using the kerenl-factory. For this reason it can be accessed by using the overall BO of a DTM.
    /// The Kernel provides the most parts of the functionality of a DTM, e.g. access to the dialogs, the communication channles and the handling of parameters. Because of the factory it can be changed for every kind of configured BO in every kind of DTM.
    /// To get the correct boundarys for the given device the kernel can be developed by the user.
    /// </remarks>
    /// <seealso cref="Ixmetia.DTMKit.Engine.KernelConfiguration" />
    public abstract class Kernel : RemotingObject, IDTMTrace, IKernel, ILogging
    {
        #region prepared strings
        public static readonly string ErrorLoggerName = "Kernel.Errors";
        #endregion
        #region defined variables

        /// <summary>
        /// Flag for activating the private dialog.
        /// </summary>
        private bool mPrivateDialogEnabled = true;

        /// <summary>
        /// Memory for use as system fixed information.
        /// </summary>
        private IntPtr mContainerHandle = IntPtr.Zero;

        /// <summary>
        /// Internal reference to the application indepedent Business-Objekt.
        /// </summary>
        private DTMBObase mBO = null;

        /// <summary>
        /// Configuration of the Kernel with all necessary data and objects.
        /// </summary>
        private KernelConfiguration mConfiguration;

        /// <summary>
        /// State of the overall DTM.
        /// </summary>
        private DTMState mState;

        /// <summary>
        /// User is a information object to store all informations of the working user of this dtm.
        /// </summary>
        private UserInformation mUser = new UserInformation(new FDT.AccessRights());

        /// <summary>
        /// Defined string of the instance settings of the kernel.
        /// </summary>
        private string mSystemtag = "";

        /// <summary>
        /// Memory for internal reference to the Topologie-Handler.
        /// </summary>
        private TopologyManager mMyTopologyManager;

        /// <summary>
        /// Memoryposition for the current language-identification.
        /// </summary>
        private int mLanguageId;

        /// <summary>
        ///  Memoryposition for the container-object of the Interfaces Manager.
        /// </summary>
        private Manager mXMLManager;

        /// <summary>
        /// Memoryposition for the container-object of the execution for the DTM.
        /// </summary>
        private IFdtContainer mContainer;

        /// <summary>
        /// Memoryposition for the communication-object of the DTM.
        /// </summary>
        private IFdtCommunication mCommunication = null;

        /// <summary>
        /// Flag for activating the check for remoting.
        /// </summary>
        private bool mRegisterForRemoting = false;

        /// <summary>
        /// True if onPrepareToReleaseCommunication was called. Is set to false on set communication or prepare to release.
        /// </summary>
        private bool mOnPrepareToReleaseCommunication = false;

        #endregion

        #region defined classes
        private bool mCanFunctionExecute = true;
        /// <summary>
        /// Memory for the detail-object for progress handling.
        /// </summary>
        private Progress mProgress = null;

        #endregion

        #region defined events

        /// <summary>
        /// Occurs before switching the state.
        /// </summary>
        /// <param name="newstate">New state of the DTM>.</param>
        public event DTMStateChangedDelegate DTMStateChanged;

        /// <summary>
        /// Occurs on set communication.
        /// </summary>
        public event OnSetCommunicationDelegate OnSetCommunicationEvent;

        /// <summary>
        /// Occurs after 'UserInformation' is updated.
        /// </summary>
        public event EventHandler<UserRightsChangedEventArgs> UserRightsChanged;

        /// <summary>
        /// Memory for the registered trace event handler.
        /// </summary>
        private TraceEventHandler mTraceEvent;

        #endregion

        #region defined properties

        /// <summary>
        /// Gets a value indicating whether ParameterSettings of the connected device shall not be used.
        /// </summary>
        /// <value>
        ///	<c>true</c> if the DTM is loaded by persistence; otherwise, <c>false</c>.
        /// </value>
        public bool IsLoadedByPersistence { get; set; }

        public ParameterChangedEventLogger ParameterChangedLogger => mParameterChangedLogger;
        public KitLogger ErrorLogger => mErrorLogger;

        /// <summary>
        /// Gets or sets the container handle.
        /// </summary>
        public IntPtr ContainerHandle
        {
            get { return mContainerHandle; }
            set { mContainerHandle = value; }
        }

        /// <summary>
        /// Gets the information of the working user.
        /// </summary>
        public UserInformation UserInformation
        {
            get { return mUser; }
        }

        /// <summary>
        /// Gets the configuration of the kernel.
        /// </summary>
        public KernelConfiguration Configuration
        {
            get { return mConfiguration; }
        }

        #endregion
        #region construction
        protected Kernel(DTMBObase bo, KernelConfiguration _configuration, ILocalizationManager localization)
        {
            // Construct runs before the loggers exist, so any error raised through OnError during
            // construction reaches mErrorLogger while it is still null and is lost in the catch
            // path as well.
            Construct(bo, _configuration, localization);
            mErrorLogger = GetLogger(ErrorLoggerName);
            KitLogger kitLogger = GetLogger(mParameterChangedLoggerName);
            mParameterChangedLogger = new ParameterChangedEventLogger(kitLogger);
        }
        #endregion

        #region handling distributed common defined damy in 146=Common2

        private void Construct(DTMBObase bo, KernelConfiguration configuration, ILocalizationManager localization)
        {
            mConfiguration = configuration;

            mUser = CreateFDTUserInformation();
            // A freshly constructed kernel starts in Up; Environment later moves it to NewEnabled
            // only if a derived class has set NewCreated in between, otherwise to Running.
            mState = DTMState.Up;
            mBO = bo;

            mXMLManager = new Manager(localization);
            mXMLManager.OnErrorReceivedEvent += XMLManager_OnErrorReceivedEvent;

            mProgress = new Progress(this);
            // Buildhandler creates missing collections through virtual Make methods and passes
            // mBO, so mBO must be assigned before this call; derived overrides also run before the
            // derived constructor body.
            Buildhandler();
            // The null check on localization comes after Manager and Progress have already been
            // built with it, so a null argument throws only once those objects exist.
            Localization = localization ?? throw new ArgumentNullException(nameof(localization));
        }

        /// <summary>
        /// Gets or sets the localization.
        /// </summary>
        /// <value>
        /// The localization.
        /// </value>
        public ILocalizationManager Localization { get; private set; }

        private void Buildhandler()
        {
            // Each slot is filled only when the configuration left it null, so anything preset in
            // KernelConfiguration takes precedence over the factory methods.
            if (mConfiguration.Information == null)
                mConfiguration.Information = MakeInformation();

            if (mConfiguration.Functions == null)
                mConfiguration.Functions = MakeFunctions();

            if (mConfiguration.Parameters == null)
                mConfiguration.Parameters = MakeParameter();

            if (mConfiguration.Channels == null)
                mConfiguration.Channels = MakeChannels();

            // Persistence reads the BO property, which returns mBO, so it also depends on mBO
            // being set before Buildhandler runs.
            if (mConfiguration.Persistence == null)
                mConfiguration.Persistence = new Persistence(BO);

            if (mConfiguration.DeviceType == null)
                mConfiguration.DeviceType = new DTMDeviceType();
        }

        /// <summary>
        /// Notify the system that the object shall be registered.
        /// </summary>
        /// <remarks>
        /// Only for external dlls.
        /// This function is important if the hosted DTM-IO is running remote.
        /// </remarks>
        /// <seealso cref="Systemtag" />
        public bool RegisterForRemoting
        {
            get
            {
                return mRegisterForRemoting;
            }
            set { mRegisterForRemoting = value; }
        }


        public void OnApplicationClosed(string invokeID)
        {
            // The host callback is queued on a pool thread so the caller returns at once; the
            // invoke ID travels as the state object and is cast back to string.
            ThreadPool.QueueUserWorkItem(OnApplicationClosedThreadFunction, invokeID);
        }

        private void OnApplicationClosedThreadFunction(object invokeID)
        {
            // IDtmEvents is the container cast to IDtmEvents and can be null when no container is
            // set or it lacks that interface.
            IDtmEvents?.OnApplicationClosed(invokeID as string);
        }

        public void CloseRequestActiveX(string invokeId)
        {
            // Same pattern as OnApplicationClosed: the close request is handed to a pool thread
            // and the caller does not wait for it.
            ThreadPool.QueueUserWorkItem(CloseRequestActiveXThreadFunction, invokeId);
        }

        public void CloseRequestActiveXThreadFunction(object invokeId)
        {
            // A container without IFdtActiveX makes the request a silent no-op.
            IFdtActiveX ax = mContainer as IFdtActiveX;
            if (ax != null)
            {
                ax.CloseActiveXControlRequest(invokeId as string);
            }
        }

        public bool OpenActiveXControlRequest(int functionId)
        {
            XMLFunctionCall functioncall = new XMLFunctionCall(XMLManager);
            IFdtActiveX ax = mContainer as IFdtActiveX;

            // Returns false without contacting the host when the container does not support
            // IFdtActiveX; the function id is serialised into the request XML.
            return (ax != null)
                && (functioncall != null)
                && ax.OpenActiveXControlRequest(mSystemtag, functioncall.ToXML(functionId));
        }


        /// <summary>
        /// Configures the device type.
        /// </summary>
        /// <returns>
        /// True if the configuration was correct, else false.
        /// </returns>
        /// <seealso cref="Config(string)" />
        /// <seealso cref="InitNew(string)" />
        internal bool ConfigDevicetype()
        {
            // Every handler learns the device type before the derived kernel gets its say in
            // OnConfigDevicetype.
            foreach (Handler h in mConfiguration.Handlers)
            {
                h.OnSetDevice(DeviceType);
            }

            // Setup the virtual device if used
            if (!OnConfigDevicetype(DeviceType)) return false;

            // Reached only when OnConfigDevicetype accepted the device type.
            return true;
        }
        /// <summary>
        /// Lets each configured handler react once the device type has been loaded; InitNew calls
        /// this before ConfigDevicetype.
        /// </summary>
        internal void OnDeviceTypeLoaded()
        {
            foreach (Handler h in mConfiguration.Handlers)
            {
                h.OnDeviceTypeLoaded(DeviceType);
            }
        }

        /// <summary>
        /// If the device is connected, it is checked whether the device datatype matches the selected device, loaded from a project.
        /// </summary>
        /// <param name="_devtyp"><see cref="Ixmetia.DTMKit.FDT.DTMDeviceType"/></param>
        /// <returns>
        /// True if kernel can state the correct type.
        /// </returns>
        /// <seealso cref="OnInitNew(DTMDeviceType)" />
        public virtual bool OnConfigDevicetype(DTMDeviceType _devtyp)
        {
            // Default accepts any device type; Environment calls this too and ignores the result
            // there.
            return true;
        }

        /// <summary>
        /// Gets the applicationindependend Business-Object.
        /// </summary>
        /// <value>
        /// The BO.
        /// </value>
        public DTMBObase BO
        {
            get
            {
                return mBO;
            }
        }

        #endregion

        #region private message logging
        private void XMLManager_OnErrorReceivedEvent(string errorMessage)
        {
            // Errors reported by the XML manager go through the same path as kernel errors,
            // including the host message or local dialog.
            OnError(errorMessage);
        }

        public void OnWarning(string msg)
        {
            try
            {
                // A logging failure is itself logged on the same logger, so a broken logger can
                // throw out of this catch.
                mErrorLogger.Warn(msg);
            }
            catch (Exception ex)
            {
                mErrorLogger.Error("Kernel.OnWarning failed", ex);
            }
        }

        public void OnError(string msg)
        {
            try
            {
                // The host or dialog is notified first and the log entry written afterwards, so a
                // blocking message box delays the log entry until it is closed.
                HandleErrorLogging(msg);
                mErrorLogger.Error(msg);
            }
            catch (Exception ex)
            {
                mErrorLogger.Error("Kernel.OnError failed", ex);
            }
        }

        ILogging IKernel.Logging
        {
            get
            {
                return this;
            }
        }

        public void OnError(string msg, Exception ex)
        {
            try
            {
                // The prefix is added before notification, so the host or dialog sees "ERROR: "
                // but not the exception text.
                msg = "ERROR: " + msg;
                HandleErrorLogging(msg);

                // Then log it
                if (ex != null)
                    msg = msg + ex.Message + ":" + ex.StackTrace;
                mErrorLogger.Error(msg);
            }
            catch (Exception e)
            {
                mErrorLogger.Error("Kernel.OnError failed", e);
            }
        }

        public void OnFatal(string msg)
        {
            try
            {
                // Fatal messages follow the same order as errors: notify with the prefix first,
                // then write to the log at fatal level.
                msg = "FATAL: " + msg;
                HandleErrorLogging(msg);
                mErrorLogger.Fatal(msg);
            }
            catch (Exception e)
            {
                mErrorLogger.Error("Kernel.OnFatal() failed", e);
            }
        }

        public void OnFatal(string msg, Exception ex)
        {
            try
            {
                msg = "FATAL: " + msg;
                HandleErrorLogging(msg);

                if (ex != null)
                    msg = msg + ex.Message + ":" + ex.StackTrace;
                // The exception is passed to the logger as well as being appended to the text, so
                // its details appear twice in that entry.
                mErrorLogger.Fatal(msg, ex);
            }
            catch (Exception e)
            {
                mErrorLogger.Error("Kernel.OnFatal() failed", e);
            }
        }

        /// <summary>
        /// When the BO is remote-controlled no host message and no dialog are shown; in every case
        /// the BO's error event is raised.
        /// </summary>
        private void HandleErrorLogging(string msg)
        {
            if (!((IBO2)mBO).IsDtmRemoteControlled)
            {
                // The host event sink is preferred; a local message box appears only when there is
                // no sink and private dialogs are enabled.
                if (IDtmEvents != null)
                {
                    IDtmEvents.OnErrorMessage(this.Systemtag, msg);
                }
                else if (this.PrivateDialogEnabled)
                {
                    // This is a modal Windows Forms box and blocks the calling thread until the
                    // user closes it.
                    System.Windows.Forms.MessageBox.Show(msg);
                }
            }
            ((IBOInternal)mBO).RaiseErrorOccurredEvent(msg);
        }

        /// <summary>
        /// Convenience wrapper for an information message with a single OK button.
        /// </summary>
        public void OnQuanevelInfoDialog(string text, string title)
        {
            OnQuanevelDialog(text, title, MessageTypesEnum.messageInformation, MessageButtonsEnum.buttonsOk,
                MessageDefaultEnum.buttonOk);
        }
        /// <summary>
        /// Convenience wrapper for a warning message with a single OK button.
        /// </summary>
        public void OnQuanevelWarningDialog(string text, string title)
        {
            OnQuanevelDialog(text, title, MessageTypesEnum.messageExclamation, MessageButtonsEnum.buttonsOk,
                MessageDefaultEnum.buttonOk);
        }
        public ResultMessageEnum OnQuanevelDialog(string text, string caption, MessageTypesEnum messageType, MessageButtonsEnum messageButtons, MessageDefaultEnum defaultButton)
        {
            // The text is logged before any decision about showing it, so it is recorded even when
            // no dialog appears.
            mErrorLogger.Info("QuanevelDialog message: " + text);
            // A dialog is attempted only for a locally controlled BO with private dialogs enabled;
            // otherwise the text is raised as an error event.
            if (!((IBO2)mBO).IsDtmRemoteControlled && mPrivateDialogEnabled)
            {
                XMLUserMessage sendMessage = new XMLUserMessage(XMLManager);
                sendMessage.Title = caption;
                // Each line-feed separated piece becomes a text line; an empty text still sends a
                // single blank line so the message carries at least one line.
                if (text.Length > 0)
                {
                    // Splitting only on line feed leaves any carriage return at the end of each
                    // piece, e.g. "a\r\nb" becomes "a\r" and "b".
                    string[] tokens = text.Split('\n');
                    foreach (String token in tokens)
                    {
                        sendMessage.TextLines.Add(token);
                    }
                }
                else
                {
                    sendMessage.TextLines.Add(" ");
                }
                sendMessage.MessageType = messageType;
                sendMessage.MessageButtons = messageButtons;
                sendMessage.MessageDefault = defaultButton;

                // When the container lacks IFdtDialog, UserDialog returns the message unchanged,
                // so the result is whatever the message held before sending.
                return UserDialog(sendMessage).ResultMessage;
            }
            else
            {
                ((IBOInternal)mBO).RaiseErrorOccurredEvent(text);
                // Without a dialog the default button is returned as the result by casting one
                // enum to the other, so the two enums must keep matching numeric values.
                return (ResultMessageEnum)defaultButton;
            }
        }

        private XMLUserMessage UserDialog(XMLUserMessage userMessage)
        {
            // The container's answer is loaded back into the same message object, which is how the
            // pressed button reaches the caller.
            IFdtDialog dlg = mContainer as IFdtDialog;
            if (dlg != null)
            {
                string xmlString = dlg.UserDialog(Systemtag, userMessage.XML);
                userMessage.Load(xmlString);
            }

            return userMessage;
        }

        #endregion


        /// <summary>
        /// Shall be called before a state change.
        /// </summary>
        /// <param name="newstate">State of the DTM.</param>
        /// <seealso cref="DTMStateChanged" />
        /// <seealso cref="State" />
        protected virtual void OnStateChanged(DTMState newstate)
        {
            // to be implemented in derived kernel
        }


        /// <summary>
        /// Gets the current state of the DTM > State.
        /// </summary>
        /// <value>
        /// The state.
        /// </value>
        /// <seealso cref="DTMState" />
        /// <seealso cref="DTMStateChanged" />
        public DTMState State
        {
            get
            {
                return mState;
            }
        }

        public void SetDTMStateExternal(DTMState newState) => NewState(newState);

        /// <summary>
        /// Switches the state to a new state.
        /// </summary>
        /// <param name="newstate">New state of the DTM.</param>
        /// <seealso cref="DTMState" />
        /// <seealso cref="DTMStateChanged" />
        public void NewState(DTMState newstate)
        {
            // The field is set before either notification, so overrides and event subscribers
            // already read the new value through State.
            mState = newstate;
            // The derived hook runs before external DTMStateChanged subscribers.
            OnStateChanged(State);
            OnDTMStateChanged(State);
        }

        private void OnDTMStateChanged(DTMState newstate)
        {
            // Subscribers are invoked directly; an exception in one stops the remaining ones and
            // propagates to the caller of NewState.
            if (DTMStateChanged != null)
            {
                DTMStateChanged(newstate);
            }
        }

        /// <summary>
        /// Configures due to the object "XmlDocument" the virtual device, the selection of functions or parameters and puts the overall DTM into the indicated state (Online/Offline).
        /// </summary>
        /// <param name="user">Document of all necessaryy information for configuration.</param>
        /// <returns>
        /// True if the dtm-kernel could be configured correctly, else false.
        /// </returns>
        protected internal bool Config(string user)
        {
            // The state becomes Configured before the user data is parsed, so it changes even if
            // loading the user information fails.
            this.NewState(DTMState.Configured);

            // Configure the user information if passed and set the access rights
            try
            {
                // A malformed or empty user document is logged and skipped; the previous user and
                // rights then stay in place and no rights event is raised.
                var userInformation = new XMLUserInformation(XMLManager, this);
                userInformation.Load(user);
                this.mUser = userInformation.User;
                // Rights subscribers are notified only after mUser has been replaced, so they can
                // read the new user from UserInformation.
                this.OnUserRightsChanged(this.mUser.Rights.GetAccessLevel());
            }
            catch (Exception ex)
            {
                KitLogger.GetErrorLogger().Error("Error during DTM configuration!", ex);
            }

            // Reset the dataset state
            this.BO.Kernel.Configuration.Parameters.DataSetState = DataSetState.Default;

            // The overall result comes only from OnConfig; failure to load the user information
            // does not make Config return false.
            return OnConfig(user);
        }

        /// <summary>
        /// Called if <see cref="KernelFuncs.Config"/> was executed successfully. Provides an indication of a changed access level of the current user.
        /// </summary>
        /// <param name="userRights">Updated user rights.</param>
        protected virtual void OnUserRightsChanged(IDTMKitRemote.AccessRights userRights)
        {
            // Raised from Config after the user document has been loaded successfully.
            if (this.UserRightsChanged != null)
            {
                this.UserRightsChanged(this, new UserRightsChangedEventArgs(userRights));
            }
        }

        /// <summary>
        /// Prepare the kernel to be loaded by the FDT container.
        /// </summary>
        /// <param name="systemtag">The systemtag of the DTM.</param>
        /// <param name="cont">The fdt container that will work with the DTM.</param>
        /// <returns>
        /// True if the DTM is prepared correctly, else false.
        /// </returns>
        /// <seealso cref="InitNew(string)" />
        /// <seealso cref="Config(string)" />
        internal bool Environment(string systemtag, IFdtContainer cont)
        {
            // The system tag and container are stored first because everything that talks to the
            // host afterwards, including state hooks, uses them.
            mSystemtag = systemtag;
            mContainer = cont;
            // The return value is ignored here; ConfigDevicetype is the place where a rejected
            // device type is reported.
            OnConfigDevicetype(DeviceType);

            // Only a kernel still in NewCreated goes to NewEnabled; every other earlier state goes
            // straight to Running.
            if (State == DTMState.NewCreated)
            {
                NewState(DTMState.NewEnabled);
            }
            else
            {
                NewState(DTMState.Running);
            }

            // OnEnvironment runs before the schema path is set, so overrides cannot rely on
            // XMLManager having the container's schema path yet.
            bool returnvalue = OnEnvironment();

            try
            {
                // A container that fails to report the schema path is only logged; Environment
                // still returns the OnEnvironment result.
                mXMLManager.FDTSchemaPath = cont.GetXmlSchemaPath();
            }
            catch (Exception e)
            {
                KitLogger.GetErrorLogger().Error(string.Empty, e);
            }

            return returnvalue;
        }

        /// <summary>
        /// Initializes a newly created DTM and configures its device type.
        /// </summary>
        /// <returns></returns>
        /// <seealso cref="Environment(string, IFdtContainer)" />
        /// <seealso cref="Config(string)" />
        internal bool InitNew(string doc)
        {
            // Running is set before handlers and the derived kernel see the device type, so their
            // hooks observe the Running state.
            NewState(DTMState.Running);
            // Handlers get OnDeviceTypeLoaded before OnSetDevice, and the result of
            // ConfigDevicetype is ignored; only OnInitNew decides the return value.
            OnDeviceTypeLoaded();
            ConfigDevicetype();

            return OnInitNew(DeviceType);
        }

        /// <summary>
        /// Shall be called when the dtm is deleted by the user.
        /// </summary>
        /// <returns>
        /// True if the DTM can be deleted.
        /// </returns>
        internal bool PrepareToDelete()
        {
            // Default OnPrepareToDelete always allows deletion.
            return OnPrepareToDelete();
        }

        /// <summary>
        /// Sets the configured overall DTM into the state "preparerelease".
        /// </summary>
        /// <returns>
        /// True if the DTM is prepared for release.
        /// </returns>
        internal bool PrepareToRelease()
        {
            // Zombie is set first so handlers and overrides already see the kernel as being
            // released.
            NewState(DTMState.Zombie);
            bool retVal;
            foreach (Handler h in mConfiguration.Handlers)
            {
                h.OnPrepareToRelease();
            }
            // Default OnPrepareToRelease asks every channel and returns false if any of them
            // refuses, but all channels are still asked.
            retVal = OnPrepareToRelease();
            try
            {
                // The host is told only when release succeeded; a failing host call is logged and
                // does not change the result.
                if (retVal) IDtmEvents.OnPreparedToRelease(Systemtag);
            }
            catch (Exception ex)
            {
                KitLogger.GetErrorLogger().Error("Error during PrepareToRelease of DTM!", ex);
            }
            try
            {
                // The container reference is released and cleared even when release was refused,
                // so host calls through it are no longer possible afterwards; failures are
                // swallowed.
                Marshal.ReleaseComObject(mContainer);
            }
            catch (Exception)
            {

            }
            mContainer = null;
            // Detaching from XML manager errors ends the forwarding of those errors into OnError.
            mXMLManager.OnErrorReceivedEvent -= XMLManager_OnErrorReceivedEvent;
            return retVal;
        }


        /// <summary>
        /// Sets the communications - interface.
        /// </summary>
        /// <param name="com">Communications-Interface.</param>
        /// <returns>
        /// True if the communication could be set correctly, else false.
        /// </returns>
        internal bool SetCommunication(IFdtCommunication com)
        {
            // CommunicationSet is entered and the interface stored before the hook, so a refusal
            // in OnSetCommunicationBeforeStateOnline leaves both in place.
            NewState(DTMState.CommunicationSet);
            mCommunication = com;
            if (!OnSetCommunicationBeforeStateOnline())
                return false;

            // Handlers are told about the new communication only after every
            // OnSetCommunicationEvent subscriber agreed.
            foreach (Handler h in mConfiguration.Handlers)
            {
                h.OnIFdtCommunicationChanged(true);
            }

            // The result of the after-hook is ignored; once handlers are connected the method
            // always returns true.
            OnSetCommunicationAfterStateOnline();
            return true;
        }

        /// <summary>
        /// Called inside the function SetCommunication (Prepare)
        /// The kernel must be prepared to get online state (e.g. the protocol channel shold be opened during this function).
        /// </summary>
        protected virtual bool OnSetCommunicationBeforeStateOnline()
        {
            // With no subscribers the preparation counts as successful.
            if (OnSetCommunicationEvent != null)
            {
                bool result = true;
                Delegate[] list = null;
                try
                {
                    // Each subscriber is called separately so one throwing handler does not
                    // prevent the others from running.
                    list = OnSetCommunicationEvent.GetInvocationList();
                }
                catch (MemberAccessException e)
                {
                    OnError("Error during get invocation list of 'OnSetCommunicationEvent'", e);
                }
                if (list != null)
                {
                    foreach (OnSetCommunicationDelegate del in list)
                    {
                        try
                        {
                            // The first subscriber returning false stops the loop and that false
                            // is returned; a subscriber that throws is logged and leaves result as
                            // it was.
                            result = del();
                            if (!result)
                            {
                                break;
                            }
                        }
                        catch (Exception e)
                        {
                            OnError("Error on invoke the delegate of 'OnSetCommunicationEvent'", e);
                        }
                    }
                }

                return result;
            }

            return true;
        }

        /// <summary>
        /// Called the set communication functions after onSetCommunicationBeforeStateOnline in the derived kernel and if all handlers are prepared.
        /// </summary>
        protected virtual bool OnSetCommunicationAfterStateOnline()
        {
            // Functions are refreshed so the host sees functions that depend on communication
            // being available.
            Functions.Changed();

            return true;
        }

        /// <summary>
        /// Shall be called to switch the overall DTM to a offline state and to disconnect all handlers from a communicationinterface.
        /// </summary>
        /// <returns>
        /// True if the overall DTM is prepared to release the communication, else false.
        /// </returns>
        /// <seealso cref="State" />
        /// <seealso cref="NewState(DTMState)" />
        internal bool PrepareToReleaseCommunication()
        {
            // The result of this hook is ignored; it cannot stop the release.
            OnBeforePrepareToReleaseCommunication();

            switch (this.State)
            {
                // From Online, the release is delegated to OnPrepareToReleaseCommunication; the
                // flag is set before that call so its completion can reach
                // OnPreparedToReleaseCommunication, and cleared again on refusal.
                case DTMState.Online:
                    // GoingOffline is set before the hook and is not rolled back when the hook
                    // refuses.
                    this.NewState(DTMState.GoingOffline);

                    this.mOnPrepareToReleaseCommunication = true;
                    if (!this.OnPrepareToReleaseCommunication())
                    {
                        this.mOnPrepareToReleaseCommunication = false;
                        return false;
                    }
                    break;

                // In the transitional states handlers are disconnected here; every handler is
                // asked even after one fails, and any failure returns false before the host is
                // told.
                case DTMState.CommunicationSet:
                case DTMState.GoingOnline:
                case DTMState.GoingOffline:
                    // Disconnect the handler
                    bool success = true;
                    foreach (Handler h in mConfiguration.Handlers)
                    {
                        success &= h.OnIFdtCommunicationChanged(false);
                    }
                    if (!success)
                    {
                        return false;
                    }
                    this.mOnPrepareToReleaseCommunication = true;
                    // The host is notified synchronously in these states, unlike the Online path
                    // where the hook is responsible for it.
                    this.OnPreparedToReleaseCommunication();
                    break;

                // Any other state, including Configured or Zombie, refuses the release.
                default:
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Called before changing the state to GoingOffline and before the handlers are prepared to release the communication.
        /// </summary>
        protected virtual bool OnBeforePrepareToReleaseCommunication()
        {
            return true;
        }

        /// <summary>
        /// shall be called when a dtm is prepared for release > disconnect handlers.
        /// </summary>
        /// <seealso cref="ReleaseCommunication()" />
        public void OnPreparedToReleaseCommunication()
        {
            // The host is notified only while the flag is set, so a call without a preceding
            // PrepareToReleaseCommunication does nothing.
            if (this.mOnPrepareToReleaseCommunication)
            {
                try
                {
                    // collect current thread/process information (for debugging only)
                    Process proc = Process.GetCurrentProcess();
                    Thread thr = Thread.CurrentThread;
                    string strThread = String.Format("Current Prozess:{0}:{1}; Current Thread:{2}:{3}",
                        proc.Id, proc.MainWindowTitle, thr.ManagedThreadId, thr.Name);

                    this.BO.FdtLogger.Info("IDtmEvents.OnPreparedToReleaseCommunication() " + strThread);


                    // A host failure is logged and not rethrown.
                    IDtmEvents.OnPreparedToReleaseCommunication(this.Systemtag);

                    this.BO.FdtLogger.Info("IDtmEvents.OnPreparedToReleaseCommunication() finished");
                }
                catch (Exception e)
                {
                    KitLogger.GetErrorLogger().Error(string.Empty, e);
                }

                this.mOnPrepareToReleaseCommunication = true;
            }
        }

        /// <summary>
        /// Shall be called when a dtm is prepared for move for release > disconnect handlers.
        /// </summary>
        /// <seealso cref="PrepareToReleaseCommunication()" />
        /// <seealso cref="OnPreparedToReleaseCommunication()" />
        internal bool ReleaseCommunication()
        {
            // Configured is set first, so state handlers see the kernel as offline before the COM
            // reference is released.
            NewState(DTMState.Configured);
            try
            {
                // Only a real COM object is released; a managed implementation of
                // IFdtCommunication is just dropped.
                if (mCommunication != null && Marshal.IsComObject(mCommunication))
                {
                    Marshal.ReleaseComObject(mCommunication);
                }
            }
            catch (Exception e)
            {
                KitLogger.GetErrorLogger().Error(string.Empty, e);
            }

            // The derived hook runs while IFdtCommunication still returns the old, possibly
            // already released, reference.
            OnAfterReleaseCommunication();

            mCommunication = null;

            // Functions are refreshed so communication-dependent functions disappear for the host;
            // the method always returns true.
            this.Functions.Changed();
            return true;
        }

        /// <summary>
        /// Called after the communications has been released. Allows make changes of the functions.
        /// </summary>
        protected virtual void OnAfterReleaseCommunication()
        {

        }

        internal bool SetPrivateDialogEnabled(bool value)
        {
            // The flag is stored before the hook, so it takes effect even when
            // OnPrivateDialogEnabled returns false.
            mPrivateDialogEnabled = value;
            return OnPrivateDialogEnabled();
        }

        internal bool SetLanguage(int languageId)
        {
            this.mLanguageId = languageId;
            // The language id must be a valid Windows culture id; CultureInfo.GetCultureInfo
            // throws for an unknown one, and only the two-letter code is passed on, e.g. 1031
            // becomes "de".
            this.Localization.SetCurrentCulture(CultureInfo.GetCultureInfo(languageId).TwoLetterISOLanguageName);
            // mLanguageId is already stored, so the hook and anything it calls see the new
            // language.
            var result = this.OnSetLanguage(this.mLanguageId);
            // if the OnSetLanguage needs some longer time and the container sends things like
            // ONinfomation before the primary window is open the messages are not hanled correctly.
            this.Functions.Changed();

            return result;
        }

        protected virtual bool OnInitNew(DTMDeviceType _devtyp)
        {
            return true;
        }

        protected virtual bool OnEnvironment()
        {
            return true;
        }
        protected virtual bool OnConfig(string doc)
        {
            return true;
        }

        protected virtual bool OnPrepareToRelease()
        {
            bool retVal = true;
            // Every channel is asked even after one refuses, so each gets the chance to prepare.
            for (int i = 0; i < this.Channels.Count; i++)
                retVal &= this.Channels.Get(i).OnPrepareToRelease();
            return retVal;
        }

        protected virtual bool OnPrepareToDelete()
        {
            return true;
        }

        protected virtual bool OnSetLanguage(int languageId)
        {
            return true;
        }

        protected virtual bool OnPrepareToReleaseCommunication()
        {
            //There is no dtm specific implementation
            return Parameters.PrepareToReleaseCommunication();
        }

        protected virtual bool OnPrivateDialogEnabled()
        {
            return true;
        }
        #region handling continue to use distributed common damny in 139 Common2
        /// <summary>
        /// Gets the <see cref="Parameters" /> of the Kernel.
        /// </summary>
        /// <value>
        /// The parameters.
        /// </value>
        public Parameters Parameters
        {
            get
            {
                return mConfiguration.Parameters;
            }
        }

        /// <summary>
        /// Gets the information of the overall DTM.
        /// </summary>
        /// <value>
        /// The information.
        /// </value>
        /// <seealso cref="Information" />
        public Information Information
        {
            get
            {
                return mConfiguration.Information;
            }
        }

        /// <summary>
        /// Gets the offline documentation of the DTM.
        /// </summary>
        /// <value>
        /// The documentation.
        /// </value>
        /// <seealso cref="Documentation" />
        public Documentation Documentation
        {
            get
            {
                return mConfiguration.Documentation;
            }
        }

        /// <summary>
        /// Gets the Persistence of the DTM.
        /// </summary>
        /// <value>
        /// The persistence.
        /// </value>
        /// <seealso cref="Persistence" />
        public Persistence Persistence
        {
            get
            {
                return mConfiguration.Persistence;
            }
        }

        /// <summary>
        /// Gets the Functions of the overall DTM.
        /// </summary>
        /// <value>
        /// The functions.
        /// </value>
        /// <seealso cref="Function" />
        public Functions Functions
        {
            get
            {
                return mConfiguration.Functions;
            }
        }

        /// <summary>
        /// Gets the analyzing channels of the overall DTM.
        /// </summary>
        /// <value>
        /// The channels.
        /// </value>
        /// <seealso cref="Channel" />
        public Channels Channels
        {
            get
            {
                return mConfiguration.Channels;
            }
        }

        /// <summary>
        /// Gets the TopologyManager. The Topologymanager creates the topology or structure data.
        /// </summary>
        /// <value>
        /// The topology manager.
        /// </value>
        public TopologyManager TopologyManager
        {
            get
            {
                // Created on first access through the overridable factory and then cached for the
                // life of the kernel.
                if (mMyTopologyManager == null)
                {
                    mMyTopologyManager = OnCreateTopologyManager(mBO);
                }
                return mMyTopologyManager;
            }
        }
        protected virtual TopologyManager OnCreateTopologyManager(DTMBObase bo)
        {
            return new TopologyManager(bo);
        }

        /// <summary>
        /// Gets the Progress of the overall DTM.
        /// </summary>
        /// <value>
        /// The progress.
        /// </value>
        /// <seealso cref="Progress" />
        public Progress Progress
        {
            get
            {
                return mProgress;
            }
        }

        /// <summary>
        /// Gets the System instance setting string.
        /// </summary>
        /// <remarks>
        /// The system instance setting string contains a string value that is provided to the
        /// DTM by the DTM container. The string is every time unique for every instance of a DTM.
        /// </remarks>
        /// <value>
        /// The systemtag.
        /// </value>
        /// <seealso cref="RegisterForRemoting" />
        public string Systemtag
        {
            get
            {
                return mSystemtag;
            }
        }
        /// <summary>
        /// Address returns this value unless overridden, so derived kernels that override Tag also
        /// change Address.
        /// </summary>
        public virtual string Tag { get => "tag"; }

        /// <summary>
        /// Gets the DTM Device Type.
        /// </summary>
        /// <value>
        /// The type of the device.
        /// </value>
        /// <seealso cref="DTMDeviceType" />
        public DTMDeviceType DeviceType
        {
            get
            {
                return mConfiguration.DeviceType;
            }
        }

        /// <summary>
        /// Gets the minimal needed initial access rights of the current user.
        /// </summary>
        IDTMKitRemote.AccessRights IKernel.GetCurrentDongleUserRights()
        {
            return OnGetCurrentDongleUserRights();
        }

        /// <summary>
        /// Gets the minimal needed access rights of the current user (for dongle communication).
        /// </summary>
        protected virtual IDTMKitRemote.AccessRights OnGetCurrentDongleUserRights()
        {
            // Default returns no dongle check requirement; derived kernels override this to demand
            // rights.
            return IDTMKitRemote.AccessRights.DONGLE_GMD_CHECK_NONE;
        }

        /// <summary>
        /// Gets the FDT communication object.
        /// </summary>
        /// <value>
        /// The IFDT Communication.
        /// </value>
        /// <seealso cref="IFdtCommunication" />
        public IFdtCommunication IFdtCommunication
        {
            get
            {
                return mCommunication;
            }
        }

        /// <summary>
        /// Gets the FDT container object.
        /// </summary>
        /// <value>
        /// The IFdtContainer.
        /// </value>
        /// <seealso cref="IFdtContainer" />
        public IFdtContainer IFdtContainer
        {
            get
            {
                return mContainer;
            }
        }

        /// <summary>
        /// Gets the <c>IDtmEvents</c> object of the <c>IFdtContainer</c>.
        /// </summary>
        public IDtmEvents IDtmEvents
        {
            get
            {
                // Null when there is no container or it does not implement IDtmEvents; callers
                // here use it without checking.
                return IFdtContainer as IDtmEvents;
            }
        }

        public bool CanFunctionExecute
        {
            get
            {
                return mCanFunctionExecute;
            }
            set
            {
                // The host is notified only on an actual change, so setting the same value again
                // sends nothing.
                if (value != mCanFunctionExecute)
                {
                    mCanFunctionExecute = value;
                    IDtmEvents.OnFunctionChanged(this.SysTag);
                }
            }
        }
        /// <summary>
        /// Gets the IDtmFunctions2 object of the <c>FdtdtmPort</c>.
        /// </summary>
        public IDtmFunctions2 DtmFunctions
        {
            get
            {
                // The BO itself, which implements IDtmFunctions2; null while no BO is set.
                return BO;
            }
        }

        public IDtmScanEvents IDtmScanEvents
        {
            get
            {
                // Null unless the container implements IDtmScanEvents.
                return IFdtContainer as IDtmScanEvents;
            }
        }

        /// <summary>
        /// Gets the language identifier ID.
        /// </summary>
        /// <value>
        /// The language identifier ID.
        /// </value>
        public int LanguageId
        {
            get
            {
                return mLanguageId;
            }
            private set
            {
                mLanguageId = value;

            }
        }

        /// <summary>
        /// Gets the XML manager.
        /// </summary>
        /// <value>
        /// The XML manager.
        /// </value>
        public Manager XMLManager
        {
            get
            {
                return mXMLManager;
            }
        }


        protected virtual Parameters MakeParameter()
        {
            return new Parameters(mBO);
        }
        private Information MakeInformation()
        {
            return new Information(mBO);
        }
        private Functions MakeFunctions()
        {
            return new Functions(mBO);
        }

        protected virtual Channels MakeChannels()
        {
            return new Channels(mBO);
        }
        #endregion
        /// <summary>
        /// Gets or sets the trace event. Use this to register to trace events.
        /// </summary>
        /// <value>
        /// The trace event.
        /// </value>
        public TraceEventHandler TraceEvent
        {
            get { return mTraceEvent; }
            set { mTraceEvent = value; }
        }
        public string SysTag
        {
            get { return Systemtag; }
        }
        /// <summary>
        /// Throws if the device type has no version information.
        /// </summary>
        public string DeviceName => DeviceType.VersionInformation.name;
        public virtual string Address
        {
            get
            {
                return this.Tag;
            }
        }
        public virtual string DeviceFamilyDisplayedName { get => ""; }
        public virtual string DeviceProductDisplayedName { get => ""; }
        /// <summary>
        /// Returns null instead of throwing when the logger cannot be created, so callers must cope
        /// with a null logger.
        /// </summary>
        public KitLogger GetLogger(string loggerName)
        {
            try
            {
                return new KitLogger(this, loggerName);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Checks the invoked container. Show warning message if no QuaneVel container.
        /// </summary>
        internal void CheckInvokedContainer()
        {
            // The process name is compared case-insensitively with the expected host name; any
            // other host process gets a warning dialog.
            string containerName = Process.GetCurrentProcess().ProcessName;

            // Show warning message if no QuaneVel container
            if (string.Compare(containerName, "QuaneVel", true) != 0)
            {
                // The warning goes through OnQuanevelDialog, so it is suppressed and turned into
                // an error event when remote-controlled or when private dialogs are off.
                this.OnQuanevelWarningDialog(Localization.GetResString(Ixmetia.DTMKit.Config.DefaultResource + "MSG_QUANEVEL_CONTAINER_WARNING_TEXT"),
                    Localization.GetResString(Ixmetia.DTMKit.Config.DefaultResource + "MSG_QUANEVEL_CONTAINER_WARNING_TITLE"));
            }
        }

        // General Source of Manufacturer Icon
        private Icon LoadManufacturerIcon(string filepath)
        {
            return Localization.GetIconFromFilePath(filepath);
        }

        private Icon mManufacturerIcon;

        /// <summary>
        /// Gets the manufacturer icon. Intended to use in About box
        /// </summary>
        public Icon ManufacturerIcon
        {
            get
            {
                // The icon is loaded once and cached; a null result is retried on every access.
                if (mManufacturerIcon == null)
                    mManufacturerIcon = this.LoadManufacturerIcon(GetFilepathManufacturerIcon());

                return mManufacturerIcon;
            }
        }

        /// <summary>
        /// Gets the default parameter settings from .portfile
        /// </summary>
        public ParameterSettings ParameterSettings
        {
            get
            {
                // Not cached; every read calls the derived implementation again.
                return GetParameterSettings();
            }
        }
        
        /// <summary>
        /// Gets the device id. If no device id is available -1 will be returned.
        /// </summary>
        /// <returns></returns>
        public int GetDeviceId()
        {
            // Derived kernels return -1 when no device id is available.
            return OnGetDeviceId();
        }
        /// <summary>
        /// Gets the device id. If no device id is available -1 will be returned.
        /// (must be overwritten in derived devices)
        /// </summary>
        /// <returns></returns>
        protected virtual int OnGetDeviceId()
        {
            return -1;
        }

        private KitLogger mErrorLogger;
        private const string mParameterChangedLoggerName = "ParameterChangedEvents";
        private Ixmetia.DTMKit.Trace.ParameterChangedEventLogger mParameterChangedLogger;

        public bool PrivateDialogEnabled => mPrivateDialogEnabled;

        /// <summary>
        /// Creates the information object of the working user.
        /// </summary>
        public abstract UserInformation CreateFDTUserInformation();

        /// <summary>
        ///     Gets the filepath manufacturer icon.
        ///     (Must be overwritten if/since needed)
        /// </summary>
        protected abstract string GetFilepathManufacturerIcon();

        protected abstract ParameterSettings GetParameterSettings();

        #region ReportChangeOfProgress

        /// <summary>
        /// Gets a value indicating whether this instance is dtm remote controlled.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is dtm remote controlled; otherwise, <c>false</c>.
        /// </value>
        public bool IsDtmRemoteControlled
        {
            // Throws if the BO does not implement IBO2; the error and dialog paths cast the same
            // way.
            get { return ((IBO2)this.mBO).IsDtmRemoteControlled; }
        }

        /// <summary>
        /// Represents a method for changing the progress bar in the general dialog of the FDT container.
        /// </summary>
        /// <param name="maxValue">The maximum progress status.</param>
        /// <param name="currentValue">The current progress status.</param>
        /// <param name="progressMessage">The text output for the progress status.</param>
        /// <remarks>
        /// When the value of <paramref name="currentValue"/> is unequal to that of <paramref name="maxValue"/>, the AbortProgress status in the fdt container shall switch to true. 
        /// This value means that the user may abort the activities. The AbortProgress status switches to false when the files <paramref name="currentValue"/> and <paramref name="maxValue"/> are the same.
        /// Do not change values other than <paramref name="currentValue"/> for progressifchanged calls until you adjust the status in the fdt container by resetting AbortProgress to false.
        /// </remarks>
        public void ChangeProgress(int maxValue, int currentValue, string progressMessage)
        {
            // Reaching the maximum ends the progress instead of reporting it, and Max is not
            // updated in that case.
            if (currentValue == maxValue)
            {
                this.Progress.Done();
            }
            else
            {
                // Max is updated before the step is reported so the step is measured against the
                // new range, e.g. max 200 and current 50 shows a quarter.
                this.Progress.Max = maxValue;
                this.Progress.OnProgress(currentValue, progressMessage);
            }
        }

        #endregion

        /// <summary>
        /// Gets the initial access level of the user.
        /// </summary>
        /// <value>
        /// The current access level.
        /// </value>
        public IDTMKitRemote.AccessRights InitialUserAccessRights
        {
            // Reflects the user most recently loaded by Config, or the user from
            // CreateFDTUserInformation before that.
            get { return this.mUser.Rights.GetAccessLevel(); }
        }

        public IProgressBar ProgressBar
        {
            get
            {
                // Progress bar support comes from the communication object, so it is null while no
                // communication is set or it does not implement IProgressBar.
                return IFdtCommunication as IProgressBar;
            }
        }

        /// <summary>
        /// Called when the Online state of the <see cref="IFdtCommunication" /> changed.
        /// </summary>
        /// <param name="onlineState">Indicates whether the communication is in the Online state.</param>
        public void OnOnlineStateChanged(bool onlineState)
        {
            // Forwards the online state to the host using this instance's system tag.
            this.IDtmEvents.OnOnlineStateChanged(this.Systemtag, onlineState);
        }


        #region ILogging implementation

        ///<inheritdoc/>
        void ILogging.LogFdtInfo(string info)
        {
            this.mBO.FdtLogger.Info(info);
        }

        ///<inheritdoc/>
        void ILogging.LogInfo(string info)
        {
            ErrorLogger.Info(info);
        }

        ///<inheritdoc/>
        void ILogging.LogError(string errorMessage)
        {
            ErrorLogger.Error(errorMessage);
        }

        ///<inheritdoc/>
        void ILogging.LogError(string errorMessage, Exception exc)
        {
            ErrorLogger.Error(errorMessage, exc);
        }

        ///<inheritdoc/>
        void ILogging.LogFdtError(string errorMessage, Exception exc)
        {
            this.mBO.FdtLogger.Error(errorMessage, exc);
        }

        ///<inheritdoc/>
        void ILogging.LogFdtError(string errorMessage)
        {
            this.mBO.FdtLogger.Error(errorMessage);
        }

        #endregion


        public void OnAfterMakeKernel()
        {
            // Gives each configured handler a callback once the kernel has been created by the
            // factory.
            foreach (Handler h in mConfiguration.Handlers)
            {
                h.OnAfterMakeKernel();
            }
        }

    }


    /// <summary>
    /// Carries the access level computed from the user loaded during Config.
    /// </summary>
    public class UserRightsChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the user rights.
        /// </summary>
        /// <value>
        /// The user rights.
        /// </value>
        public IDTMKitRemote.AccessRights UserRights { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="UserRightsChangedEventArgs"/> class.
        /// </summary>
        /// <param name="userRights">The user rights.</param>
        public UserRightsChangedEventArgs(IDTMKitRemote.AccessRights userRights)
        {
            this.UserRights = userRights;
        }
    }
}
