using System;
using System.Drawing;
using System.Windows.Forms;
using Ixmetia.DTMKit;
using DRASATOR.DTMLib.Engine;
using DRASATOR.DTMLib.DeviceTypes;
using Ixmetia.ProtocolContract;
using DRASATOR.PumpDriveLib.Parameter;
using Ixmetia.DTMKit.Localisation;
using System.Text.RegularExpressions;
using Ixmetia.DTMKit.Controls.BasicControls;
using DRASATOR.PumpDriveLib.Devices;

namespace DRASATOR.PumpDriveLib.OCX
{
    /// <summary>
    /// This view reads and writes a drive's flux reduction switch (0 = off, 1 = on) and its delay
    /// time (1 to 50) as raw registers on the drive's slave address.
    /// </summary>
    public class FluxReductionControl : DTMPO
    {
        #region Fields
        // Register of the fluxreduction switch
        private const uint FLUXREDUCTION_REGISTER = (uint)Devices.Fieldbus.Registers.FluxReduction;
        // Register of the fluxreduction delay time
        private const uint FLUXREDUCTION_DELAY_REGISTER = (uint)Devices.Fieldbus.Registers.DelayTimeForFluxReduction;
        private GroupBox groupBoxFluxReduction;
        private RadioButton radioBtnOff;
        private RadioButton radioBtnOn;
        private GroupBox groupBoxDelayTime;
        private TextBox delayTimeInputBox;
        private System.Windows.Forms.Label lblDelayTime;
        private FlowLayoutPanel panelButtons;
        private Button btnClose;
        private Button btnSave;
        private bool mTextBoxInputChanged;
        // Variables to hold fluxreduction objects
        private int mFluxRedValue = -1;
        // Parameter objects
        private DRASATOR.PumpDriveLib.Parameter.OnlineManager mOnlineManager;
        private DRASATORSubDevice mSubDevice;
        // Regex object to validate the TextBox input (delay time fluxreduction)
        private Regex mRegEx;
        private string mRegExpressionString;
        private PictureBox pictureBoxErrorIcon;
        private Button btnUpload;
        private OurToolTip toolTip1;
        private Kernel mKernel;
        private DTMBObase mBO;
        private DTMPO mPO;
        /// <summary>
        /// The default of -1 is replaced in OnInit before any register access.
        /// </summary>
        private int mSlaveAddress = -1;
        #endregion
        /// <summary>
        /// Constructor
        /// </summary>
        public FluxReductionControl()
        {
            InitializeComponent();
            // The pattern accepts only whole numbers from 1 to 50 with no leading zero or sign.
            // For example, "7", "49" and "50" pass, while "0", "05", "51" and "" fail.
            mRegExpressionString = @"^([1-9]|[1-4][\d]|50)$";
            mRegEx = new Regex(mRegExpressionString);
            toolTip1 = new OurToolTip();
        }

        /// <summary>
        /// This overload lets another presentation object host the view. Without it, OnInit falls
        /// back to this control's own DTM, its first drive and to itself.
        /// </summary>
        public FluxReductionControl(DRASATORSubDevice driveSubdevice, DTMBObase bo, DTMPO po)
            : this()
        {
            if (driveSubdevice == null)
            {
                throw new ArgumentNullException(nameof(driveSubdevice), "Sub device for drive not defined.");
            }
            mSubDevice = driveSubdevice;

            if (bo == null)
            {
                throw new ArgumentNullException(nameof(bo), "business object for the dtm is null");
            }
            mBO = bo;

            if (po == null)
            {
                throw new ArgumentNullException(nameof(po), "Presentation object for the dtm is null");
            }
            mPO = po;
        }

        /// <summary>
        /// For multiple drive setup without init help control.
        /// </summary>
        /// <param name="functionId"></param>
        public void OnInitForMultipleDrives(int functionId) 
        {
            OnInit(functionId);
        }

        /// <summary>
        /// Perform initialization after click on button 'Setup' is fired
        /// </summary>
        /// <param name="functionId">Id of the setup group</param>
        protected override void OnInit(int functionId)
        {
            // If bo or po are not set use default
            // For tabcontrol integration into general dtm
            if (mBO == null)
            {
                mBO = this.DTM;
            }
            if (mPO == null)
            {
                mPO = this;
            }
            // If this control is integrated into another window resize some things
            if (mPO.IsEmbeddedControl)
            {
                btnClose.Visible = false;
            }

            mKernel = mBO.Kernel as Kernel;
            if (mSubDevice == null)
            {
                mSubDevice = mKernel.GetAllSubDeviceForModuleType(DRASATOR.IDTMLib.DeviceInformation.ModuleType.Drive)[0];
            }

            mOnlineManager = mKernel.DRASATORParameters.DRASATOROnlineManager as DRASATOR.PumpDriveLib.Parameter.OnlineManager;

            //When address is of type hmi then get the canaddress
            if (mSubDevice.Address.IsHmiOfPumpDrive)
            {
                mSlaveAddress = mSubDevice.Address.CanId;
            }
            else
            {
                mSlaveAddress = mSubDevice.Address.UserId;
            }
            // Perform upload to initiate the setup
            UploadFluxReductionParameters();
        }

        private void UploadFluxReductionParameters()
        {
            // The two reads are issued independently, and each callback updates only its own
            // control, so their order of arrival does not matter.
            mOnlineManager.ReadRegister(FluxReductionDelegateHandler, mSlaveAddress, FLUXREDUCTION_REGISTER, "Read fluxreduction");
            mOnlineManager.ReadRegister(DelayTimeFluxReductionDelegateHandler, mSlaveAddress, FLUXREDUCTION_DELAY_REGISTER, "Read fluxreduction delay time");
        }

        /// <summary>
        /// Performs on prepare to release, entry point by po call
        /// </summary>
        public void PrepareToRelease()
        {
            OnPrepareToRelease();
        }

        /// <summary>
        /// Change eventhandler assignments.
        /// </summary>
        protected override void OnPrepareToRelease()
        {
            // The designer-wired handlers are detached, so late UI events no longer reach this
            // control.
            base.OnPrepareToRelease();
            radioBtnOff.CheckedChanged -= RadioBtnOff_CheckedChanged;
            radioBtnOn.CheckedChanged -= RadioBtnOn_CheckedChanged;
            delayTimeInputBox.TextChanged -= TextBox1_TextChanged;
            btnClose.Click -= ButtonClose_Click;
            btnSave.Click -= ButtonSave_Click;
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FluxReductionControl));
            this.groupBoxFluxReduction = new System.Windows.Forms.GroupBox();
            this.radioBtnOff = new System.Windows.Forms.RadioButton();
            this.radioBtnOn = new System.Windows.Forms.RadioButton();
            this.groupBoxDelayTime = new System.Windows.Forms.GroupBox();
            this.pictureBoxErrorIcon = new System.Windows.Forms.PictureBox();
            this.lblDelayTime = new System.Windows.Forms.Label();
            this.delayTimeInputBox = new System.Windows.Forms.TextBox();
            this.btnClose = new System.Windows.Forms.Button();
            this.btnSave = new System.Windows.Forms.Button();
            this.panelButtons = new System.Windows.Forms.FlowLayoutPanel();
            this.btnUpload = new System.Windows.Forms.Button();
            this.groupBoxFluxReduction.SuspendLayout();
            this.groupBoxDelayTime.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxErrorIcon)).BeginInit();
            this.panelButtons.SuspendLayout();
            this.SuspendLayout();

            // 
            // groupBoxFluxReduction
            // 
            resources.ApplyResources(this.groupBoxFluxReduction, "groupBoxFluxReduction");
            this.groupBoxFluxReduction.Controls.Add(this.radioBtnOff);
            this.groupBoxFluxReduction.Controls.Add(this.radioBtnOn);
            this.groupBoxFluxReduction.Name = "groupBoxFluxReduction";
            this.groupBoxFluxReduction.TabStop = false;
            // 
            // radioBtnOff
            // 
            resources.ApplyResources(this.radioBtnOff, "radioBtnOff");
            this.radioBtnOff.Name = "radioBtnOff";
            this.radioBtnOff.CheckedChanged += new System.EventHandler(this.RadioBtnOff_CheckedChanged);
            // 
            // radioBtnOn
            // 
            resources.ApplyResources(this.radioBtnOn, "radioBtnOn");
            this.radioBtnOn.Name = "radioBtnOn";
            this.radioBtnOn.CheckedChanged += new System.EventHandler(this.RadioBtnOn_CheckedChanged);
            // 
            // groupBoxDelayTime
            // 
            resources.ApplyResources(this.groupBoxDelayTime, "groupBoxDelayTime");
            this.groupBoxDelayTime.Controls.Add(this.pictureBoxErrorIcon);
            this.groupBoxDelayTime.Controls.Add(this.lblDelayTime);
            this.groupBoxDelayTime.Controls.Add(this.delayTimeInputBox);
            this.groupBoxDelayTime.Name = "groupBoxDelayTime";
            this.groupBoxDelayTime.TabStop = false;
            // 
            // pictureBoxErrorIcon
            // 
            resources.ApplyResources(this.pictureBoxErrorIcon, "pictureBoxErrorIcon");
            this.pictureBoxErrorIcon.Name = "pictureBoxErrorIcon";
            this.pictureBoxErrorIcon.TabStop = false;
            // 
            // lblDelayTime
            // 
            resources.ApplyResources(this.lblDelayTime, "lblDelayTime");
            this.lblDelayTime.Name = "lblDelayTime";
            // 
            // delayTimeInputBox
            // 
            resources.ApplyResources(this.delayTimeInputBox, "delayTimeInputBox");
            this.delayTimeInputBox.Name = "delayTimeInputBox";
            this.delayTimeInputBox.TextChanged += new System.EventHandler(this.TextBox1_TextChanged);
            // 
            // btnClose
            // 
            resources.ApplyResources(this.btnClose, "btnClose");
            this.btnClose.Name = "btnClose";
            this.btnClose.Click += new System.EventHandler(this.ButtonClose_Click);
            // 
            // btnSave
            // 
            resources.ApplyResources(this.btnSave, "btnSave");
            this.btnSave.Name = "btnSave";
            this.btnSave.Click += new System.EventHandler(this.ButtonSave_Click);
            // 
            // panelButtons
            // 
            this.panelButtons.Controls.Add(this.btnUpload);
            this.panelButtons.Controls.Add(this.btnSave);
            this.panelButtons.Controls.Add(this.btnClose);
            resources.ApplyResources(this.panelButtons, "panelButtons");
            this.panelButtons.Name = "panelButtons";
            // 
            // btnUpload
            // 
            resources.ApplyResources(this.btnUpload, "btnUpload");
            this.btnUpload.Name = "btnUpload";
            this.btnUpload.UseVisualStyleBackColor = true;
            this.btnUpload.Click += new System.EventHandler(this.UploadClickEventhandler);
            // 
            // FluxReductionControl
            // 
            this.Controls.Add(this.groupBoxFluxReduction);
            this.Controls.Add(this.groupBoxDelayTime);
            this.Controls.Add(this.panelButtons);
            this.MinimumSize = new System.Drawing.Size(456, 250);
            this.Name = "FluxReductionControl";
            resources.ApplyResources(this, "$this");
            this.groupBoxFluxReduction.ResumeLayout(false);
            this.groupBoxDelayTime.ResumeLayout(false);
            this.groupBoxDelayTime.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxErrorIcon)).EndInit();
            this.panelButtons.ResumeLayout(false);
            this.panelButtons.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private void RadioBtnOff_CheckedChanged(object sender, EventArgs e)
        {
            // CheckedChanged fires for both the button being cleared and the one being set, so
            // only the checked one records a value.
            if (((RadioButton)sender).Checked)
            {
                mFluxRedValue = 0;
            }
            // Enable save button only if no error is present in delay time input box
            btnSave.Enabled = (pictureBoxErrorIcon.Image == null);
        }
        private void RadioBtnOn_CheckedChanged(object sender, EventArgs e)
        {
            if (((RadioButton)sender).Checked)
            {
                mFluxRedValue = 1;
            }
            // Enable save button only if no error is present in delay time input box
            btnSave.Enabled = (pictureBoxErrorIcon.Image == null);
        }
        private void TextBox1_TextChanged(object sender, EventArgs e)
        {
            // The error icon's Image doubles as the invalid-input flag that the radio handlers
            // read.
            if (mRegEx.IsMatch(delayTimeInputBox.Text))
            {
                if (pictureBoxErrorIcon.Image != null)
                {
                    pictureBoxErrorIcon.Image = null;
                    toolTip1.SetToolTip(pictureBoxErrorIcon, "");
                }
                btnSave.Enabled = true;
                // Any valid edit, including the text set by SetDelayTimeValue, raises this flag.
                // SetDelayTimeValue clears it again right afterwards.
                mTextBoxInputChanged = true;
            }
            else
            {
                pictureBoxErrorIcon.Image = Ixmetia.DTMKit.Localisation.Manager.GetResImage(FDTStateIcon.ALERT);
                btnSave.Enabled = false;
                toolTip1.SetToolTip(pictureBoxErrorIcon, Ixmetia.DTMKit.Localisation.Manager.GetResString(DRASATOR.DTMLib.PumpDriveConfig.DefaultResource + "ERR_TEXT_DELAYTIME_VALUE"));
            }
        }

        #region ButtonHandler
        private void ButtonSave_Click(object sender, EventArgs e)
        {
            if (mFluxRedValue != -1)
            {
                // Write fluxreduction parameter
                // The value is reset so that a second Save does not rewrite the switch unless the
                // user changes it again. If no write was sent, it stays for the next Save.
                if (ExecuteCommand(mSlaveAddress, FLUXREDUCTION_REGISTER, mFluxRedValue.ToString(), "Write fluxreduction", true))
                {
                    mFluxRedValue = -1;
                }
            }
            if (mTextBoxInputChanged)
            {
                try
                {
                    // Write value to fluxreduction delay time parameter
                    string inputTime = delayTimeInputBox.Text;

                    // The text is checked again because it may have changed since the last valid
                    // TextChanged.
                    if (mRegEx.IsMatch(inputTime))
                    {
                        // The flag is cleared only when a write was issued. If the text is
                        // invalid or the DTM is not online, it stays set so the next Save tries again.
                        if (ExecuteCommand(mSlaveAddress, FLUXREDUCTION_DELAY_REGISTER, inputTime, "Write fluxreduction delay time", true))
                        {
                            mTextBoxInputChanged = false;
                        }
                    }
                    else
                    {
                        DTM.Kernel.OnError(
                            " '" + inputTime + "' - " +
                            Ixmetia.DTMKit.Localisation.Manager.GetResString(DRASATOR.DTMLib.PumpDriveConfig.DefaultResource + "ERR_TEXT_DELAYTIME_VALUE"));
                        delayTimeInputBox.Focus();
                    }
                }
                catch (Exception errExc)
                {
                    DTM.Kernel.OnError("Error during execute command ", errExc);
                }
            }
        }

        private void UploadClickEventhandler(object sender, EventArgs e)
        {
            UploadFluxReductionParameters();
        }
        private void ButtonClose_Click(object sender, EventArgs e)
        {
            // Close the control window
            mPO.CloseRequest();
        }
        #endregion

        #region OnlineManager and Parameter-related methods
        private bool ExecuteCommand(int address, uint parameter, string value, string description, bool showProgress)
        {
            // When not connected, no write is sent: the error is reported and false returned, so
            // the caller keeps its pending flags.
            if (mKernel.State == Ixmetia.DTMKit.FDT.DTMState.Online)
            {
                mOnlineManager.WriteRegister(null, address, parameter, value, description, showProgress);
                return true;
            }
            mKernel.OnError(Ixmetia.DTMKit.Localisation.Manager.GetResString(DRASATOR.DTMLib.PumpDriveConfig.DefaultResource + "ERR_TEXT_NOTONLINE"));
            return false;
        }
        /// <summary>
        /// Writes the uploaded delay time into the input box.
        /// </summary>
        /// <param name="value"></param>
        private void SetDelayTimeValue(int value)
        {
            // Cross threading is present, method will be called in async way 
            if (InvokeRequired)
            {
                // The value is marshalled to the UI thread, and the else branch then runs there.
                BeginInvoke(new OnInitializeControlValuesDelegate(SetDelayTimeValue), new object[]
                {
                    value
                });
            }
            else
            {
                this.delayTimeInputBox.Text = value.ToString();
                // Set the bool to false to prevent eventhandling
                mTextBoxInputChanged = false;
            }
        }

        private void FluxReductionDelegateHandler(UploadParameter uploadParameter)
        {
            // The read callback arrives on a worker thread, so it is re-posted to the UI thread.
            if (InvokeRequired)
            {
                BeginInvoke(new Action<UploadParameter>(FluxReductionDelegateHandler), new object[] { uploadParameter });
                return;
            }
            HandleFluxReductionResponse(GetResponseValue(uploadParameter));
            // Enable the save button only while the delay time input is valid
            btnSave.Enabled = mRegEx.IsMatch(delayTimeInputBox.Text);
        }

        private void DelayTimeFluxReductionDelegateHandler(UploadParameter uploadParameter)
        {
            // The read callback arrives on a worker thread, so it is re-posted to the UI thread.
            if (InvokeRequired)
            {
                BeginInvoke(new Action<UploadParameter>(DelayTimeFluxReductionDelegateHandler), new object[] { uploadParameter });
                return;
            }
            SetDelayTimeValue(GetResponseValue(uploadParameter));
            // Enable the save button only while the delay time input is valid
            btnSave.Enabled = mRegEx.IsMatch(delayTimeInputBox.Text);

        }

        private int GetResponseValue(UploadParameter uploadParameter)
        {
            // -1 is returned when the value cannot be converted. HandleFluxReductionResponse then
            // leaves both radio buttons unchanged.
            int uploadValue = -1;
            try
            {
                uploadValue = Convert.ToInt32(uploadParameter.UploadParameters[0].Value);
            }
            catch (Exception exc)
            {
                mKernel.OnError(string.Format(
                    "Uploadrequest for parameter {0} returns: {1}", uploadParameter.UploadParameters[0].InternalId, uploadParameter.UploadParameters[0].Value), exc);
            }

            return uploadValue;
        }

        private void HandleFluxReductionResponse(int responseValue)
        {
            // Cross threading is present, method will be called in async way 
            if (InvokeRequired)
            {
                BeginInvoke(new OnInitializeControlValuesDelegate(HandleFluxReductionResponse), new object[]
                {
                    responseValue
                });
            }
            else
            {
                int val = Convert.ToInt32(responseValue);

                // 0 : OFF, 1 : ON
                if (val == 1)
                {
                    radioBtnOn.Checked = true;
                }
                if (val == 0)
                {
                    radioBtnOff.Checked = true;
                }
                // The reset runs after the radio buttons are set, because setting them raises
                // CheckedChanged and records 0 or 1. Without it, the value just read would count
                // as a user change.
                mFluxRedValue = -1;
            }
        }
        #endregion

        public delegate void OnInitializeControlValuesDelegate(int responseVal);
    }
}
