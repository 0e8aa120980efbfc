/*
 * Each higher-level member casts the wrapped callback with as to the interface level that declares
 * it, and calls through only when the cast succeeds. Connect and Disconnect need no cast because
 * the constructor's type already has them.
 */
using DRASATOR.IDTMLib.DTMExtension;

namespace DRASATOR.DTMLib.Proxies
{
    /// <summary>
    /// Presents the .NET extension callback of an older frame through the current callback
    /// interfaces. Each member forwards to the wrapped callback where it implements that member's
    /// interface; otherwise the member does nothing and answers false or null.
    /// </summary>
    public class ProxyExtensionPlugInCallbackPW4 : IExtensionPlugInCallback4
    {
        private readonly IExtensionPlugInCallback mCallback;

        public ProxyExtensionPlugInCallbackPW4(IExtensionPlugInCallback callback)
        {
            mCallback = callback;
        }

        /// <summary>
        /// The casts run on every access and nothing is cached; a callback lacking a level gives
        /// null here.
        /// </summary>
        private IExtensionPlugInCallback2 Callback2 => mCallback as IExtensionPlugInCallback2;
        private IExtensionPlugInCallback3 Callback3 => mCallback as IExtensionPlugInCallback3;
        private IExtensionPlugInCallback4 Callback4 => mCallback as IExtensionPlugInCallback4;

        public bool Connect() => mCallback.Connect();

        public bool Disconnect() => mCallback.Disconnect();

        public IProject OpenProject(string projectFile) => Callback2?.OpenProject(projectFile);

        public IProject NewProject(string projectFile) => Callback2?.NewProject(projectFile);

        public IProject LoadedProject() => Callback2?.LoadedProject();

        public void ShowOptionDialog() => Callback2?.ShowOptionDialog();

        /// <summary>
        /// The &amp;&amp; keeps the call from running on a null level-2 callback.
        /// </summary>
        public bool ExitQuanevel() => Callback2 != null && Callback2.ExitQuanevel();

        public void HideQuanevelMenuBar() => Callback2?.HideQuanevelMenuBar();

        public void ShowProgressWindow(string ioTransfer) => Callback3?.ShowProgressWindow(ioTransfer);

        public void CloseProgressWindow() => Callback3?.CloseProgressWindow();

        public void PerformProgressValue(float value, string state) => Callback3?.PerformProgressValue(value, state);

        public event ProgressWindowShownDelegate ProgressWindowShownEvent
        {
            // Without level 3 the handler is stored nowhere, so it is never raised and removing it
            // does nothing.
            add { if (Callback3 != null) Callback3.ProgressWindowShownEvent += value; }
            remove { if (Callback3 != null) Callback3.ProgressWindowShownEvent -= value; }
        }

        public void RaiseProgressWindowShownEvent() => Callback3?.RaiseProgressWindowShownEvent();

        /// <summary>
        /// Without level 4 the project counts as not saved.
        /// </summary>
        public bool SaveProject(string projectFile) => Callback4 != null && Callback4.SaveProject(projectFile);

        public bool IsLoadedInQuanevelDirectMode => Callback4 != null && Callback4.IsLoadedInQuanevelDirectMode;
    }
}
