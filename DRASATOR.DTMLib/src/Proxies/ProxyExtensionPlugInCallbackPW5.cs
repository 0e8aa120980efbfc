/*
 * Exposes a COM extension plug-in callback through the .NET callback interfaces by forwarding each
 * call to the wrapped COM object and returning its result unchanged. Connect and Disconnect first
 * log the calling process id, the main window title and the managed thread id and name. Project
 * results are converted with as, so a COM project object that lacks the .NET IProject interface
 * comes back as null instead of throwing.
 */
using DRASATOR.ExtensionPlugIn.ComInterfaces;
using DRASATOR.IDTMLib.DTMExtension;
using Ixmetia.DTMKit.Trace;
using IProject = DRASATOR.IDTMLib.DTMExtension.IProject;


namespace DRASATOR.DTMLib.Proxies
{
    public class ProxyExtensionPlugInCallbackPW5 : IExtensionPlugInCallback4, IExtensionPlugInCallback6
    {
        /// <summary>
        /// Every member except SetFdtContainerObject and the event forwards to this object.
        /// </summary>
        private readonly DRASATOR.ExtensionPlugIn.ComInterfaces.IExtensionPlugInCallback mExtensionPlugInCOMCallback;
        /// <summary>
        /// Receives the context lines written by Connect and Disconnect.
        /// </summary>
        private Ixmetia.DTMKit.Trace.KitLogger mLogger;

        public ProxyExtensionPlugInCallbackPW5(DRASATOR.ExtensionPlugIn.ComInterfaces.IExtensionPlugInCallback extensionPlugInCOMCallback, KitLogger logger)
        {
            mExtensionPlugInCOMCallback = extensionPlugInCOMCallback;
            mLogger = logger;
        }

        #region Implementation of IExtensionPlugInCallback

        public bool Connect()
        {
            // A thread without a name, or a process without a main window, contributes empty text;
            // the process is queried twice.
            string currentContext = $"Current Prozess:{System.Diagnostics.Process.GetCurrentProcess().Id}:{System.Diagnostics.Process.GetCurrentProcess().MainWindowTitle}; Current Thread:{System.Threading.Thread.CurrentThread.ManagedThreadId}:{System.Threading.Thread.CurrentThread.Name}";
            mLogger.Info("PW5-Proxy.Connect from context:" + currentContext);
            // The COM result is returned as it is.
            return mExtensionPlugInCOMCallback.Connect();
        }

        public bool Disconnect()
        {
            string currentContext = $"Current Prozess:{System.Diagnostics.Process.GetCurrentProcess().Id}:{System.Diagnostics.Process.GetCurrentProcess().MainWindowTitle}; Current Thread:{System.Threading.Thread.CurrentThread.ManagedThreadId}:{System.Threading.Thread.CurrentThread.Name}";
            // Logged before the COM call, so the line appears even if the call fails.
            mLogger.Info("PW5-Proxy.Disconnect from context:" + currentContext);
            return mExtensionPlugInCOMCallback.Disconnect();
        }

        #endregion
        #region IExtensionPlugInCallback Members

        public IProject OpenProject(string projectFile)
        {
            // as yields null instead of throwing when the COM result does not implement the .NET
            // IProject.
            return mExtensionPlugInCOMCallback.OpenProject(projectFile) as IProject;
        }

        public IProject NewProject(string projectFile)
        {
            return mExtensionPlugInCOMCallback.NewProject(projectFile) as IProject;
        }

        public IProject LoadedProject()
        {
            return mExtensionPlugInCOMCallback.LoadedProject() as IProject;
        }

        public void ShowOptionDialog()
        {
            mExtensionPlugInCOMCallback.ShowOptionDialog();
        }
        public bool ExitQuanevel()
        {
            // Maps to the COM method spelled ExitQuaneVel.
            return mExtensionPlugInCOMCallback.ExitQuaneVel();
        }

        public void HideQuanevelMenuBar()
        {
            mExtensionPlugInCOMCallback.HideQuaneVelMenuBar();
        }

        public void ShowProgressWindow(string ioTransfer)
        {
            mExtensionPlugInCOMCallback.ShowProgressWindow(ioTransfer);
        }

        public void CloseProgressWindow()
        {
            mExtensionPlugInCOMCallback.CloseProgressWindow();
        }

        public void PerformProgressValue(float value, string state)
        {
            // Value and state text are passed through without any range check.
            mExtensionPlugInCOMCallback.PerformProgressValue(value, state);
        }

        public event ProgressWindowShownDelegate ProgressWindowShownEvent;

        public void RaiseProgressWindowShownEvent()
        {
            // Raising is delegated to the COM callback.
            mExtensionPlugInCOMCallback.RaiseProgressWindowShownEvent();
        }

        public bool SaveProject(string projectFile)
        {
            return mExtensionPlugInCOMCallback.SaveProject(projectFile);
        }

        public bool IsLoadedInQuanevelDirectMode
        {
            // Read from the COM object on every access, never cached.
            get { return mExtensionPlugInCOMCallback.IsLoadedInQuaneVelDirectMode; }
        }

   
        public bool UploadSynchronously()
        {
            return mExtensionPlugInCOMCallback.UploadSynchronously();
        }

        public bool DownloadSynchronously()
        {
            return mExtensionPlugInCOMCallback.DownloadSynchronously();
        }

        public void SetFdtContainerObject(Jigfdt.Fdt100.IFdtContainer fdtContainer)
        {

        }


        #endregion
        public bool IsDtmOnline
        {
            // Read from the COM object on every access, never cached.
            get { return mExtensionPlugInCOMCallback.IsDtmOnline; }
        }

        public void CloseOpenQuaneVelMenu()
        {
            mExtensionPlugInCOMCallback.CloseOpenQuaneVelMenu();
        }
    }

}
