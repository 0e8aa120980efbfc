using System;
using System.Windows.Forms;

using DRASATOR.ExtensionPlugIn.ComInterfaces;

namespace Ixmetia.DTMKit.Helper
{
    /// <summary>
    /// A helper class for a combo box, used to avoid a wrong behavior of the dropdown list for the DTM, if the DTM is loaded in DTV.
    /// The problem is an overlapping mouse click event for 2 different controls at the same time. In order to avoid this, the mouse click across the whole form is disabled.
    /// </summary>
    public sealed class ComboBoxHelper : IDisposable
    {
        /// <summary>
        /// Disables mouse clicks on the nearest MouseClickAwareUserControl ancestor while the
        /// drop-down is open and re-enables them on close or dispose.
        /// </summary>
        private readonly ComboBox mComboBox;

        private MouseClickAwareUserControl mMouseClickAwareUserControl;

        private readonly Lazy<MouseClickAwareUserControl> mMouseClickAwareUserControlLazy;

        public ComboBoxHelper (ComboBox comboBox)
        {
            mComboBox = comboBox;

            // Resolved on first drop-down rather than in the constructor because the combo box may
            // not yet have its parent chain when the helper is built; the result is cached for the
            // lifetime of the helper.
            mMouseClickAwareUserControlLazy =
                new Lazy<MouseClickAwareUserControl>(
                    () => {   return mMouseClickAwareUserControl = GetMouseClickAwareUserControl();   });

            RegisterEvents();
        }

        private void RegisterEvents ()
        {
            mComboBox.DropDown += ComboBoxDropDownEventHandler;
            mComboBox.DropDownClosed += ComboBoxDropDownClosedEventHandler;
        }

        private void UnregisterEvents ()
        {
            mComboBox.DropDown -= ComboBoxDropDownEventHandler;
            mComboBox.DropDownClosed -= ComboBoxDropDownClosedEventHandler;
        }

        private MouseClickAwareUserControl GetMouseClickAwareUserControl ()
        {
            Control control = mComboBox.Parent;
            // Walks up to the first ancestor of that type; null if none, in which case the drop-down
            // handlers do nothing.
            while (control != null)
            {
                MouseClickAwareUserControl mouseClickAwareUserControl = control as MouseClickAwareUserControl;

                if (mouseClickAwareUserControl != null)
                {
                    return mouseClickAwareUserControl;
                }

                control = control.Parent;
            }

            return null;
        }

        private void ComboBoxDropDownEventHandler (object sender, EventArgs eventArgs)
        {
            if (mMouseClickAwareUserControlLazy.Value != null)
            {
                mMouseClickAwareUserControlLazy.Value.IsEnabled = false;
            }
        }

        private void ComboBoxDropDownClosedEventHandler (object sender, EventArgs eventArgs)
        {
            if (mMouseClickAwareUserControlLazy.Value != null)
            {
                mMouseClickAwareUserControlLazy.Value.IsEnabled = true;
            }
        }

        public void Dispose ()
        {
            UnregisterEvents();

            // Only touches the control if the lazy value was ever created, and re-enables clicks
            // in case disposal happens while the drop-down is open.
            if (mMouseClickAwareUserControl != null)
            {
                mMouseClickAwareUserControl.IsEnabled = true;
                mMouseClickAwareUserControl = null;
            }
        }
    }
}
