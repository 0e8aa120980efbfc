/*
 * An applet host that shows one wizard page, chosen by the page type in its configuration: a
 * FlashPageControl or a TrendPageControl, and any other type throws. InitDTM2 must run before
 * InitApplet, because the page is built from the stored BO and edit data set. It must also run
 * before any key is handled, because the GUI helper is created there. Parameter selections from a
 * Flash page are re-raised as ParameterSelected with the applet as sender. Enter or Page Down
 * calls TransmitChanges on the edit data set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DRASATOR.DTMLib.DeviceTypes;
using DRASATOR.DTMLib.Parameter;
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.DTMKit.Engine;
using DRASATOR.DeviceControlsLib.GuiDescription.AppView.Applet;

namespace DRASATOR.DeviceControlsLib.Dtm3Gui.Views.AppView.Applet.FlashWizard
{
    public class FlashWizardApplet : UserControl, IDtm2Component, IApplet
    {
        #region Members
        private ParameterDataSet mEditDataSet;
        private DTMBO mBO;
        private PageControl mPageControl;
        private IContainer components;

        #region Properties
        private Ixmetia.DTMKit.Controls.GUIHelper GuiHelper { get; set; }
        #endregion
        #endregion

        #region Construction and Initializing
        public FlashWizardApplet()
        {
            InitializeComponent();
            Childs = new List<IDtm2Component>();
        }

        /// <summary>
        /// The 'as' cast gives null when the data set is not a ParameterDataSet, and that null is
        /// stored as the edit data set.
        /// </summary>
        public void InitDtm2(IParameterDataSetBase dataSet, DTMBObase bo) => InitDTM2(dataSet as ParameterDataSet, bo);
        public void InitDTM2(ParameterDataSet dataSet, DTMBObase BO)
        {
            mEditDataSet = dataSet;
            // Throws InvalidCastException unless the BO is a DTMBO, the type the page controls
            // take.
            mBO = (DTMBO)BO;
            GuiHelper = new Ixmetia.DTMKit.Controls.GUIHelper(BO, "FlashWizardApplet");
        }
        #endregion

        #region State-change handling
        public void OnlineStateChanged(bool isOnline)
        {
        }

        /// <summary>
        /// Releases the page first and then unsubscribes from a Flash page; a Trend page is only
        /// released. Does nothing if InitApplet never created a page.
        /// </summary>
        public void PrepareToReleaseDTM2()
        {
            if (mPageControl != null)
            {
                mPageControl.PrepareToRelease();

                FlashPageControl fpc = mPageControl as FlashPageControl;
                if (fpc != null)
                {
                    fpc.FlashParameterSelected -= FlashParameterSelectedEventhandler;
                }
            }
        }
        #endregion

        #region IDtmComponent Member
        public List<IDtm2Component> Childs { get; private set; }
        #endregion

        #region IApplet implementation
        /// <summary>
        /// The configuration must be a WizardAppletDescriptor or the cast throws. Each call adds
        /// another page and replaces mPageControl, so only the last page is released later.
        /// </summary>
        public void InitApplet(IDtmGuiManagerNew dtmGuiManager, ConfigurationDescriptor appletConfigDescription, DeviceContainer associatedDeviceContainer)
        {
            AddWizardPage((WizardAppletDescriptor)appletConfigDescription, dtmGuiManager, associatedDeviceContainer);
        }

        private void AddWizardPage(WizardAppletDescriptor wizardAppletDescription, IDtmGuiManagerNew dtmGuiManager, DeviceContainer associatedDeviceContainer)
        {
            mPageControl = CreateWizardPage(wizardAppletDescription, dtmGuiManager, associatedDeviceContainer);
            Controls.Add(mPageControl);                
        }

        /// <summary>
        /// Flash pages get the selection relay attached here, and PrepareToReleaseDTM2 detaches it
        /// again.
        /// </summary>
        private PageControl CreateWizardPage(WizardAppletDescriptor wizardAppletDescription, IDtmGuiManagerNew dtmGuiManager, DeviceContainer associatedDeviceContainer)
        {
            if (wizardAppletDescription.PageType == WizardPageType.FlashControl)
            {
                FlashPageControl flashPageControl = new FlashPageControl(mBO, mEditDataSet, wizardAppletDescription, dtmGuiManager, associatedDeviceContainer)
                {
                    Dock = DockStyle.Fill
                };
                flashPageControl.FlashParameterSelected += FlashParameterSelectedEventhandler;

                return flashPageControl;
            }
            if (wizardAppletDescription.PageType == WizardPageType.TrendControl)
            {
                return new TrendPageControl(mBO, mEditDataSet, wizardAppletDescription, dtmGuiManager, associatedDeviceContainer)
                {
                    Dock = DockStyle.Fill
                };
            }

            throw new Exception(string.Format("Page control for page type '{0}' not defined.", wizardAppletDescription.PageType.ToString()));
        }

        private void FlashParameterSelectedEventhandler(FlashControl flashControl, DeviceParameterDescriptor parameter)
        {
            if (ParameterSelected != null)
            {
                ParameterSelected(this, parameter);
            }
        }

        public event Action<IApplet, DeviceParameterDescriptor> ParameterSelected;
        public void SelectParameter(DeviceParameterDescriptor deviceParameterDescriptor)
        {
        }
        #endregion

        #region Overrides
        /// <summary>
        /// keyData includes modifiers, so Shift+Enter or Ctrl+PageDown fall through to the base.
        /// Returning true marks the key as handled, so no further key processing runs for it.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData) // transmiting all data on enter or page down
        {
            if (keyData == Keys.Return || keyData == Keys.PageDown)
            {
                GuiHelper.TransmitChanges(mEditDataSet);
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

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

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // FlashWizardApplet
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "FlashWizardApplet";
            this.Size = new System.Drawing.Size(496, 311);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
