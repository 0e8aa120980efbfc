/*
 * A combo box with an editable text field. Whenever it is shown or hidden, it clears any text
 * selection. It reports every command key as handled, so no command key is passed on past this
 * control.
 */
using System;
using System.Windows.Forms;

namespace Ixmetia.DTMKit.Controls.BasicControls
{
    public class ComboBoxInvalid : ComboBox
    {
        public ComboBoxInvalid()
        {
            // The handler stays subscribed until PreparteToRelease removes it.
            VisibleChanged += new EventHandler(VisibleChangedEventhandler);

            DropDownStyle = ComboBoxStyle.DropDown;
        }

        private void VisibleChangedEventhandler(object sender, EventArgs e)
        {
            // Setting the start before the length puts the caret at position 0 with nothing
            // highlighted.
            SelectionStart = 0;
            SelectionLength = 0;
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            bool ret = true;

            switch (keyData)
            {
                case Keys.Tab:
                case Keys.Enter:
                case Keys.Left:
                case Keys.Up:
                case Keys.Right:
                case Keys.Down:
                case Keys.Control | Keys.F:
                case Keys.Control | Keys.F3:
                case Keys.Escape:
                    // These keys still get the normal ComboBox command handling. The base result
                    // is then overwritten, so they too are reported as handled.
                    ret = base.ProcessCmdKey(ref msg, keyData);
                    ret = true;

                    System.Diagnostics.Debug.WriteLine("OnKeyDown:Base:ProcessCmdKey ", "Key: " + keyData.ToString() + " Processed");
                    break;

                default:
                    // Any other command key is reported as handled without base processing.
                    ret = true;
                    System.Diagnostics.Debug.WriteLine("OnKeyDown:Base:ProcessCmdKey ", "Key: " + keyData.ToString() + " Unprocessed");
                    break;
            }

            return ret;
        }

        public void PreparteToRelease()
        {
            // A new delegate for the same instance method compares equal to the one added in the
            // constructor, so this removes that subscription.
            VisibleChanged -= new EventHandler(VisibleChangedEventhandler);
        }
    }
}
