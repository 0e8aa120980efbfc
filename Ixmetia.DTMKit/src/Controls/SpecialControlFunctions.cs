using System.Windows.Forms;

namespace Ixmetia.DTMKit.Controls
{
    /// <summary>
    /// This class is used for checking if a control is focused.
    /// </summary>
    public class SpecialControlFunctions
    {
        /// <summary>
        /// Only static members; no instances.
        /// </summary>
        private SpecialControlFunctions()
        {
        }

        /// <summary>
        /// Checks if a control is focused. It first compares the parameter control with the focused control
        /// and if not succesful, compares the child controls of the parameter control with focused one.
        /// </summary>
        /// <param name="control">The control to check</param>
        /// <returns>True if control is focused, false otherwise</returns>
        public static bool IsFocused(Control control)
        {
           
            // Checks only the control and its direct children; focus in a grandchild returns
            // false.
            if (control.Focused) return true;
            if (control.Controls.Count > 0)
            {
                foreach (Control childControl in control.Controls)
                {
                    if (childControl.Focused) return true;
                }
            }
            return false;
        }
    }
}
