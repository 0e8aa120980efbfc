/*
 * Base user control that reports clicks to subclasses through OnMouseClickMessage. It passes true
 * for clicks its own window receives and false for button presses that land outside every
 * registered instance. Each instance owns a MouseHookHelper. A static list of live instances lets
 * the hook handler test the point against all of them, and Dispose unhooks the instance and
 * removes it from the list.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DRASATOR.ExtensionPlugIn.ComInterfaces.Helper;

namespace DRASATOR.ExtensionPlugIn.ComInterfaces
{
    public class MouseClickAwareUserControl : UserControl
    {
        #region StaticMembers

        private static readonly List<MouseClickAwareUserControl> mAllMouseClickAwareUserControls = new List<MouseClickAwareUserControl>();

        #endregion StaticMembers

        private readonly MouseHookHelper mHelper;

        public bool IsEnabled { get; set; } = true;


        public MouseClickAwareUserControl()
        {
            mHelper = new MouseHookHelper();
            mHelper.OnMouseMessage += OnMouseMessageHandler;
            mHelper.InstallHooks();
            mAllMouseClickAwareUserControls.Add(this);
        }

        private void OnMouseMessageHandler(object sender, MouseMessageEventArgs e)
        {
            if (ShouldPropagateOutsideMouseClickMessage(e)) { OnMouseClickMessage(false); }
        }

        /// <summary>
        /// Returns false as soon as any registered instance, this one included, contains the point
        /// or has IsEnabled set to false. An outside click is therefore reported only when every
        /// instance is enabled and none was hit.
        /// </summary>
        private bool ShouldPropagateOutsideMouseClickMessage(MouseMessageEventArgs e)
        {
            var toCheck = mAllMouseClickAwareUserControls.Where(c => c != null).ToList();
            foreach (var control in toCheck)
            {
                if (ClickedInsideUserControl(control, e) || !control.IsEnabled) { return false; }
            }

            return true;
        }
        private bool ClickedInsideUserControl(UserControl userControl, MouseMessageEventArgs e)
        {
            // Hook points are in screen coordinates, so the client area is converted first. For
            // example, a 50 by 30 client at screen (100, 200) contains x from 100 to 149 and y
            // from 200 to 229.
            return userControl.RectangleToScreen(userControl.ClientRectangle).Contains(new Point(e.Position.x, e.Position.y));
        }

        protected override void Dispose(bool disposing)
        {
            mHelper.OnMouseMessage -= OnMouseMessageHandler;
            mHelper.Dispose();
            mAllMouseClickAwareUserControls.Remove(this);
            base.Dispose(disposing);
        }

        public void CloseDtmMenu()
        {
            NativeMethods.TriggerMouseClick(Handle);
        }

        protected override void WndProc(ref Message message)
        {
            // The inside notification is raised before the base class handles the message.
            if (MouseMessages.IsMouseClick(message)) { OnMouseClickMessage(true); }
            base.WndProc(ref message);
        }

        protected virtual void OnMouseClickMessage(bool inside) { }
    }
}
