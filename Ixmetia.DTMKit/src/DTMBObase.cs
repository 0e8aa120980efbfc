/*
 * Adapts the FDT COM interfaces of a device type manager to a Kernel object that a subclass builds
 * in MakeKernel, and adds the IBO and remoting entry points used by other clients. The constructor
 * runs a fixed sequence: assembly-resolve hook, Unity container setup, the two kernel hooks around
 * MakeKernel, subscription to the kernel's all-GUI-closed event, logger lookup and optional
 * remoting registration. Most FDT calls follow one pattern: log the call with null arguments shown
 * as "null reference", forward to the kernel or to its Functions, Parameters, Information or
 * Persistence part, log the result, and on an exception log it, report it to Handler.Error and
 * rethrow a COMException. The Raise*Event methods fan notifications out asynchronously to remote
 * subscribers and drop any subscriber whose dispatch throws.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Policy;
using System.Windows.Forms;
using Jigfdt.Fdt100;
using Jigfdt.COMInterop;
using Unity;
using Unity.Lifetime;
using Ixmetia.Common;
using Ixmetia.Common.Remoting;
using RemotingObject = Ixmetia.DTMKit.Remoting.RemotingObject;
using Ixmetia.DTMKit.Engine;
using Ixmetia.DTMKit.ErrorHandling;
using Ixmetia.DTMKit.FDT;
using Ixmetia.DTMKit.Remoting;
using Ixmetia.IDTMKit;
using Ixmetia.IDTMKit.DtmFunctions;
using Ixmetia.IDTMKit.Tracing;
using Ixmetia.IDTMKitRemote.Kernel;
using Ixmetia.DTMKit.Trace;
using Ixmetia.IDTMKitRemote.Events;
using DeviceTransferFinishedEventArgs = Ixmetia.IDTMKitRemote.Events.DeviceTransferFinishedEventArgs;
using ErrorOccurredEventArgs = Ixmetia.IDTMKitRemote.Events.ErrorOccurredEventArgs;
using PersistenceLoadException = Ixmetia.DTMKit.Engine.PersistenceLoadException;
using ProgressChangedEventArgs = Ixmetia.IDTMKitRemote.Events.ProgressChangedEventArgs;
using Handler = Ixmetia.DTMKit.ErrorHandling.Handler;

namespace Ixmetia.DTMKit
{
    /// <summary>
    /// Abstract base that a concrete DTM derives from; the subclass must supply MakeKernel and
    /// MyGuid and may override the protected virtual hooks. Most FDT and IBO members are
    /// implemented explicitly, so callers reach them only through an interface reference.
    /// </summary>
    [ComVisible(true)]
    public abstract class DTMBObase : RemotingObject, IDisposable, IDtm, IDtmInformation, IDtmParameter, IDtmActiveXInformation, IDtmChannel, IFdtEvents, UCOMIPersistStreamInit, UCOMIPersist, IDTMTrace, IBO3, IBO2, IBO, IBOInternal, IDtmFunctions2, IDtmFunctions, ISystemTag
    {
        /// <summary>
        /// Empty while construction succeeds; only the constructor's catch block fills it, with the
        /// exception message and stack trace, and IDtm.InitNew refuses to proceed while it is
        /// non-empty.
        /// </summary>
        private string mDtmboErrorMessage = "";
        protected Kernel mKernel;
        /// <summary>
        /// Set after the first SetLanguage call whose container check completes, so
        /// Kernel.CheckInvokedContainer runs once; if the check throws, the flag stays false and
        /// the next SetLanguage call tries it again.
        /// </summary>
        private bool mContainerCheckIsDone = false;
        protected readonly KitLogger mFdtLogger;
        /// <summary>
        /// Read once in the constructor to fetch mFdtLogger; a derived constructor body runs after
        /// that, so assigning a new name there changes FdtLoggerName but not the logger that is
        /// actually used.
        /// </summary>
        protected string fdtLoggerName = "FDT-Calls";
        /// <summary>
        /// Only stored and returned through IBO2.IsDtmRemoteControlled; nothing else in this class
        /// reads it.
        /// </summary>
        private bool mIsDtmRemoteControlled;

        /// <summary>
        /// Per-instance Unity container filled by InitializeContainer and OnAfterMakeKernel and
        /// read through Resolve, so each DTM object keeps its own registrations.
        /// </summary>
        private IUnityContainer mContainer = new UnityContainer();

        /// <summary>
        /// Gets FDT Trace Appender Name
        /// </summary>
        public string FdtLoggerName { get { return fdtLoggerName; } }

        /// <summary>
        /// The virtual hooks called here run before any derived constructor body, so overrides can
        /// rely on derived field initializers but not on values assigned in derived constructors.
        /// </summary>
        public DTMBObase()
        {
            try
            {
                // KitLogger.DtmName is set through the class, not an instance, combining the
                // concrete type's full name with its assembly-qualified name; the DTM constructed
                // last in the process therefore determines its value.
                KitLogger.DtmName = this.GetType().FullName + " (" + this.GetType().AssemblyQualifiedName + ")";
                // Called first, so any assembly loads triggered by the container setup or by
                // MakeKernel can already go through the subclass handler.
                RegisterToAssemblyResolveEvent();
                // The container must hold this object before the kernel hooks run;
                // OnAfterMakeKernel later adds the kernel interfaces to the same container.
                InitializeContainer();

                OnBeforeMakeKernel();

                // mKernel is null until this returns, so OnBeforeMakeKernel overrides must not use
                // Kernel.
                mKernel = MakeKernel();

                OnAfterMakeKernel();

                // Forwards the kernel's notification to this object's AllGUIFunctionsClosed event;
                // IDtm.PrepareToRelease removes this subscription again.
                mKernel.Functions.AllGUIFunctionsClosed += AllGUIFunctionsClosedEventHandler;

                // The logger comes from the kernel, so every FDT wrapper below depends on
                // MakeKernel having succeeded.
                mFdtLogger = mKernel.GetLogger(fdtLoggerName);

                // The kernel decides whether remoting is registered, and this happens last, after
                // the logger and event wiring are in place.
                if (mKernel.RegisterForRemoting)
                {
                    RegisterRemotingServer();
                }
            }
            catch (Exception ex)
            {
                // The static error logger is used because mKernel may still be null at this point;
                // the text is kept in the field and the original exception is rethrown with its
                // stack intact, so construction fails.
                mDtmboErrorMessage = "ERROR: " + ex.Message + " STACKTRACE: " + ex.StackTrace;
                KitLogger.GetErrorLogger().Fatal(ex.ToString());
                throw;
            }
        }

        /// <summary>
        /// Override this method to register to the ETLoader when your DTM has Assemblies which cant be loaded from Assembly.Location
        /// </summary>
        protected virtual void RegisterToAssemblyResolveEvent() { }

        /// <summary>
        /// Override this method to remove what RegisterToAssemblyResolveEvent added; it is called
        /// once the DTM is released, so the AppDomain-wide handler no longer keeps it alive.
        /// </summary>
        protected virtual void UnregisterFromAssemblyResolveEvent() { }

        /// <summary>
        /// Builds the kernel that receives the delegated FDT calls; called once from the
        /// constructor, between OnBeforeMakeKernel and OnAfterMakeKernel.
        /// </summary>
        protected abstract Kernel MakeKernel();

        public void Dispose()
        {
        }

        public Kernel Kernel
        {
            get { return mKernel; }
        }

        public KitLogger FdtLogger
        {
            get { return mFdtLogger; }
        }

        protected virtual void OnBeforeMakeKernel()
        {
        }

        /// <summary>
        /// Overrides should call this base version: it registers the kernel as IKernel and as
        /// ILogging and then lets the kernel finish its own setup, and without it
        /// Resolve&lt;IKernel&gt;() has nothing registered to return.
        /// </summary>
        protected virtual void OnAfterMakeKernel()
        {
            this.RegisterInstance((IKernel)mKernel);
            this.RegisterInstance((ILogging)mKernel);

            mKernel.OnAfterMakeKernel();
        }

        #region IDtm Members

        /// <summary>
        /// Pops up a window where the user can change nonprocess related data in the DTM.
        /// The method is called by the client when the user doubleclicks on the DTM
        /// icon the start window or when the user presses the the edit button of the
        /// device start wizard.
        /// </summary>
        /// <param name="user">User name of the user currently logged in.</param>
        /// <returns>True if OK, false if canceled</returns>
        bool IDtm.Config(string user)
        {
            // Null arguments are logged as the text "null reference" so a log line is still
            // written; most wrappers below do the same.
            if (user != null)
                mFdtLogger.Info(string.Format("IDtm.Config({0}", user));
            else
                mFdtLogger.Info(string.Format("IDtm.Config({0}", "null reference"));
            try
            {
                bool ok = Kernel.Config(user);
                mFdtLogger.Info(string.Format("IDtm.Config() returned {0}", ok.ToString()));
                return ok;
            }
            catch (Exception ex)
            {
                // Every FDT wrapper handles failure in this order: kernel error log, central
                // Handler.Error report with the FDT_Call number, then a COMException carrying only
                // the message, so the original exception type and stack trace do not reach the COM
                // caller.
                mKernel.ErrorLogger.Error("IDtm.Config()", ex);
                Handler.Error(ErrorNumber.FDT_Call, "Config failed", ex);
                throw new COMException(ex.Message);
            }
        }

        /// <summary>
        /// Called after an new instance of an DTM is created.
        /// Passes document information for communication.
        /// Where the client app supports embedded editing of devices, the DTM's user interface is the container's responsibility.
        /// Otherwise the container should be ignored.
        /// </summary>
        /// <param name="doc">Project file namespace document for the DTM.</param>
        /// <param name="cont">Container to embed the documents which are called by the client appli-cation</param>
        /// <returns> True: OK, false: fail.</returns>
        bool IDtm.Environment(string doc, IFdtContainer cont)
        {
            try
            {
                // Unlike the other wrappers, the argument logging sits inside the try block, so a
                // failure in the container's ToString is also reported and turned into a
                // COMException.
                string s = (doc != null) ? doc : "null reference";
                string v = (cont != null) ? cont.ToString() : "null reference";
                mFdtLogger.Info(string.Format("IDtm.Environment({0}, {1})", s, v));
                bool ok = Kernel.Environment(doc, cont);
                mFdtLogger.Info(string.Format("IDtm.Environment() returned {0}", ok.ToString()));
                return ok;
            }
            catch (Exception ex)
            {
                mKernel.ErrorLogger.Error("IDtm.Environment()", ex);
                Handler.Error(ErrorNumber.FDT_Call, "Environment failed", ex);
                throw new COMException(ex.Message);
            }
        }

        /// <summary>
        /// Called after an new instance of an DTM is created.
        /// Passes document information of the DTM for communication.
        /// The document is a XML document that use the namespace http://www.fdt-jip.org/DTM/V1.1.
        /// </summary>
        /// <param name="doc">
        /// Project file namespace document for the DTM.
        /// </param>
        /// <returns> True: OK, false: fail.</returns>
        bool IDtm.InitNew(string doc)
        {
            if (doc != null)
                mFdtLogger.Info(string.Format("IDtm.InitNew({0})", doc));
            else
                mFdtLogger.Info(string.Format("IDtm.InitNew({0})", "null reference"));
            try
            {
                // The message is set only by the constructor's catch block; when it is non-empty,
                // a modal message box shows it and false is returned without the kernel being
                // called.
                if ((mDtmboErrorMessage != null) && (mDtmboErrorMessage.Length > 0))
                {
                    mFdtLogger.Info(string.Format("IDtm.InitNew() returned {0}: {1}", false.ToString(), mDtmboErrorMessage));
                    MessageBox.Show(mDtmboErrorMessage);
                    return false;
                }

                bool ok = Kernel.InitNew(doc);
                mFdtLogger.Info(string.Format("IDtm.InitNew() returned {0}", ok.ToString()));
                return ok;
            }
            catch (Exception ex)
            {
                mKernel.ErrorLogger.Error("Idtm.InitNew()", ex);
                Handler.Error(ErrorNumber.FDT_Call, "InitNew failed", ex);
                throw new COMException(ex.Message);
            }
        }

        /// <summary>
        /// Called by the client to determine whether its safe to delete an DTM after being asked by the the user.
        /// Each DTM is unique in that aspect.
        /// 
        /// The request should be denied if, for example, the DTM contains non-project related live data which
        /// should not be lost. (In this case the DTM offers an other command to allow the user to release these data.)
        /// </summary>
        /// <returns>True: OK, false: fail.</returns>
        bool IDtm.PrepareToDelete()
        {
            mFdtLogger.Info("IDtm.PrepareToDelete()");
            try
            {
                bool ok = Kernel.PrepareToDelete();
                mFdtLogger.Info(string.Format("IDtm.PrepareToDelete() returned {0}", ok.ToString()));
                return ok;
            }
            catch (Exception ex)
            {
                mKernel.ErrorLogger.Error("IDtm.PrepareToDelete()", ex);
                Handler.Error(ErrorNumber.FDT_Call, "PrepareToDelete failed", ex);
                throw new COMException(ex.Message);
            }
        }

        /// <summary>
        /// The method allows the client to ask the DTM if it can release all data except the document which
        /// is passed. This method is called when the user selects a different device in
        /// FDT — preventing the client from holding a measure of data across all DTMs.
        /// </summary>
        /// <returns>True: OK, false: fail.</returns>
        bool IDtm.PrepareToRelease()
        {
            mFdtLogger.Info("IDtm.PrepareToRelease()");
            try
            {
                // The kernel is asked first; the event unsubscription and the assembly-resolve
                // cleanup below run whether it returns true or false, but are skipped if it
                // throws.
                bool ok = Kernel.PrepareToRelease();

                mKernel.Functions.AllGUIFunctionsClosed -= AllGUIFunctionsClosedEventHandler;
                UnregisterFromAssemblyResolveEvent();
                mFdtLogger.Info(string.Format("IDtm.PrepareToRelease() returned {0}", ok.ToString()));
                return ok;
            }
            catch (Exception ex)
            {
                mKernel.ErrorLogger.Error("IDtm.PrepareToRelease()", ex);
                Handler.Error(ErrorNumber.FDT_Call, "PrepareToRelease failed", ex);
                throw new COMException(ex.Message);
            }
        }

        /// <summary>
        /// Communication object between client and DTM.
        /// Called by the client when initializing the DTM after the communication library passed the information
        /// about the device service port to the client.
        /// </summary>
        /// <param name="com">Object for communication.</param>
        /// <returns>True: OK, false: fail.</returns>
        bool IDtm.SetCommunication(IFdtCommunication com)
        {
            if (com != null)
                mFdtLogger.Info(string.Format("IDtm.SetCommunication({0})", com.ToString()));
            else
                mFdtLogger.Info(string.Format("IDtm.SetCommunication({0})", "null reference"));
            try
            {
                bool ok = Kernel.SetCommunication(com);
                mFdtLogger.Info(string.Format("IDtm.SetCommunication() returned {0}", ok.ToString()));
                return ok;
            }
            catch (Exception ex)
            {
                mKernel.ErrorLogger.Error("IDtm.SetCommunication()", ex);
                Handler.Error(ErrorNumber.FDT_Call, "SetCommunication failed", ex);
                throw new COMException(ex.Message);
            }
        }

        bool IDtm.PrepareToReleaseCommunication()
        {
            mFdtLogger.Info("IDtm.PrepareToReleaseCommunication()");
            try
            {
                bool ok = Kernel.PrepareToReleaseCommunication();
                mFdtLogger.Info(string.Format("IDtm.PrepareToReleaseCommunication() returned {0}", ok.ToString()));
                return ok;
            }
            catch (Exception ex)
            {
                mKernel.ErrorLogger.Error("IDtm.PrepareToReleaseCommunication()", ex);
                Handler.Error(ErrorNumber.FDT_Call, "PrepareToReleaseCommunication failed", ex);
                throw new COMException(ex.Message);
            }
        }

        bool IDtm.ReleaseCommunication()
        {
            mFdtLogger.Info("IDtm.ReleaseCommunication()");
            try
            {
                bool ok = Kernel.ReleaseCommunication();
                mFdtLogger.Info(string.Format("IDtm.ReleaseCommunication() returned {0}", ok.ToString()));
                return ok;
            }
            catch (Exception ex)
            {
                mKernel.ErrorLogger.Error("IDtm.ReleaseCommunication()", ex);
                Handler.Error(ErrorNumber.FDT_Call, "ReleaseCommunication failed", ex);
                // Wraps the original exception as the inner exception under a fixed message, where
                // most wrappers here pass only ex.Message.
                throw new COMException("ReleaseCommunication", ex);
            }
        }

        bool IDtm.PrivateDialogEnabled(bool value)
        {
            mFdtLogger.Info(string.Format("IDtm.PrivateDialogEnabled({0})", value.ToString()));
            try
            {
                bool ok = Kernel.SetPrivateDialogEnabled(value);
                mFdtLogger.Info(string.Format("IDtm.PrivateDialogEnabled() returned {0}", ok.ToString()));
                return ok;
            }
            catch (Exception ex)
            {
                mKernel.ErrorLogger.Error("IDtm.PrivateDialogEnabled()", ex);
                Handler.Error(ErrorNumber.FDT_Call, "PrivateDialogEnabled failed", ex);
                throw new COMException(ex.Message);
            }
        }

        bool IDtm.SetLanguage(int languageId)
        {
            mFdtLogger.Info(string.Format("IDtm.SetLanguage({0})", languageId.ToString()));
            try
            {
                // The language is applied before the one-time container check, so it is already
                // set even when CheckInvokedContainer throws and the caller receives a
                // COMException.
                bool ok = Kernel.SetLanguage(languageId);
                if (!mContainerCheckIsDone)
                {
                    Kernel.CheckInvokedContainer();
                    mContainerCheckIsDone = true;
                }
                mFdtLogger.Info(string.Format("IDtm.SetLanguage() returned {0}", ok.ToString()));
                return ok;
            }
            catch (Exception ex)
            {
                mKernel.ErrorLogger.Error("IDtm.SetLanguage()", ex);
                Handler.Error(ErrorNumber.FDT_Call, "SetLanguage failed", ex);
                throw new COMException(ex.Message);
            }
        }

        bool IDtm.InvokeFunctionRequest(string uuid, string doc)
        {
            string s = (uuid != null) ? uuid : "null reference";
            string v = (doc != null) ? doc : "null reference";
            mFdtLogger.Info(string.Format("IDtm.InvokeFunctionRequest({0}, {1})", s, v));
            try
            {
                // Function requests go to the kernel's Functions part, not to the kernel itself;
                // uuid and doc are forwarded unchanged even when they are null.
                bool ok = Kernel.Functions.InvokeFunctionRequest(uuid, doc);
                mFdtLogger.Info(string.Format("IDtm.InvokeFunctionRequest() returned {0}", ok.ToString()));
                return ok;
            }
            catch (Exception ex)
            {
                mKernel.ErrorLogger.Error("IDtm.InvokeFunctionRequest()", ex);
                Handler.Error(ErrorNumber.FDT_Call, "InvokeFunctionRequest failed", ex);
                throw new COMException(ex.Message);
            }
        }

        string IDtm.GetFunctions(string doc)
        {
            if (doc != null)
                mFdtLogger.Info(string.Format("IDtm.GetFunctions({0})", doc));
            else
                mFdtLogger.Info(string.Format("IDtm.GetFunctions({0})", "null reference"));
            try
            {
                // The whole functions document is written to the log before it is returned.
                string functions = Kernel.Functions.GetFunctions(doc);
                mFdtLogger.Info(string.Format("IDtm.GetFunctions() returned {0}", functions));
                return functions;
            }
            catch (Exception ex)
            {
                mKernel.ErrorLogger.Error("IDtm.GetFunctions()", ex);
                Handler.Error(ErrorNumber.FDT_Call, "GetFunctions failed", ex);
                throw new COMException(ex.Message);
            }
        }

        #endregion

        #region IDtmInformation Members

        string IDtmInformation.GetInformation()
        {
            mFdtLogger.Info("IDtmInformation.GetInformation()");
            try
            {
                string errors = Kernel.Information.GetInformation();
                mFdtLogger.Info(string.Format("IDtmInformation.GetInformation() returned {0}", errors));
                return errors;
            }
            catch (Exception ex)
            {
                mKernel.ErrorLogger.Error("IDtmInformation.GetInformation()", ex);
                Handler.Error(ErrorNumber.FDT_Call, "GetInformation failed", ex);
                // Uses the inner-exception form of COMException with a fixed message, like
                // ReleaseCommunication.
                throw new COMException("GetInformation", ex);
            }
        }

        #endregion

        #region IFdtEvents Members

        /// <summary>
        /// Notifies the DTM that a new lock was created on the DTM's data.
        /// </summary>
        void IFdtEvents.OnLockDataSet(string systemTag, string userName)
        {
            string s = (systemTag != null) ? systemTag : "null reference";
            string v = (userName != null) ? userName : "null reference";
            mFdtLogger.Info(string.Format("IFdtEvents.OnLockDataSet({0},{1})", s, v));
            try
            {
                // Only the user name is forwarded; the system tag is used for the log line alone.
                Kernel.Parameters.OnLockDataSet(userName);
            }
            catch (Exception ex)
            {
                mKernel.ErrorLogger.Error("IFdtEvents.OnLockDataSet()", ex);
                Handler.Error(ErrorNumber.FDT_Call, "GetInformation failed", ex);
                throw new COMException("GetInformation", ex);
            }
        }

        /// <summary>
        /// Notifies the DTM that a existing lock was released
        /// The DTM checks if there are any modifications. If there are modifications, true is returned.
        /// false is returned if the configuration remains unchanged.
        /// </summary>
        bool IFdtEvents.OnUnlockDataSet(string systemTag, string userName)
        {
            string s = (systemTag != null) ? systemTag : "null reference";
            string v = (userName != null) ? userName : "null reference";
            mFdtLogger.Info(string.Format("IFdtEvents.OnUnlockDataSet({0},{1})", s, v));
            try
            {
                // The kernel reports whether the parameters changed while they were locked, and
                // that flag is returned as is.
                bool modified = Kernel.Parameters.OnUnlockDataSet(userName);
                mFdtLogger.Info("IFdtEvents.OnUnlockDataSet():" + modified.ToString());
                return modified;
            }
            catch (Exception ex)
            {
                mKernel.ErrorLogger.Error("IFdtEvents.OnUnlockDataSet()", ex);
                Handler.Error(ErrorNumber.FDT_Call, "GetInformation failed", ex);
                throw new COMException("GetInformation", ex);
            }
        }

        void IFdtEvents.OnParameterChanged(string systemTag, string parameterDocument)
        {
            // Only logs; string.Format prints a null argument as an empty string, not as "null
            // reference" as the other handlers do.
            mFdtLogger.Info(string.Format("IFdtEvents.OnParameterChanged({0},{1})", systemTag, parameterDocument));
        }

        void IFdtEvents.OnChildParameterChanged(string systemTag)
        {
            // Only logs the notification; no kernel state is touched.
            if (systemTag != null)
                mFdtLogger.Info(string.Format("IFdtEvents.OnChildParameterChanged({0})", systemTag));
            else
                mFdtLogger.Info(string.Format("IFdtEvents.OnChildParameterChanged({0})", "null reference"));
        }

        #endregion

        #region IDtmParameter Members

        string IDtmParameter.GetParameters(string path)
        {
            if (path != null)
                mFdtLogger.Info(string.Format("IDtmParameter.GetParameters({0})", path));
            else
                mFdtLogger.Info(string.Format("IDtmParameter.GetParameters({0})", "null reference"));
            try
            {
                // path is forwarded unchanged, null included, and the resulting parameter document
                // is logged in full.
                string parameters = Kernel.Parameters.GetParameters(path);
                mFdtLogger.Info(string.Format("IDtmParameter.GetParameters() returned {0}", parameters));
                return parameters;
            }
            catch (Exception ex)
            {
                mKernel.ErrorLogger.Error("IDtmParameter.GetParameters()", ex);
                Handler.Error(ErrorNumber.FDT_Call, "GetParameters failed", ex);
                throw new COMException(ex.Message);
            }
        }

        bool IDtmParameter.SetParameters(string path, string xmldoc)
        {
            string s = (path != null) ? path : "null reference";
            string v = (xmldoc != null) ? xmldoc : "null reference";
            mFdtLogger.Info(string.Format("IDtmParameter.SetParameters({0},{1})", s, v));
            try
            {
                // The complete XML document is logged before it reaches the kernel, so large
                // documents produce equally large log lines.
                bool ok = Kernel.Parameters.SetParameters(path, xmldoc);
                mFdtLogger.Info(string.Format("IDtmParameter.SetParameters() returned {0}", ok.ToString()));
                return ok;
            }
            catch (Exception ex)
            {
                mKernel.ErrorLogger.Error("IDtmParameter.SetParameters()", ex);
                Handler.Error(ErrorNumber.FDT_Call, "SetParameters failed", ex);
                throw new COMException(ex.Message);
            }
        }

        #endregion

        #region IDtmActiveXInformation Members

        string IDtmActiveXInformation.GetActiveXGuid(string fcall)
        {
            if (fcall != null)
                mFdtLogger.Info(string.Format("IDtmActiveXInformation.GetActiveXGuid({0})", fcall));
            else
                mFdtLogger.Info(string.Format("IDtmActiveXInformation.GetActiveXGuid({0})", "null reference"));
            try
            {
                // ActiveX lookups are answered by the kernel's Functions part; fcall is forwarded
                // unchanged.
                string guid = Kernel.Functions.GetActiveXGuid(fcall);
                mFdtLogger.Info(string.Format("IDtmActiveXInformation.GetActiveXGuid() returned {0}", guid));
                return guid;
            }
            catch (Exception ex)
            {
                mKernel.ErrorLogger.Error("IDtmActiveXInformation.GetActiveXGuid()", ex);
                Handler.Error(ErrorNumber.FDT_Call, "GetActiveXGuid failed", ex);
                throw new COMException(ex.Message);
            }
        }

        string IDtmActiveXInformation.GetActiveXProgId(string fcall)
        {
            if (fcall != null)
                mFdtLogger.Info(string.Format("IDtmActiveXInformation.GetActiveXProgId({0})", fcall));
            else
                mFdtLogger.Info(string.Format("IDtmActiveXInformation.GetActiveXProgId({0})", "null reference"));
            try
            {
                string progID = Kernel.Functions.GetActiveXProgId(fcall);
                mFdtLogger.Info(string.Format("IDtmActiveXInformation.GetActiveXProgId() returned {0}", progID));
                return progID;
            }
            catch (Exception ex)
            {
                mKernel.ErrorLogger.Error("IDtmActiveXInformation.GetActiveXProgId()", ex);
                Handler.Error(ErrorNumber.FDT_Call, "GetActiveXProgId failed", ex);
                throw new COMException(ex.Message);
            }
        }

        #endregion

        #region IDtmChannel Members
        /// <summary>
        /// Returns the channel collection (all channels of the DTM)
        /// </summary>
        /// <returns>Collection of the channels</returns>
        IFdtChannelCollection IDtmChannel.GetChannels()
        {
            mFdtLogger.Info("IDTMChannel.GetChannels()");
            try
            {
                // Returns whatever Kernel.Channels yields and logs its Count along with it.
                IFdtChannelCollection l = Kernel.Channels;
                mFdtLogger.Info(string.Format("IDtmChannel.GetChannels() returned {0} , Channels.Count: {1}", l.ToString() ,l.Count.ToString()));
                return l;
            }
            catch (Exception ex)
            {
                mKernel.ErrorLogger.Error("IDtmChannel.GetChannels()", ex);
                Handler.Error(ErrorNumber.FDT_Call, "GetChannels failed", ex);
                throw new COMException(ex.Message);
            }
        }

        #endregion

        #region UCOMIPersistStreamInit Members

        void UCOMIPersistStreamInit.InitNew()
        {
            mFdtLogger.Info("Jigfdt.COMInterop.UCOMIPersistStreamInit.InitNew()");
            try
            {
                // This persistence initialisation goes through mKernel.Persistence and is separate
                // from IDtm.InitNew, which goes through Kernel.InitNew.
                mKernel.Persistence.InitNew();
            }
            catch (Exception ex)
            {
                mKernel.ErrorLogger.Error("Jigfdt.COMInterop.UCOMIPersistStreamInit.InitNew()", ex);
                Handler.Error(ErrorNumber.FDT_Call, "UCOMIPersistStreamInit.InitNew failed", ex);
                throw new COMException(ex.Message);
            }
        }

        int UCOMIPersistStreamInit.IsDirty()
        {
            return 0;
        }

        void UCOMIPersist.GetClassID(out Guid guid)
        {
            // Both GetClassID implementations report the same identifier, taken from the
            // subclass's MyGuid.
            guid = MyGuid();
        }

        void UCOMIPersistStreamInit.GetClassID(out Guid guid)
        {
            guid = MyGuid();
        }

        void UCOMIPersistStreamInit.GetSizeMax(out long size)
        {
            size = 3333;
        }

        /// <summary>
        /// Supplies the class identifier reported by both GetClassID methods.
        /// </summary>
        protected abstract Guid MyGuid();

        void UCOMIPersistStreamInit.Load(UCOMIStream stream)
        {
            string s = stream != null ? stream.ToString() : "null reference";
            mFdtLogger.Info(string.Format("Jigfdt.COMInterop.UCOMIPersistStreamInit.Load({0})", s));
            try
            {
                // The flag is set before loading and is not reset if Load throws, so after a
                // failed load the kernel still reports having been loaded from persistence.
                mKernel.IsLoadedByPersistence = true;
                mKernel.Persistence.Load(stream);
            }
            catch (PersistenceLoadException ex)
            {
                mKernel.ErrorLogger.Error("Jigfdt.COMInterop.UCOMIPersistStreamInit.Load()", ex);
                // A PersistenceLoadException is shown to the user in a modal box and, unlike other
                // failures, is not passed to Handler.Error; both paths end in the same
                // COMException.
                MessageBox.Show(ex.Message, "Load Exception");
                
                throw new COMException("persist", ex);
            }
            catch (Exception ex)
            {
                mKernel.ErrorLogger.Error("Jigfdt.COMInterop.UCOMIPersistStreamInit.Load()", ex);
                Handler.Error(ErrorNumber.FDT_Call, "UCOMIPersistStreamInit.Load", ex);
                throw new COMException("persist", ex);
            }
        }

        void UCOMIPersistStreamInit.Save(UCOMIStream stream, bool b)
        {
            string s = stream != null ? stream.ToString() : "null reference";
            mFdtLogger.Info(string.Format("Jigfdt.COMInterop.UCOMIpersistStreamInit.Save({0},{1}", s, b.ToString()));
            try
            {
                // The boolean b is only logged; it is not passed to the kernel.
                mKernel.Persistence.Save(stream);
            }
            catch (Exception ex)
            {
                mKernel.ErrorLogger.Error("Jigfdt.COMInterop.UCOMIPersistStreamInit.Save()", ex);
                Handler.Error(ErrorNumber.FDT_Call, "UCOMIPersistStreamInit.Save", ex);
                throw new COMException("persist", ex);
            }
        }
        #endregion

        #region IDTMTrace Members

        public TraceEventHandler TraceEvent
        {
            // Getter and setter both go straight to the kernel, so the trace handler is held there
            // and not in this object.
            get { return Kernel.TraceEvent; }
            set { Kernel.TraceEvent = value; }
        }

        #endregion

        #region IBO3 Members

        public string SysTag
        {
            // SysTag and ISystemTag.SystemTag read two different kernel members, Kernel.SysTag and
            // Kernel.Systemtag.
            get { return Kernel.SysTag; }
        }

        string ISystemTag.SystemTag
        {
            get { return Kernel.Systemtag; }
        }

        public string DeviceName
        {
            get { return Kernel.DeviceName; }
        }

        public string Address
        {
            get { return Kernel.Address; }
        }

        /// <summary>
        /// Both file properties return an empty string unless a subclass overrides them with a file
        /// path.
        /// </summary>
        public virtual string DeviceIconFile
        {
            get
            {
                return "";
            }
        }

        public virtual string CompanyLogoFile
        {
            get
            {
                return "";
            }
        }

        void IBO.SetUserLanguage(string language)
        {
            // The language must equal one of the available keys exactly, because string equality
            // is ordinal and case-sensitive. For example, "de-DE" becomes
            // CultureInfo("de-DE").LCID, 1031, which is passed to the kernel. An unknown language,
            // or a null list, leaves the current language unchanged. A matching key that is not a
            // valid culture name makes the CultureInfo constructor throw, and nothing here catches
            // that. This path calls the kernel directly, so it is neither logged nor followed by
            // the container check done in IDtm.SetLanguage.
            var availableLanguages = GetAvailableUserLanguages();
            if (availableLanguages == null)
                return;
            foreach(var availableLanguage in availableLanguages)
            {
                if(availableLanguage == language)
                {
                    var cultureInfo = new CultureInfo(language);
                    var lcid = cultureInfo.LCID;
                    mKernel.SetLanguage(lcid);
                    return;
                }
            }
        }

        int IBO.UserLanguage
        {
            get { return Kernel.LanguageId; }
        }

        bool IBO.IsOnline()
        {
            // Only the Online kernel state counts as online; every other state returns false.
            return mKernel.State == FDT.DTMState.Online;
        }

        IParameters IBO.Parameters
        {
            get { return GetIParameters(); }
        }

        /// <summary>
        /// Override if you want to support this feature
        /// </summary>
        IOnlineManager IBO.OnlineManager
        {
            get { return GetIOnlineManager(); }
        }

        /// <summary>
        /// The default of null means the feature is not offered; IBO.OnlineManager and
        /// IBO.Parameters return whatever these two methods yield.
        /// </summary>
        protected virtual IOnlineManager GetIOnlineManager()
        {
            return null;
        }

        protected virtual IParameters GetIParameters()
        {
            return null;
        }

        /// <summary>
        /// Get an array of languages, the user can select
        /// </summary>
        string[] IBO.AvailableUserLanguages
        {
            get { return GetAvailableUserLanguages(); }
        }

        /// <summary>
        /// Copies the dictionary keys into an array in the dictionary's enumeration order. With no
        /// languages it returns null, not an empty array, so IBO.AvailableUserLanguages can yield
        /// null and SetUserLanguage checks for that.
        /// </summary>
        protected string[] GetAvailableUserLanguages()
        {
            IReadOnlyDictionary<string, string> languages = Kernel.Localization.AvailableLanguages;
            if (languages.Count > 0)
            {
                string[] retVal = new string[languages.Count];

                int i = 0;
                foreach (string x in languages.Keys)
                {
                    retVal[i] = x;
                    i++;
                }

                return retVal;
            }

            return null;
        }

        int[] IBO.EnabledDeviceIndexes
        {
            get { return GetEnabledSubDeviceIndexes(); }
        }

        /// <summary>
        /// When you DTM is a Composite DTM, you can return sub DTMs as an IntArray. 
        /// 
        /// When this method is not overriden or you return an empty array or 
        /// null, the Clients, which support composite DTMs, will not show this as an sub eDevice at all, otherwise
        /// they will try to map each index to an own sub eDevice!
        /// </summary>
        /// <returns>all sub device indexes</returns>
        protected virtual int[] GetEnabledSubDeviceIndexes()
        {
            return new int[] { };
        }

        #endregion

        #region IBO2 Members

        string IBO2.DtmVersion
        {
            get { return mKernel.Information.VersionNumber; }
        }

        string IBO2.GetInstallpath()
        {
            return GetInstallPath();
        }

        /// <summary>
        /// Empty string by default; IBO2.GetInstallpath forwards to this method.
        /// </summary>
        protected virtual string GetInstallPath()
        {
            return string.Empty;
        }

        bool IBO2.IsDtmRemoteControlled
        {
            get
            {
                return mIsDtmRemoteControlled;
            }

            set
            {
                mIsDtmRemoteControlled = value;
            }
        }

        /// <summary>
        /// Remote clients subscribe to these events; within this class they are raised only by the
        /// IBOInternal Raise methods below.
        /// </summary>
        public event ProgressChangedEventHandler ProgressChanged;

        public event ErrorOccurredEventHandler ErrorOccurred;

        public event DeviceTransferFinishedEventHandler DeviceTransferFinished;

        void IBOInternal.RaiseDeviceTransferFinishedEvent(string requestUuid)
        {
            // Each subscriber is started separately with BeginInvoke, so this method returns
            // without waiting for remote handlers, and a slow handler does not hold up the others.
            // If starting a handler throws, that handler is unsubscribed, the failure is logged
            // and the loop goes on. Example: with three subscribers where the second throws, the
            // first and third are invoked and only the second is removed.
            if (DeviceTransferFinished == null)
                return;

            DeviceTransferFinishedEventHandler eventHandler = null;
            Delegate[] invocationList = null;

            try
            {
                // Splitting the multicast delegate lets each subscriber be started, and on failure
                // removed, on its own.
                invocationList = DeviceTransferFinished.GetInvocationList();
            }
            catch (MemberAccessException)
            {
                throw;
            }

            if (invocationList == null)
                return;

            foreach (Delegate invocationItem in invocationList)
            {
                try
                {
                    eventHandler = (DeviceTransferFinishedEventHandler)invocationItem;
                    eventHandler.BeginInvoke(new DeviceTransferFinishedEventArgs(requestUuid), null, null);
                }
                catch (Exception ex)
                {
                    // eventHandler still refers to the subscriber whose dispatch failed, so only
                    // that one is removed; this does not disturb the loop, because the loop
                    // iterates the array taken earlier.
                    DeviceTransferFinished -= eventHandler;
                    mKernel.ErrorLogger.Error("RaiseDeviceTransferFinishedEvent for remote plugin failed", ex);
                }
            }
        }

        /// <summary>
        /// Same fan-out as RaiseDeviceTransferFinishedEvent; a new ProgressChangedEventArgs holding
        /// the percentage, text and on/off flag is built for each subscriber.
        /// </summary>
        void IBOInternal.RaiseProgressChangedEvent(int progressPercent, string progressText, bool progressOn)
        {
            // ProgressChanged is set only in the case it is a RemoteProgress connection and the DTM is 
            // launched in remote mode.

            if (ProgressChanged == null)
                return;

            ProgressChangedEventHandler eventHandler = null;
            Delegate[] invocationList = null;

            try
            {
                invocationList = ProgressChanged.GetInvocationList();
            }
            catch (MemberAccessException)
            {
                throw;
            }

            if (invocationList == null)
                return;

            foreach (Delegate invocationItem in invocationList)
            {
                try
                {
                    eventHandler = (ProgressChangedEventHandler)invocationItem;
                    eventHandler.BeginInvoke(new ProgressChangedEventArgs(progressPercent, progressText, progressOn), null, null);
                }
                catch (Exception ex)
                {
                    ProgressChanged -= eventHandler;
                    mKernel.ErrorLogger.Error("RaiseProgressChangedEvent for remote plugin failed", ex);
                }
            }
        }

        /// <summary>
        /// Same asynchronous fan-out, carrying only the error message.
        /// </summary>
        void IBOInternal.RaiseErrorOccurredEvent(string errorMessage)
        {
            if (ErrorOccurred == null)
                return;

            ErrorOccurredEventHandler eventHandler = null;
            Delegate[] invocationList = null;

            try
            {
                invocationList = ErrorOccurred.GetInvocationList();
            }
            catch (MemberAccessException)
            {
                throw;
            }

            if (invocationList == null)
                return;

            foreach (Delegate invocationItem in invocationList)
            {
                try
                {
                    eventHandler = (ErrorOccurredEventHandler)invocationItem;
                    eventHandler.BeginInvoke(new ErrorOccurredEventArgs(errorMessage), null, null);
                }
                catch (Exception ex)
                {
                    ErrorOccurred -= eventHandler;
                    mKernel.ErrorLogger.Error("RaiseErrorOccurredEvent for remote plugin failed", ex);
                }
            }
        }

        /// <summary>
        /// Reset notifications carry no arguments, so BeginInvoke receives only the callback and
        /// the state object, both null.
        /// </summary>
        void IBOInternal.RaiseResetExecutedEvent()
        {
            if (ResetExecuted == null)
                return;

            ResetExecutedEventHandler eventHandler = null;
            Delegate[] invocationList = null;

            try
            {
                invocationList = ResetExecuted.GetInvocationList();
            }
            catch (MemberAccessException)
            {
                throw;
            }

            if (invocationList == null)
                return;

            foreach (Delegate invocationItem in invocationList)
            {
                try
                {
                    eventHandler = (ResetExecutedEventHandler)invocationItem;
                    eventHandler.BeginInvoke(null, null);
                }
                catch (Exception ex)
                {
                    ResetExecuted -= eventHandler;
                    mKernel.ErrorLogger.Error("RaiseResetExecutedEvent for remote plugin failed", ex);
                }
            }
        }

        /// <summary>
        /// Same pattern as RaiseResetExecutedEvent, for the end of a reset.
        /// </summary>
        void IBOInternal.RaiseResetFinishedEvent()
        {
            if (ResetFinished == null)
                return;

            ResetFinishedEventHandler eventHandler = null;
            Delegate[] invocationList = null;

            try
            {
                invocationList = ResetFinished.GetInvocationList();
            }
            catch (MemberAccessException)
            {
                throw;
            }

            if (invocationList == null)
                return;

            foreach (Delegate invocationItem in invocationList)
            {
                try
                {
                    eventHandler = (ResetFinishedEventHandler)invocationItem;
                    eventHandler.BeginInvoke(null, null);
                }
                catch (Exception ex)
                {
                    ResetFinished -= eventHandler;
                    mKernel.ErrorLogger.Error("RaiseResetFinishedEvent for remote plugin failed", ex);
                }
            }
        }

        /// <summary>
        /// Same fan-out; the request id and the I/O command travel together in one
        /// DeviceTransferStartedEventArgs per subscriber.
        /// </summary>
        void IBOInternal.RaiseDeviceTransferStartedEvent(string requestUuid, string ioCommand)
        {
            if (DeviceTransferStarted == null)
                return;

            DeviceTransferStartedEventHandler eventHandler = null;
            Delegate[] invocationList = null;

            try
            {
                invocationList = DeviceTransferStarted.GetInvocationList();
            }
            catch (MemberAccessException)
            {
                throw;
            }

            if (invocationList == null)
                return;

            foreach (Delegate invocationItem in invocationList)
            {
                try
                {
                    eventHandler = (DeviceTransferStartedEventHandler)invocationItem;
                    eventHandler.BeginInvoke(new DeviceTransferStartedEventArgs(requestUuid, ioCommand), null, null);
                }
                catch (Exception ex)
                {
                    DeviceTransferStarted -= eventHandler;
                    mKernel.ErrorLogger.Error("RaiseDeviceTransferStartedEvent for remote plugin failed", ex);
                }
            }
        }

        public event ResetExecutedEventHandler ResetExecuted;

        public event ResetFinishedEventHandler ResetFinished;

        public event DeviceTransferStartedEventHandler DeviceTransferStarted;

        #region Remote DTMs2 Methoden
        public event EventHandler AllGUIFunctionsClosed;

        /// <summary>
        /// Re-raises the kernel's event with this object as sender; the null-conditional call does
        /// nothing when there are no subscribers. Unlike the Raise methods above, handlers run
        /// synchronously on the thread that raised the kernel event.
        /// </summary>
        private void AllGUIFunctionsClosedEventHandler(object sender, EventArgs eventArgs)
        {
            AllGUIFunctionsClosed?.Invoke(this, eventArgs);
        }

        #endregion
        #endregion
        /// <summary>
        /// Returns all open GUI functions of the DTM
        /// </summary>
        /// <returns>List of the open functions, empty if there is no kernel</returns>
        List<IDtmPo> IDtmFunctions.GetAllOpenDtmFunctions()
        {
            // Copies the open functions into a new list, so callers can change the list without
            // touching the kernel's dictionary; with no kernel or no Functions part, an empty list
            // is returned.
            if (mKernel != null && mKernel.Functions !=null)
            {
                return new List<IDtmPo>(mKernel.Functions.OpenedGUIFunctions.Values);
            }
            else
            {
                return new List<IDtmPo>();
            }
        }

        IDtmPo IDtmFunctions.GetDtmFunction(int functionId)
        {
            if (mKernel != null && mKernel.Functions != null)
            {
                // Returns the first open function whose FunctionId matches, or null when none
                // matches or there is no kernel.
                return new List<IDtmPo>(mKernel.Functions.OpenedGUIFunctions.Values).Find(po => po.FunctionId == functionId);
            }
            return null;
        }

        bool IDtmFunctions2.CloseAllGUIRequest()
        {
            // Closing is possible only when the kernel's event sink also implements IFdtActiveX;
            // otherwise the request is refused with false.
            IFdtActiveX activeX = mKernel.IDtmEvents as IFdtActiveX;
            if (activeX != null)
            {
                var str = mKernel.Functions.OpenedGUIFunctions;
                // Asks the container to close each open function by its uuid key and stops at the
                // first refusal; functions closed before that stay closed. With no open functions
                // the result is true.
                foreach (string uuid in str.Keys)
                {
                    if (!activeX.CloseActiveXControlRequest(uuid))
                    {
                        return false;
                    }
                }
                return true;
            }
            else
            {
                return false;
            }
        }

        #region Resolve Methods

        /// <summary>
        /// Reads from this DTM's own container; types not registered by InitializeContainer,
        /// OnAfterMakeKernel or a subclass are left to Unity's default resolution.
        /// </summary>
        public T Resolve<T>()
        {
            return mContainer.Resolve<T>();
        }

        protected void RegisterInstance<T>(T instance)
        {
            mContainer.RegisterInstance<T>(instance);
        }

        /// <summary>
        /// Transient registration: under Unity's default lifetime, each Resolve creates a new T2.
        /// </summary>
        protected void RegisterType<T1, T2>() where T2 : T1
        {
            mContainer.RegisterType<T1, T2>();
        }

        protected void RegisterTypeSingleton<T1, T2>() where T2 : T1
        {
            // ContainerControlledLifetimeManager makes the container create T2 once, on first
            // resolve, and return that same instance afterwards.
            mContainer.RegisterType<T1, T2>(new ContainerControlledLifetimeManager());
        }

        #endregion Resolve Methods

        /// <summary>
        /// Called from the constructor before MakeKernel. Overrides should call this base version,
        /// because without it Resolve cannot return this DTM or its IBOInternal view.
        /// </summary>
        public virtual void InitializeContainer()
        {
            // T is inferred as DTMBObase, the static type of this here, so the registration is
            // keyed on the base class and not on the concrete subclass type.
            RegisterInstance(this);
            
            RegisterInstance<IBOInternal>(this);
        }
    }
}
