/*
 * Wraps the user32 and kernel32 calls that install, chain and remove the mouse hook, and posts a
 * synthetic left-button press and release to a window.
 */
using System;
using System.Runtime.InteropServices;

namespace DRASATOR.ExtensionPlugIn.ComInterfaces.Helper
{
    #region Methods
    public static class NativeMethods
    {
        [DllImport("user32.dll")]
        internal static extern IntPtr SetWindowsHookEx(
            HookType idHook,
            HookProc lpfn,
            IntPtr hMod,
            int dwThreadId);

        [DllImport("user32.dll")]
        internal static extern int UnhookWindowsHookEx(
            IntPtr hHook);

        [DllImport("user32.dll")]
        internal static extern IntPtr CallNextHookEx(
            IntPtr p0,
            int nCode,
            UIntPtr wParam,
            IntPtr lParam);

        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern IntPtr GetModuleHandle(
            string lpModuleName);

        [DllImport("user32.dll")]
        internal static extern IntPtr PostMessage(IntPtr hWnd, uint Msg, int wParam, int lParam);

        /// <summary>
        /// PostMessage only queues the messages and returns, so the window's own message loop
        /// handles the down and then the up later, not before this method returns.
        /// </summary>
        public static void TriggerMouseClick(IntPtr hWnd)
        {
            PostMessage(hWnd, (uint)MouseMessage.LButtonDown, 0, 0xC0348);
            PostMessage(hWnd, (uint)MouseMessage.LButtonUp, 0, 0xC0348);
        }
    }
    #endregion Methods
}
