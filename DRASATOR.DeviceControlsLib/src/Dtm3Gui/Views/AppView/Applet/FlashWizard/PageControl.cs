/*
 * Abstract base for wizard pages. The constructor stores the data set, BO, GUI manager and device
 * container, then calls InitializeControl so derived classes build their content during
 * construction. PrepareToRelease forwards to OnPrepareToRelease, where subclasses detach their
 * handlers.
 */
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
    public abstract class PageControl : UserControl
    {
        #region Members
        protected ParameterDataSet mEditDataSet;
        protected DTMBO mBO;
        private IContainer components;

        protected IDtmGuiManagerNew DtmGuiManager { get; set; }
        protected DeviceContainer AssociatedDeviceContainer { get; set; }
        #endregion

        #region Constructors and Initializing
        /// <summary>
        /// bo must not be null, because its Kernel is read before InitializeControl.
        /// InitializeControl runs before any derived constructor body, so overrides can rely only
        /// on the state assigned here.
        /// </summary>
        protected PageControl(DTMBO bo, ParameterDataSet editDataSet, WizardAppletDescriptor wizardAppletDescription, IDtmGuiManagerNew dtmGuiManager, DeviceContainer associatedDeviceContainer)
        {
            DtmGuiManager = dtmGuiManager;
            AssociatedDeviceContainer = associatedDeviceContainer;

            InitializeComponent();

            mEditDataSet = editDataSet;
            mBO = bo;

            Ixmetia.DTMKit.Engine.Parameters parameterManager = bo.Kernel.Configuration.Parameters;
            InitializeControl(wizardAppletDescription);
        }

        protected abstract void InitializeControl(WizardAppletDescriptor wizardAppletDescription);
        #endregion

        #region State-change handling
        public void PrepareToRelease()
        {
            OnPrepareToRelease();
        }

        protected abstract void OnPrepareToRelease();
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
            this.SuspendLayout();
            // 
            // PageControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "PageControl";
            this.Size = new System.Drawing.Size(584, 361);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
