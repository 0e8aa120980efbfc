namespace Ixmetia.DTMKit
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Windows.Forms;
    using Jigfdt.Fdt100;
    using DRASATOR.ExtensionPlugIn.ComInterfaces;
    using Microsoft.Win32;
    using Ixmetia.Common.Helper;
    using Ixmetia.Common.Localization;
    using Ixmetia.DTMKit.DeviceDescription;
    using Ixmetia.DTMKit.Engine;
    using Ixmetia.DTMKit.Trace;
    using Ixmetia.DTMKit.XML;
    using Ixmetia.IDTMKit.DtmFunctions;
    using Ixmetia.ProtocolContract;
    using Function = Ixmetia.DTMKit.Engine.Function;

    ///<summary>
    /// The DTMPO class is a template Dtm user control.
    ///</summary>
    public class DTMPO : MouseClickAwareUserControl, IDtmActiveXControl, IDtm2Component, IDtmpoCommDtm, IDtmPo, IViewActivityTransmitter
    {
        
        protected Container components = null;

        /// <summary>
        /// Microsoft Call Id to identify Communication Interface.
        /// </summary>
        protected string InvokeId;

        /// <summary>
        /// If DTM is loaded into FDT2 container this property value is set true.
        /// </summary>
        private bool mIsEmbeddedControl;

        /// <summary>
        /// Set when PrepareToRelease has been executed.
        /// </summary>
        private bool mPrepareToReleaseExecuted;

        /// <summary>
        /// Get/set flag if the DTMPO uses an embedded control for GUI.
        /// </summary>
        public bool IsEmbeddedControl { get { return mIsEmbeddedControl; } set { mIsEmbeddedControl = value; } }

        /// <summary>
        /// Get Dtm2 user control.
        /// Function Call is stored in Dtm2UserControl.
        /// </summary>
        private IParameterDataSetBase mDtm2DataSet;
        public IParameterDataSetBase DTM2DataSet
        {
            get { return mDtm2DataSet; }
        }
        
        /// <summary>
        /// The DataModel which is read from the function call.
        /// </summary>
        protected Function mDTMFunction;
        
        /// <summary>
        /// Reference to the BO.
        /// </summary>
        public DTMBObase DTM { get; private set; }
       
        /// <summary>
        /// Reference to the BO.
        /// </summary>
        public Function DTMFunction { get { return mDTMFunction; } }

        /// <summary>
        /// Sets up the designer-generated members and the child list. Any failure is logged and
        /// rethrown, so the control is never left half built without a trace.
        /// </summary>
        public DTMPO( )
        {
            try
            {
                InitializeComponent();
                Childs = new List<IDtm2Component>();
            }
            catch (Exception ex)
            {
                KitLogger.GetErrorLogger().Error(ex.ToString());
                throw;
            }
        }

        /// <summary>
        /// Kernel is initialized.
        /// </summary>
        /// <param name="invokeId">InvokeId</param>
        /// <param name="fcall">Function Call</param>
        /// <param name="dtm">DTM</param>
        /// <returns>true, if Initialization is done.</returns>
        bool IDtmActiveXControl.Init(string invokeId, string fcall, IDtm dtm)
        {
            // Stored before the try block, so the catch can unregister with the same id even when
            // the cast or load below throws.
            InvokeId = invokeId;

            try
            {
                // The host must pass a DTMBObase. Any other IDtm makes this cast throw, and that
                // surfaces as the COMException below.
                DTM = (DTMBObase)dtm;

                Localization = DTM.Kernel.Localization;

                XMLFunctionCall xmlConverter = new XMLFunctionCall(DTM.Kernel.XMLManager);
                // A function call that does not parse returns false without registering, so no
                // unregister is needed on this path.
                if (!xmlConverter.Load(fcall))
                {
                    return false;
                }

                // Registration happens before the function lookup, so a later exception must
                // unregister it again in the catch.
                DTM.Kernel.Functions.RegisterGUIFunction(InvokeId, this);

                int functionId = xmlConverter.FunctionId;
                mDTMFunction = DTM.Kernel.Configuration.Functions.List.Get(functionId);

                // A missing function is logged but is not fatal. Init still runs, and the
                // open/disabled flags below are simply skipped.
                if (mDTMFunction == null)
                {
                    string resFormat = "Can't find function with id '{0}' in function list.";
                    string message = string.Format(resFormat, functionId);
                    DTM.Kernel.ErrorLogger.Error(message);
                }

                Init(functionId);
            }
            catch (Exception ex)
            {
                // Undoes the RegisterGUIFunction above. This runs even when the failure came
                // before registration.
                if (DTM != null)
                {
                    DTM.Kernel.Functions.UnregisterGUIFunction(InvokeId);
                    DTM.Kernel.ErrorLogger.Error(ex.Message, ex);
                }

                string errorMessage = "Error while loading OCX!";
                string textLocalized = errorMessage + "\n\n" + ex;
                // The full exception text is embedded, because only the message crosses the COM
                // boundary to the host.
                throw new COMException(textLocalized);
            }

            // Runs only after a successful Init. While the dialog is open the function is marked
            // opened and disabled, and PrepareToRelease reverses both.
            if (mDTMFunction != null)
            {
                mDTMFunction.IsEnabled = false;
                mDTMFunction.IsOpened = true;

                DTM.Kernel.IDtmEvents.OnFunctionChanged(DTM.Kernel.Systemtag);
            }

            return true;
        }

        /// <summary>
        /// Calls the derived classes OnInit.
        /// </summary>
        /// <param name="functionId">FunctionID</param>
        private void Init(int functionId)
        {
            try
            {
                // The function is looked up again by id. For the embedded path the id is -1, which
                // normally finds nothing, so only OnInit runs.
                Function _pFunction = DTM.Kernel.Configuration.Functions.List.Get(functionId);
                if (_pFunction != null)
                {
                    _pFunction.Init();
                }
                OnInit(functionId);
            }
            catch (Exception ex)
            {
                // The error is reported to the kernel and then rethrown, so the caller's own catch
                // still runs.
                DTM.Kernel.OnError(ex.Message, ex);
                throw;
            }
        }

        /// <summary>
        /// Kernel is loaded externally.
        /// </summary>
        /// <param name="functionId">FunctionID</param>
        /// <param name="bo">DTM</param>
        /// <returns>true, if both interface calls are successfull.</returns>
        bool IDtmpoCommDtm.Init(int functionId, DTMBObase bo)
        {
            XMLFunctionCall functionCall = new XMLFunctionCall(bo.Kernel.XMLManager);
            // The external path has no host-supplied call id, so a fresh GUID serves as the
            // InvokeId for registration and close requests.
            string invokeId = Guid.NewGuid().ToString();

            // A function call XML is built from the id, so both init paths share the same parse,
            // register and flag logic.
            bool executeSuccessful = ((IDtmActiveXControl)this).Init(invokeId, functionCall.ToXML(functionId), bo);

            // This hook runs even when the init above returned false.
            OnAfterIDtmpoCommDtmInit(functionId, bo);

            return executeSuccessful;
        }

        protected virtual void OnAfterIDtmpoCommDtmInit(int functionId, DTMBObase bo)
        {   
        }

        /// <summary>
        /// Kernel is loaded within a device.
        /// </summary>
        /// <param name="dataSet">IParameterDataSetBase2</param>
        /// <param name="bo">DTM</param>
        public virtual void InitDtm2(IParameterDataSetBase dataSet, DTMBObase bo)
        {
            // Marks this control as embedded, so CloseRequest goes through PrepareToReleaseDTM2
            // instead of the kernel ActiveX close.
            mIsEmbeddedControl = true;
            DTM = bo;
            mDtm2DataSet = dataSet;
            Init(-1);
        }

        /// <summary>
        /// 
        /// This method is a default implementation.
        /// Used for DTM2 compatibility.
        /// 
        /// </summary>
        bool IDtmpoCommDtm.PrepareToRelease()
        {
            return ((IDtmActiveXControl)this).PrepareToRelease();
        }

        public virtual void PrepareToReleaseDTM2() { }

        /// <summary>
        /// IDtmpoCommDtm.
        /// This method is a default implementation. Used for DTM2 compatibility.
        /// </summary>
        public List<IDtm2Component> Childs { get; protected set; }

        /// <summary>
        /// 
        /// This method is a default implementation. Used for DTM2 compatibility.
        /// 
        /// </summary>
        public virtual void OnlineStateChanged(bool isOnline) {
        }
        
        /// <summary>
        /// Asks the derived class first. Returning false cancels the close and leaves every
        /// registration and flag unchanged.
        /// </summary>
        bool IDtmActiveXControl.PrepareToRelease()
        {
            bool isDialogClosing = OnDialogClosing();
            // The flag is set even when the close is cancelled.
            this.mPrepareToReleaseExecuted = true;

            if (isDialogClosing)
            {
                try
                {
                    // Unregistering and the application-closed notice only happen when a function
                    // was resolved in Init.
                    if (mDTMFunction != null)
                    {
                        OnPrepareToRelease();
                        DTM.Kernel.Functions.UnregisterGUIFunction(InvokeId);
                        DTM.Kernel.OnApplicationClosed(InvokeId);
                    }
                }
                catch (Exception ex)
                {
                    string text = DTM.Kernel.Localization.GetResString(Config.DefaultResource + "ERR_TEXT_ERROR_ON_CLOSING_DIALOG");
                    DTM.Kernel.OnError(text);
                    DTM.Kernel.ErrorLogger.Error(text, ex);
                }
                finally
                {
                    // The flags are restored in finally, so the function shows as closed and
                    // enabled again even when the release steps threw.
                    if (mDTMFunction != null)
                    {
                        mDTMFunction.IsEnabled = true;
                        mDTMFunction.IsOpened = false;

                        DTM.Kernel.IDtmEvents.OnFunctionChanged(DTM.Kernel.Systemtag);
                    }
                }
            }

            return isDialogClosing;
        }
        
        /// <summary>
        /// Embedded controls close themselves. Standalone ones ask the kernel to close the ActiveX
        /// view identified by InvokeId.
        /// </summary>
        public void CloseRequest()
        {
            if (mIsEmbeddedControl)
            {
                PrepareToReleaseDTM2();
            }
            else
            {
                DTM.Kernel.CloseRequestActiveX(InvokeId);
            }
        }

        /// <summary>
        /// Gets called when the DTMPO is initialized (3 methods exists!).
        /// Call super method before accessing the kernel.
        /// </summary>
        /// <param name="functionId">FunctionID</param>
        protected virtual void OnInit(int functionId)
        {
        }

        /// <summary>
        /// Gets called in IDtmActiveXControl.PrepareToRelease.
        /// Call super method before accessing the kernel.
        /// Kernel gets finalized here!!
        /// </summary>
        protected virtual void OnPrepareToRelease()
        {
        }

        /// <summary>
        /// Gets called in IDtmActiveXControl.PrepareToRelease.
        /// To cancel your dialog change the return value to false.
        /// </summary>
        /// <returns>true if dialog closing.</returns>
        protected virtual bool OnDialogClosing()
        {
            return true;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Returns true when the call was queued onto the UI thread, so the caller must return and
        /// let the delegate rerun it there. Returns false when the caller is already on the UI
        /// thread.
        /// </summary>
        protected bool SwitchIntoGuiThread<T>(T highLevelCommand, Action<Command> delegateHandler) where T : Command
        {
            if (this.InvokeRequired)
            {
                BeginInvoke(delegateHandler, highLevelCommand);
                return true;
            }

            return false;
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            // 
            // DTMPO
            // 
            this.Name = "DTMPO";
        }
        #endregion Component Designer generated code

        #region DTM COM REGISTRATION
        // For COM Registration
        [ComRegisterFunction]
        static public void RegisterClass(string key)
        {
            // The registration key comes with the HKEY_CLASSES_ROOT prefix. It is stripped here
            // because OpenSubKey is relative to ClassesRoot.
            StringBuilder sb = new StringBuilder(key);
            sb.Replace(@"HKEY_CLASSES_ROOT\", "");
            RegistryKey k = Registry.ClassesRoot.OpenSubKey(sb.ToString(), true);
            // The Control subkey marks the class as an ActiveX control for hosts.
            k.CreateSubKey("Control").Close();

            RegistryKey inprocServerKey = k.OpenSubKey("InprocServer32", true);
            // CodeBase lets COM locate the assembly by its file path.
            inprocServerKey.SetValue("CodeBase", Assembly.GetExecutingAssembly().CodeBase);
            inprocServerKey.Close();
            k.Close();
        }

        [ComUnregisterFunction]
        static public void UnregisterClass(string key)
        {
            StringBuilder sb = new StringBuilder(key);
            sb.Replace(@"HKEY_CLASSES_ROOT\", "");
            RegistryKey k = Registry.ClassesRoot.OpenSubKey(sb.ToString(), true);
            // The false argument means a missing Control key is not an error during
            // unregistration.
            k.DeleteSubKey("Control", false);

            RegistryKey inprocServerKey = k.OpenSubKey("InprocServer32", true);
            if (inprocServerKey != null)
            {
                inprocServerKey.DeleteValue("CodeBase", false);
                inprocServerKey.Close();
            }
            k.Close();
        }
        #endregion DTM COM REGISTRATION

        /// <summary>
        /// Lazy setting of visible property.
        /// </summary>
        protected override void SetVisibleCore(bool val)
        {
            // Hide requests are ignored. Only a true value reaches the base, so once the control
            // is shown it stays visible.
            if (val)
            {
                base.SetVisibleCore(val);
            }
        }

        bool IDtmPo.CloseDtmFunction()
        {
            // Reset before closing, so the flag reflects only the close started here.
            mPrepareToReleaseExecuted = false;
            CloseRequest();
            return true;
        }

        int IDtmPo.FunctionId
        {
            get
            {
                if (mDTMFunction != null)
                {
                    return mDTMFunction.FunctionId;
                }
                // Throws when Init found no function, because there is no valid id to return.
                throw new Exception("DtmPo should contain a function Id.");
            }
        }

        bool IDtmPo.PrepareToReleaseExecuted
        {
            get { return mPrepareToReleaseExecuted; }
        }

        public virtual void Activate()
        {
        }

        public virtual void Deactivate()
        {
        }

        public virtual bool IsActive { get; private set; }

        /// <summary>
        /// Get/set the localization manager used by the DTMPO instance.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ILocalizationManager Localization
        {
            get
            {
                return mLocalization;
            }
            set
            {
                // The current culture is reapplied and subclasses are notified only when the
                // manager actually changes. Assigning null throws at UseCurrentCulture.
                if (value != mLocalization)
                {
                    mLocalization = value;
                    mLocalization.UseCurrentCulture();

                    OnLocalizationChanged();
                }
            }
        }

        /// <summary>
        /// Gets called when the DTMPO language changes.
        /// </summary>
        protected virtual void OnLocalizationChanged()
        {
        }

        /// <summary>
        /// The localization manager used to retrieve resource strings for the DTMPO at runtime.
        /// </summary>
        private ILocalizationManager mLocalization;

    }
}
