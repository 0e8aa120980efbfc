using System;
using System.Windows.Forms;

namespace Ixmetia.DTMKit.Controls
{
    /// <summary>
    /// A native window handle (the frame's main window) as the owner of a dialog.
    /// </summary>
    public class HwndWindow : IWin32Window
    {
        public HwndWindow(IntPtr handle)
        {
            Handle = handle;
        }

        public IntPtr Handle { get; }
    }
}
