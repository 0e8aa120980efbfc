/*
 * Customizes the FDT status bar so that panel 5 can show a red direct-mode indicator. Turning
 * DirectModeActive on switches panel 5 to owner draw, which makes the DrawItem handler paint the
 * icon, text and border. When the handler later runs with mDirectModeActive false, it sets the
 * panel back to text style. The icon loaded in the constructor is disposed in Dispose, together
 * with the handler detach.
 */
using System.Drawing;
using System.Windows.Forms;
using DRASATOR.GUILib;
using Ixmetia.Common.Localization;
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.Controls.BasicControls;

namespace DRASATOR.DTMLib.Controls.BasicControls
{
    /// <summary>
    /// DRASATOR customized standard WinForms StatusBar with additional features:
    /// </summary>
    public class DRASATORStatusBar : FDTStatusBar
    {
        #region Variables

        private Icon mIconDirectModeActive;
        /// <summary>
        /// Guards Dispose so the icon is released and the handler detached only on the first call,
        /// while base.Dispose still runs on every call.
        /// </summary>
        private bool mIsAlreadyDisposed;

        #endregion

        #region Constructors

        public DRASATORStatusBar(ILocalizationManager localization)
            : base(localization)
        {
            DrawItem += OnDrawCurstomItem;
            // The icon comes from the shared default icon resource path; if it is null, Dispose
            // skips it and the draw handler paints nothing for panel 5.
            mIconDirectModeActive = Localization.GetResIcon(Config.DefaultIconResource + "DirectMode.ico");
        }

        #endregion

        #region Properties

        public override bool DirectModeActive
        {
            get
            {
                return base.DirectModeActive;
            }
            set
            {
                base.DirectModeActive = value;
                if (value)
                {
                    Panels[5].Style = StatusBarPanelStyle.OwnerDraw;
                }
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Clear All resources and Event Attachments.
        /// </summary>
        /// <param name="disposing">true if disposing</param>
        protected override void Dispose(bool disposing)
        {
            if (!mIsAlreadyDisposed)
            {
                if (mIconDirectModeActive != null)
                    mIconDirectModeActive.Dispose();
                
                DrawItem -= OnDrawCurstomItem;
            }
            mIsAlreadyDisposed = true;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Handles drawing custom items.
        /// </summary>
        /// <param name="sender">Parameter ignored</param>
        /// <param name="sbdevent">DrawItem event parameters.</param>
        protected virtual void OnDrawCurstomItem(object sender, StatusBarDrawItemEventArgs sbdevent)
        {
            Graphics gph = sbdevent.Graphics;
            StatusBar sb = (StatusBar)sender;
            Rectangle r = new Rectangle(
                sbdevent.Bounds.X, sbdevent.Bounds.Y, sbdevent.Bounds.Width, sbdevent.Bounds.Height);
            
            //Panel Direct Mode Active
            Icon stateIcon = null;

            // Index 5 is hard-coded both here and in DirectModeActive, so the direct-mode panel
            // must stay at that position.
            if (sbdevent.Panel == Panels[5])
            {
                if (!mDirectModeActive)
                {
                    Panels[5].Style = StatusBarPanelStyle.Text;
                }
                else
                {
                    stateIcon = mIconDirectModeActive;
                }
            }

            if (stateIcon != null)
            {
                // The red fill covers the whole panel. The icon is drawn at a one-pixel inset and
                // the text starts 20 pixels right of the panel's left edge to clear the icon.
                gph.FillRectangle(new SolidBrush(Color.Red), r);
                gph.DrawIcon(stateIcon, sbdevent.Bounds.X + 1, sbdevent.Bounds.Y + 1);
                gph.DrawString("Direct Active Mode", sb.Font, new SolidBrush(Color.White), new Point(sbdevent.Bounds.X + 20, sbdevent.Bounds.Y + 1));
                gph.DrawRectangle(new Pen(Color.Gray), sbdevent.Bounds);
            }
        }

        #endregion
    }
}
