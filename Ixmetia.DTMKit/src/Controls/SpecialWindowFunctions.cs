using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace Ixmetia.DTMKit.Controls
{
    /// <summary>
    /// Some useful and cool Win32-API calls.
    /// </summary>
    public class SpecialWindowFunctions
    {
        #region import

        [DllImport("user32.dll")]
        public static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("user32.dll")]
        static extern IntPtr GetParent(IntPtr hWnd);

        [DllImport("User32.dll")]
        public static extern int GetWindowText(IntPtr hWnd, StringBuilder s, int nMaxCount);

        [DllImport("user32.dll")]
        public static extern bool EnableWindow(System.IntPtr hwnd, bool bEnable);

        [DllImport("user32.dll")]
        static extern IntPtr FindWindow(string lpClassName, string lpWindowName);
        #endregion


        /// <summary>
        /// GetWindowHandle
        /// </summary>
        /// <param name="hwnd"></param>
        /// <param name="windowTitle"></param>
        /// <returns></returns>
        public static IntPtr GetWindowHandle(IntPtr hwnd, string windowTitle)
        {
            // Reaching the top of the parent chain without a title match ends the search with
            // IntPtr.Zero.
            if (hwnd == IntPtr.Zero)
            {
                return IntPtr.Zero;
            }

            IntPtr handle = hwnd;
            // The buffer is one longer than the title to leave room for the terminating null.
            // Longer titles are cut off there, so a title that only starts with windowTitle can
            // match. The comparison is case-sensitive.
            if (String.Compare(GetWindowTitle(handle, windowTitle.Length + 1), windowTitle, false) == 0)
            {
                return handle;
            }

            // Walks up the chain of parent windows, one level per recursive call.
            handle = GetParent(handle);
            return GetWindowHandle(handle, windowTitle);
        }

        private static String GetWindowTitle(IntPtr hwnd, int titleLength)
        {
            StringBuilder sb = new StringBuilder(titleLength);
            GetWindowText(hwnd, sb, titleLength);
            return sb.ToString();
        }


        /// <summary>
        /// GetFormFromTitle
        /// </summary>
        /// <param name="windowTitle">Title of window which should get found</param>
        /// <returns>Form as instance of Form for passed windowTitle</returns>
        public static Form GetFormFromTitle(string windowTitle)
        {
            // FindWindow returns IntPtr.Zero if no top-level window has this exact title.
            return GetWindowFromHandle(FindWindow(null, windowTitle));
        }

        /// <summary>
        /// GetWindowFromHandle
        /// </summary>
        /// <param name="handle">Handle of window which should get found</param>
        /// <returns>Form as instance of Form for passed handle</returns>
        public static Form GetWindowFromHandle(IntPtr handle)
        {
            // Null when the handle belongs to no control of this process; the cast throws if the
            // control is not a Form.
            return (Form)Control.FromHandle(handle);
        }
    }
}
