/*
 * A page that fills itself with a FlashControl and relays that control's FlashParameterSelected
 * event to its own subscribers. The FlashControl is built in InitializeControl, which the
 * PageControl constructor calls, so it already exists when this class's constructor body runs. On
 * release, the relay handler is detached before the FlashControl drops its own handlers.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DRASATOR.DTMLib.DeviceTypes;
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.DTMKit.Engine;
using DRASATOR.DeviceControlsLib.GuiDescription.AppView.Applet;

namespace DRASATOR.DeviceControlsLib.Dtm3Gui.Views.AppView.Applet.FlashWizard
{
    public class FlashPageControl : PageControl
    {
        #region Members
        private FlashControl mFlashPage;
        private IContainer components;
        #endregion

        #region Events
        public event Action<FlashControl, DeviceParameterDescriptor> FlashParameterSelected;
        #endregion

        #region Construction and Initializing
        public FlashPageControl(DTMBO bo, ParameterDataSet editDataSet, WizardAppletDescriptor wizardAppletDescription, IDtmGuiManagerNew dtmGuiManager, DeviceContainer associatedDeviceContainer)
            : base(bo, editDataSet, wizardAppletDescription, dtmGuiManager, associatedDeviceContainer)
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs from the base constructor, after the base has stored the data set, BO, GUI manager
        /// and device container used here. Fields that this class sets in its own constructor body
        /// are not yet assigned at this point.
        /// </summary>
        protected override void InitializeControl(WizardAppletDescriptor wizardAppletDescription)
        {
            mFlashPage = new FlashControl(mEditDataSet, mBO, wizardAppletDescription, DtmGuiManager, AssociatedDeviceContainer);
            mFlashPage.Dock = DockStyle.Fill;
            Controls.Add(mFlashPage);

            mFlashPage.FlashParameterSelected += OnFlashParameterSelectedEventhandler;
        }
        #endregion

        #region State-change processing
        protected override void OnPrepareToRelease()
        {
            if (mFlashPage != null)
            {
                mFlashPage.FlashParameterSelected -= OnFlashParameterSelectedEventhandler;
                mFlashPage.PrepareToRelease();
            }
        }
        #endregion

        #region Eventhandler
        /// <summary>
        /// Passes the original FlashControl through as the sender; with no subscribers the event is
        /// dropped.
        /// </summary>
        private void OnFlashParameterSelectedEventhandler(FlashControl flashControl, DeviceParameterDescriptor parameter)
        {
            if (FlashParameterSelected != null)
            {
                FlashParameterSelected(flashControl, parameter);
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
