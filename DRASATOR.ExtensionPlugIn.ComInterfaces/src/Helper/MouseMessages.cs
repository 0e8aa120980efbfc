/*
 * Classifies raw mouse message codes: the hook callback uses IsMouseDownParam on its wParam, and
 * the control's WndProc uses IsMouseClick on window messages.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace DRASATOR.ExtensionPlugIn.ComInterfaces.Helper
{
    public static class MouseMessages
    {
        #region Variables
        private static readonly List<uint> mButtonDownMessages = new List<uint>() {
            (uint) MouseMessage.LButtonDown,
            (uint) MouseMessage.RButtonDown,
            (uint) MouseMessage.MButtonDown,
            (uint) MouseMessage.XButtonDown
        };
        private const uint WM_MOUSEACTIVATE = 0x21;
        private const uint WM_PARENTNOTIFY = 0x0210;
        #endregion Variables

        #region Methods

        public static bool IsMouseDownParam(uint param)
        {
            return mButtonDownMessages.Contains(param);
        }

        public static bool IsMouseClick(Message m)
        {
            // True for any WM_MOUSEACTIVATE, or for WM_PARENTNOTIFY whose wParam is a button-down
            // code. For example, wParam 0x0201 counts, but 0x0202 (LButtonUp) does not, because it
            // is not in the list.
            return WM_MOUSEACTIVATE == m.Msg || (WM_PARENTNOTIFY == m.Msg && IsMouseDownParam((uint)m.WParam.ToInt32()));
        }

        #endregion Methods
    }
}
