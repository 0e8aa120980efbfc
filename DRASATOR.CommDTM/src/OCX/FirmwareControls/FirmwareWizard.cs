/*
 * Implements a Windows Forms control for a firmware download wizard, with one information label
 * and up to three buttons. Assigning Mode runs SetWizardMode, which sets the label text, shows or
 * hides the buttons and relabels them with strings from the localization manager. When a button is
 * clicked, OnButton_Click combines the current mode with the clicked button's Name to get a
 * WizardButton value. It then raises ButtonSelected with that mode and value. Call Init before
 * clicks are reported, and call PrepareToRelease to detach the handlers again.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using Ixmetia.Common.Localization;
using Label = System.Windows.Forms.Label;

using DRASATOR.DTMLib;

namespace DRASATOR.CommDTM.OCX.FirmwareControls
{
    public class FirmwareWizard : UserControl
    {
        #region Designer fields

        private ResourceManagerSetter resourceManagerSetter1;
        private Label lblInformation;
        private Button button3;
        private Button button2;
        private Button button1;
        private FlowLayoutPanel panelButtons;
        private Container components;
        #endregion

        /// <summary>
        /// Handlers receive the mode that was current when the click happened, together with the
        /// button meaning derived from that mode.
        /// </summary>
        public delegate void ButtonSelectedDelegate(WizardMode mode,WizardButton selectedButton);

        /// <summary>
        /// Gets fired every time a button is pressed
        /// </summary>
        public event ButtonSelectedDelegate ButtonSelected;

        /// <summary>
        /// Stored before InitializeComponent runs, because the designer code wraps this manager in
        /// the resource manager that applies all control resources.
        /// </summary>
        private readonly ILocalizationManager mLocalization;
        /// <summary>
        /// Read only by the Start case of SetWizardMode, where it becomes button1.Enabled.
        /// </summary>
        private bool mEnableStartButton = true;
        /// <summary>
        /// The constructor does not apply this value to the controls, so label and button texts
        /// come from the designer resources until Mode is first assigned.
        /// </summary>
        private WizardMode mMode = WizardMode.Start;


        public FirmwareWizard(ILocalizationManager localizationManager)
        {
            if (localizationManager == null)
            {
                throw new ArgumentNullException("localizationManager");
            }
            mLocalization = localizationManager;
            InitializeComponent();
        }

        /// <summary>
        /// Attaches one shared handler to all three buttons. Calling this twice without
        /// PrepareToRelease subscribes twice, so ButtonSelected fires twice per click.
        /// </summary>
        public void Init()
        {
            button1.Click += OnButton_Click;
            button2.Click += OnButton_Click;
            button3.Click += OnButton_Click;
        }

        /// <summary>
        /// Make preparations for UC release.
        /// - UnregisterFromEvents
        /// </summary>
        public void PrepareToRelease()
        {
            // Each removal undoes one subscription, matching a single Init call.
            button1.Click -= OnButton_Click;
            button2.Click -= OnButton_Click;
            button3.Click -= OnButton_Click;
        }

        /// <summary>
        /// Internal event handler for button clicks
        /// </summary>
        private void OnButton_Click(object sender, EventArgs e)
        {
            var senderButton = sender as Button;
            if (senderButton == null)
            {
                return;
            }

            WizardButton buttonPressed;
            // Buttons are told apart by the Name strings set in InitializeComponent, so renaming a
            // button there changes the mapping. For example, in RetryWorkstep button1 gives
            // Continue, button2 gives Retry and any other button gives Cancel. In the Yes/No modes
            // any button not named button1 gives No.
            switch (mMode)
            {
                case WizardMode.MoreUpdates:
                case WizardMode.RetrySearchDevicesChanged:
                case WizardMode.RetrySearchNoDevice:
                case WizardMode.ConfirmStart:
                case WizardMode.RetryChildDtmsOnline:
                    buttonPressed = senderButton.Name.Equals("button1") ? WizardButton.Yes : WizardButton.No;
                    break;
                case WizardMode.Start:
                    buttonPressed = senderButton.Name.Equals("button1") ? WizardButton.Start : WizardButton.Close;
                    break;
                case WizardMode.Running:
                    // SetWizardMode hides all three buttons in this mode, and every click maps to
                    // Cancel.
                    buttonPressed = WizardButton.Cancel;
                    break;
                case WizardMode.RetryWorkstep:
                    if (senderButton.Name.Equals("button1"))
                    {
                        buttonPressed = WizardButton.Continue;
                    }
                    else
                    {
                        buttonPressed = senderButton.Name.Equals("button2") ? WizardButton.Retry : WizardButton.Cancel;
                    }
                    break;
                // Modes without their own case, which also get no layout in SetWizardMode, report
                // every click as Cancel.
                default:
                    buttonPressed = WizardButton.Cancel;
                    break;
            }
            // Raised only when at least one handler is attached. With no subscriber, the click is
            // silently dropped.
            if (ButtonSelected != null)
            {
                ButtonSelected(mMode, buttonPressed);
            }
        }

        public bool EnableStartButton
        {
            get
            {
                return mEnableStartButton;
            }
            set
            {
                // The field must be set first: the reassignment below re-runs SetWizardMode, which
                // reads it in Start mode. For example, setting false while in Start disables
                // button1 at once. In other modes the reassignment only reapplies the same texts.
                mEnableStartButton = value;
                // set the wizard with the same state
                Mode = Mode;
            }
        }
        public WizardMode Mode 
        { 
             get
            {
                return mMode;
            }
            set
            {
                mMode = value;
                 SetWizardMode(value);
            }
        }
        private void SetWizardMode(WizardMode mode)
        {
            mMode = mode;
            // A mode with no case here leaves the label and buttons as they were, although mMode
            // still records the new value.
            switch (mode)
            {
                case WizardMode.RetrySearchNoDevice:
                    lblInformation.Text = mLocalization.GetResString(Config.DefaultResource + "LBL_FIRMWARE_WIZARD_NODEVICEFOUND");
                    button3.Visible = false;
                    // Only button1 and button2 are visible, so clicks can only map to Yes
                    // (button1) or No (button2).
                    button2.Visible = button1.Visible = true;
                    button2.Text = mLocalization.GetResString(Config.DefaultResource + "LBL_FIRMWARE_WIZARD_BUTTON_NO");
                    button1.Text = mLocalization.GetResString(Config.DefaultResource + "LBL_FIRMWARE_WIZARD_BUTTON_YES");
                    break;
                case WizardMode.Start:
                    lblInformation.Text = mLocalization.GetResString(Config.DefaultResource + "LBL_FIRMWARE_WIZARD_STARTDOWNLOAD");
                    button3.Visible = false;
                    button2.Visible = button1.Visible = true;
                    button2.Text = mLocalization.GetResString(Config.DefaultResource + "LBL_FIRMWARE_WIZARD_BUTTON_CLOSE");
                    button1.Text = mLocalization.GetResString(Config.DefaultResource + "LBL_FIRMWARE_WIZARD_BUTTON_START");
                    // No other case changes button1.Enabled, so the value set here stays in place
                    // after the mode changes.
                    button1.Enabled = mEnableStartButton;
                    break;
                case WizardMode.RetrySearchDevicesChanged:
                    lblInformation.Text = mLocalization.GetResString(Config.DefaultResource + "LBL_FIRMWARE_WIZARD_DEVICESCHANGED");
                    button3.Visible = false;
                    button2.Visible = button1.Visible = true;
                    button2.Text = mLocalization.GetResString(Config.DefaultResource + "LBL_FIRMWARE_WIZARD_BUTTON_NO");
                    button1.Text = mLocalization.GetResString(Config.DefaultResource + "LBL_FIRMWARE_WIZARD_BUTTON_YES");
                    break;
                case WizardMode.RetryChildDtmsOnline:
                    lblInformation.Text = mLocalization.GetResString(Config.DefaultResource + "LBL_FIRMWARE_WIZARD_CHILDTMSONLINE");
                    button3.Visible = false;
                    button2.Visible = button1.Visible = true;
                    button2.Text = mLocalization.GetResString(Config.DefaultResource + "LBL_FIRMWARE_WIZARD_BUTTON_NO");
                    button1.Text = mLocalization.GetResString(Config.DefaultResource + "LBL_FIRMWARE_WIZARD_BUTTON_YES");
                    break;
                case WizardMode.Running:
                    // Clears the label and hides every button, so the user has nothing to click
                    // until the mode changes.
                    lblInformation.Text = "";
                    button3.Visible = button2.Visible = false;
                    button1.Visible = false;
                    break;
                case WizardMode.RetryWorkstep:
                    lblInformation.Text = mLocalization.GetResString(Config.DefaultResource + "LBL_FIRMWARE_WIZARD_WORKSTEPFAILED");
                    // The only mode that shows button3. The texts Continue, Retry and Cancel match
                    // the mapping in OnButton_Click for button1, button2 and button3.
                    button3.Visible = button2.Visible = button1.Visible = true;
                    button3.Text = mLocalization.GetResString(Config.DefaultResource + "LBL_FIRMWARE_WIZARD_BUTTON_CANCEL");
                    button2.Text = mLocalization.GetResString(Config.DefaultResource + "LBL_FIRMWARE_WIZARD_BUTTON_RETRY");
                    button1.Text = mLocalization.GetResString(Config.DefaultResource + "LBL_FIRMWARE_WIZARD_BUTTON_CONTINUE");
                    break;
                case WizardMode.MoreUpdates:
                    lblInformation.Text = mLocalization.GetResString(Config.DefaultResource + "LBL_FIRMWARE_WIZARD_MOREUPDATES");
                    button3.Visible = false;
                    button2.Visible = button1.Visible = true;
                    button2.Text = mLocalization.GetResString(Config.DefaultResource + "LBL_FIRMWARE_WIZARD_BUTTON_NO");
                    button1.Text = mLocalization.GetResString(Config.DefaultResource + "LBL_FIRMWARE_WIZARD_BUTTON_YES");
                    break;
                case WizardMode.ConfirmStart:
                    lblInformation.Text = mLocalization.GetResString(Config.DefaultResource + "LBL_FIRMWARE_WIZARD_CONFIRM_START");
                    button3.Visible = false;
                    button2.Visible = button1.Visible = true;
                    button2.Text = mLocalization.GetResString(Config.DefaultResource + "LBL_FIRMWARE_WIZARD_BUTTON_NO");
                    button1.Text = mLocalization.GetResString(Config.DefaultResource + "LBL_FIRMWARE_WIZARD_BUTTON_YES");
                    break;
            }
        }

        #region Designer methods

        /// <summary>
        /// Disposes the components container only on an explicit Dispose, not from a finalizer. The
        /// base class disposes the child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();

            base.Dispose(disposing);
        }

        /// <summary>
        /// The ComponentResourceManager created first is replaced by a
        /// LocalizationManagerResourceManager, so every ApplyResources call below resolves through
        /// mLocalization. The buttons are added to the flow panel in the order 1, 2, 3. Layout is
        /// suspended while the controls are built and resumed once at the end.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FirmwareWizard));
            this.lblInformation = new System.Windows.Forms.Label();
            this.button3 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.button1 = new System.Windows.Forms.Button();
            this.panelButtons = new System.Windows.Forms.FlowLayoutPanel();
            this.resourceManagerSetter1 = new Ixmetia.Common.Localization.ResourceManagerSetter();
            resources = new Ixmetia.Common.Localization.LocalizationManagerResourceManager(mLocalization, typeof(FirmwareWizard));
            this.panelButtons.SuspendLayout();
            this.SuspendLayout();
            // lblInformation
            resources.ApplyResources(this.lblInformation, "lblInformation");
            this.lblInformation.Name = "lblInformation";
            resources.ApplyResources(this.button3, "button3");
            this.button3.Name = "button3";
            resources.ApplyResources(this.button2, "button2");
            this.button2.Name = "button2";
            resources.ApplyResources(this.button1, "button1");
            this.button1.Name = "button1";
            this.panelButtons.Controls.Add(this.button1);
            this.panelButtons.Controls.Add(this.button2);
            this.panelButtons.Controls.Add(this.button3);
            resources.ApplyResources(this.panelButtons, "panelButtons");
            this.panelButtons.Name = "panelButtons";
            this.Controls.Add(this.panelButtons);
            this.Controls.Add(this.lblInformation);
            this.Name = "FirmwareWizard";
            resources.ApplyResources(this, "$this");
            this.panelButtons.ResumeLayout(false);
            this.panelButtons.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

    }
}
