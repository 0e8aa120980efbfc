/*
 * Installs a low-level mouse hook and turns each button-down it sees into an OnMouseMessage event
 * that carries the screen point and the message code. The constructor installs the hook at once.
 * InstallHooks does nothing while a handle is held. UninstallHooks releases the handle and resets
 * it to zero so the hook can be installed again. Dispose and the finalizer both end in
 * UninstallHooks, at most once.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace DRASATOR.ExtensionPlugIn.ComInterfaces.Helper
{
    public class MouseHookHelper : IDisposable
    {
        #region Variables

        /// <summary>
        /// Holds the delegate given to SetWindowsHookEx. Native code keeps only a function pointer,
        /// so without this reference the delegate could be collected while the hook still calls it.
        /// </summary>
        private readonly HookProc mMouseProc;
        private bool mDisposedValue = false;
        #endregion Variables


        #region EventHandlers

        public event EventHandler<MouseMessageEventArgs> OnMouseMessage;

        #endregion EventHandlers


        #region Properties
        /// <summary>
        /// Handle from SetWindowsHookEx. It is zero when no hook is installed, including after a
        /// failed install or when the API is absent.
        /// </summary>
        public IntPtr MouseHook { get; private set; } = IntPtr.Zero;
        #endregion Properties

        #region Constructor
        public MouseHookHelper()
        {
            mMouseProc = LowLevelMouseProc;
            InstallHooks();
        }
        #endregion Constructor

        #region Methods

        /// <summary>
        /// Because of the zero check, a repeated call after a successful install does nothing,
        /// while a repeated call after a failed install tries again.
        /// </summary>
        public void InstallHooks()
        {
            if (MouseHook == IntPtr.Zero)
            {
                using (var curProcess = Process.GetCurrentProcess())
                using (var curModule = curProcess.MainModule)
                {
                    try
                    {
                        var moduleHandle = NativeMethods.GetModuleHandle(curModule.ModuleName);
                        // A thread id of 0 attaches the hook to all threads of the desktop rather
                        // than to a single thread.
                        MouseHook = NativeMethods.SetWindowsHookEx(HookType.LowLevelMouse, mMouseProc, moduleHandle, 0);
                    }
                    catch (Exception e) when (e is EntryPointNotFoundException || e is DllNotFoundException)
                    {
                        // No Windows hook API on this platform (Mono): the control still gets its own
                        // clicks through WndProc, only the outside clicks are not reported.
                    }
                }
            }
        }

        public void UninstallHooks()
        {
            if (MouseHook != IntPtr.Zero)
            {
                NativeMethods.UnhookWindowsHookEx(MouseHook);
            }
            MouseHook = IntPtr.Zero;
        }

        /// <summary>
        /// For negative nCode the event is passed on without inspection. Otherwise only the four
        /// button-down codes raise OnMouseMessage. Every path ends in CallNextHookEx, so later
        /// hooks and the target window still receive the event.
        /// </summary>
        private IntPtr LowLevelMouseProc(int nCode, UIntPtr wParam, IntPtr lParam)
        {
            if (nCode >= 0)
            {
                if (MouseMessages.IsMouseDownParam(wParam.ToUInt32()))
                {
                    try
                    {
                        // Any exception from reading the native record or from a subscriber is
                        // caught here, so the call still reaches CallNextHookEx.
                        MouseLowLevelHookStruct hookStruct = Marshal.PtrToStructure<MouseLowLevelHookStruct>(lParam);
                        OnMouseMessage?.Invoke(this, new MouseMessageEventArgs(hookStruct.pt, (MouseMessage)wParam.ToUInt32()));
                    }
                    catch { }
                }
            }
            return NativeMethods.CallNextHookEx(IntPtr.Zero, nCode, wParam, lParam);
        }
        #endregion Methods

        #region IDisposable Implementation
        protected virtual void Dispose(bool disposing)
        {
            if (!mDisposedValue)
            {
                UninstallHooks();
                mDisposedValue = true;
            }
        }

        // Override finalizer only if Dispose(bool disposing) above has code to free unmanaged resources.
        ~MouseHookHelper()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(false);
        }

        // This code added to correctly implement the disposable pattern.
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion IDisposable Implementation
    }

    #region Helper Classes

    public class MouseMessageEventArgs : EventArgs
    {
        public POINT Position { get; private set; }
        public MouseMessage MessageType { get; private set; }

        public MouseMessageEventArgs(POINT position, MouseMessage msg)
        {
            Position = position;
            MessageType = msg;
        }
    }
    #endregion Helper Classes
}
