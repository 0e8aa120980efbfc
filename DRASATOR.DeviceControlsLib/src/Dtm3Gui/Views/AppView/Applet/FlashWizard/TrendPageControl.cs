/*
 * Builds a trend view for a wizard page and passes release requests on to it. The base PageControl
 * constructor calls InitializeControl before this constructor body runs, so the view is created
 * and added to Controls first. InitializeComponent here then only creates the components
 * container. The view gets the edit data set, business object and device container that the base
 * constructor stored before that call. A release request goes from PageControl.PrepareToRelease
 * through OnPrepareToRelease to the view.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.DTMKit.Engine;
using DRASATOR.DTMLib.DeviceTypes;
using DRASATOR.DeviceControlsLib.GuiDescription.AppView.Applet;

namespace DRASATOR.DeviceControlsLib.Dtm3Gui.Views.AppView.Applet.FlashWizard
{
    /// <summary>
    /// Wizard page that shows a trend view, chosen by the page id.
    /// </summary>
    public class TrendPageControl : PageControl
    {
        #region Members
        /// <summary>
        /// Typed as the shared TrendViewControl so that OnPrepareToRelease can release either view
        /// without checking which one was built.
        /// </summary>
        private TrendViewControl mTrendViewControl;
        private IContainer components;
        #endregion

        #region Construction and Initializing
        public TrendPageControl(DTMBO bo, ParameterDataSet editDataSet, WizardAppletDescriptor wizardAppletDescription, IDtmGuiManagerNew dtmGuiManager, DeviceContainer associatedDeviceContainer)
            : base(bo, editDataSet, wizardAppletDescription, dtmGuiManager, associatedDeviceContainer)
        {
            // Runs after InitializeControl, so components is still null while the view is being
            // created.
            InitializeComponent();
        }

        protected override void InitializeControl(WizardAppletDescriptor wizardAppletDescription)
        {
            // Page ids are compared without regard to case: "hpq" and "lowqlimit" are supported.
            // Any other id throws during construction.
            if (wizardAppletDescription.PageId.Equals("hpq", StringComparison.InvariantCultureIgnoreCase))
            {
                mTrendViewControl = new TrendViewHPQ(mEditDataSet, mBO, AssociatedDeviceContainer)
                {
                    Dock = DockStyle.Fill
                };
                Controls.Add(mTrendViewControl);
                // Returning here stops the second id check and the throw from running once a view
                // is built.
                return;
            }

            if (wizardAppletDescription.PageId.Equals("lowqlimit", StringComparison.InvariantCultureIgnoreCase))
            {
                mTrendViewControl = new TrendViewLowQLimit(mEditDataSet, mBO, AssociatedDeviceContainer)
                {
                    Dock = DockStyle.Fill
                };
                Controls.Add(mTrendViewControl);
                return;
            }

            // This throws out of the base constructor, so the caller never gets a page for an
            // unknown id.
            throw new Exception(string.Format("Trend control not defined for page id '{0}'.", wizardAppletDescription.PageId));
        }
        #endregion

        #region State-change processing
        /// <summary>
        /// The field is set whenever construction succeeded, because an unknown page id throws
        /// before this can be reached.
        /// </summary>
        protected override void OnPrepareToRelease()
        {
            if (mTrendViewControl != null)
            {
                mTrendViewControl.PrepareToRelease();
            }
        }
        #endregion

        #region Overrides
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            // Base disposal also disposes child controls, which includes the trend view.
            base.Dispose(disposing);
        }
        #endregion

        #region Component Designer generated code

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }

        #endregion
    }
}
