namespace DRASATOR.CommDTM.PumpDrive.OCX.FirmwareControls
{
    using System.Drawing;
    using System.Windows.Forms;

    partial class FirmwareConfigurationInfo
    {
        /// <summary> 
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary> 
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Vom Komponenten-Designer generierter Code

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FirmwareConfigurationInfo));
            this.lblSoftwareVersion = new System.Windows.Forms.Label();
            this.lblLabelSerial = new System.Windows.Forms.Label();
            this.lblLabelName = new System.Windows.Forms.Label();
            this.lblHeaderDeviceInfo = new System.Windows.Forms.Label();
            this.lblLabelType = new System.Windows.Forms.Label();
            this.lblBinfileVersion = new System.Windows.Forms.Label();
            this.lblLabelSoftwareVersion = new System.Windows.Forms.Label();
            this.lblDeviceName = new System.Windows.Forms.Label();
            this.lblSerialNumber = new System.Windows.Forms.Label();
            this.lblLabelBinfileVersion = new System.Windows.Forms.Label();
            this.lblDeviceType = new System.Windows.Forms.Label();
            this.lblHeaderInformation = new System.Windows.Forms.Label();
            this.lblLabelCanID = new System.Windows.Forms.Label();
            this.lblCanID = new System.Windows.Forms.Label();
            this.lblLabelUserID = new System.Windows.Forms.Label();
            this.lblUserID = new System.Windows.Forms.Label();
            this.resourceManagerSetter1 = new Ixmetia.Common.Localization.ResourceManagerSetter();
            global::Ixmetia.Common.Localization.LocalizationManagerResourceManager localizationManagerResourceManager1 = new global::Ixmetia.Common.Localization.LocalizationManagerResourceManager(mLocalization,typeof(FirmwareConfigurationInfo));
            this.SuspendLayout();
            // 
            // lblSoftwareVersion
            // 
            localizationManagerResourceManager1.ApplyResources(this.lblSoftwareVersion, "lblSoftwareVersion");
            this.lblSoftwareVersion.Name = "lblSoftwareVersion";
            // 
            // lblLabelSerial
            // 
            localizationManagerResourceManager1.ApplyResources(this.lblLabelSerial, "lblLabelSerial");
            this.lblLabelSerial.Name = "lblLabelSerial";
            // 
            // lblLabelName
            // 
            localizationManagerResourceManager1.ApplyResources(this.lblLabelName, "lblLabelName");
            this.lblLabelName.Name = "lblLabelName";
            // 
            // lblHeaderDeviceInfo
            // 
            this.lblHeaderDeviceInfo.BackColor = System.Drawing.SystemColors.ControlDark;
            localizationManagerResourceManager1.ApplyResources(this.lblHeaderDeviceInfo, "lblHeaderDeviceInfo");
            this.lblHeaderDeviceInfo.Name = "lblHeaderDeviceInfo";
            // 
            // lblLabelType
            // 
            localizationManagerResourceManager1.ApplyResources(this.lblLabelType, "lblLabelType");
            this.lblLabelType.Name = "lblLabelType";
            // 
            // lblBinfileVersion
            // 
            localizationManagerResourceManager1.ApplyResources(this.lblBinfileVersion, "lblBinfileVersion");
            this.lblBinfileVersion.Name = "lblBinfileVersion";
            // 
            // lblLabelSoftwareVersion
            // 
            localizationManagerResourceManager1.ApplyResources(this.lblLabelSoftwareVersion, "lblLabelSoftwareVersion");
            this.lblLabelSoftwareVersion.Name = "lblLabelSoftwareVersion";
            // 
            // lblDeviceName
            // 
            localizationManagerResourceManager1.ApplyResources(this.lblDeviceName, "lblDeviceName");
            this.lblDeviceName.Name = "lblDeviceName";
            // 
            // lblSerialNumber
            // 
            localizationManagerResourceManager1.ApplyResources(this.lblSerialNumber, "lblSerialNumber");
            this.lblSerialNumber.Name = "lblSerialNumber";
            // 
            // lblLabelBinfileVersion
            // 
            localizationManagerResourceManager1.ApplyResources(this.lblLabelBinfileVersion, "lblLabelBinfileVersion");
            this.lblLabelBinfileVersion.Name = "lblLabelBinfileVersion";
            // 
            // lblDeviceType
            // 
            localizationManagerResourceManager1.ApplyResources(this.lblDeviceType, "lblDeviceType");
            this.lblDeviceType.Name = "lblDeviceType";
            // 
            // lblHeaderInformation
            // 
            this.lblHeaderInformation.BackColor = System.Drawing.SystemColors.ControlDark;
            localizationManagerResourceManager1.ApplyResources(this.lblHeaderInformation, "lblHeaderInformation");
            this.lblHeaderInformation.Name = "lblHeaderInformation";
            // 
            // lblLabelCanID
            // 
            localizationManagerResourceManager1.ApplyResources(this.lblLabelCanID, "lblLabelCanID");
            this.lblLabelCanID.Name = "lblLabelCanID";
            // 
            // lblCanID
            // 
            localizationManagerResourceManager1.ApplyResources(this.lblCanID, "lblCanID");
            this.lblCanID.Name = "lblCanID";
            // 
            // lblLabelUserID
            // 
            localizationManagerResourceManager1.ApplyResources(this.lblLabelUserID, "lblLabelUserID");
            this.lblLabelUserID.Name = "lblLabelUserID";
            // 
            // lblUserID
            // 
            localizationManagerResourceManager1.ApplyResources(this.lblUserID, "lblUserID");
            this.lblUserID.Name = "lblUserID";
            // 
            // FirmwareConfigurationInfo
            // 
            localizationManagerResourceManager1.ApplyResources(this, "$this");
            this.Controls.Add(this.lblSoftwareVersion);
            this.Controls.Add(this.lblLabelSerial);
            this.Controls.Add(this.lblLabelName);
            this.Controls.Add(this.lblHeaderDeviceInfo);
            this.Controls.Add(this.lblLabelType);
            this.Controls.Add(this.lblBinfileVersion);
            this.Controls.Add(this.lblLabelSoftwareVersion);
            this.Controls.Add(this.lblDeviceName);
            this.Controls.Add(this.lblSerialNumber);
            this.Controls.Add(this.lblLabelBinfileVersion);
            this.Controls.Add(this.lblDeviceType);
            this.Controls.Add(this.lblHeaderInformation);
            this.Controls.Add(this.lblLabelCanID);
            this.Controls.Add(this.lblCanID);
            this.Controls.Add(this.lblLabelUserID);
            this.Controls.Add(this.lblUserID);
            this.Name = "FirmwareConfigurationInfo";
            this.ResumeLayout(false);
        }

        private Label lblSoftwareVersion;
        private Label lblLabelSerial;
        private Label lblLabelName;
        private Label lblLabelType;
        private Label lblBinfileVersion;
        private Label lblLabelSoftwareVersion;
        private Label lblDeviceName;
        private Label lblSerialNumber;
        private Label lblLabelBinfileVersion;
        private Label lblDeviceType;
        private Label lblLabelCanID;
        private Label lblCanID;
        private Label lblLabelUserID;
        private Label lblUserID;
        private Ixmetia.Common.Localization.ResourceManagerSetter resourceManagerSetter1;
        private Label lblHeaderDeviceInfo;
        private Label lblHeaderInformation;

        #endregion

        /// <summary>
        /// Gets or sets the color of the device info captions.
        /// </summary>
        /// <value>The color of the caption back.</value>
        public Color LabelBackColor
        {
            get { return this.lblHeaderInformation.BackColor; }
            set { this.lblHeaderInformation.BackColor = this.lblHeaderDeviceInfo.BackColor = value; }
        }

        public void ShowOnlyDeviceName(bool value)
        {
            this.lblSoftwareVersion.Visible
                = this.lblLabelSerial.Visible
                = this.lblLabelType.Visible
                = this.lblBinfileVersion.Visible
                = this.lblLabelSoftwareVersion.Visible
                = this.lblSerialNumber.Visible
                = this.lblLabelBinfileVersion.Visible
                = this.lblDeviceType.Visible
                = this.lblLabelCanID.Visible
                = this.lblCanID.Visible
                = this.lblLabelUserID.Visible
                = this.lblUserID.Visible
                 = !value;                
        }

        /// <summary>
        /// Gets or sets the color of the device info texts.
        /// </summary>
        /// <value>The color of the caption fore color.</value>
        public Color LabelTextColor
        {
            get { return this.lblHeaderInformation.ForeColor; }
            set { this.lblHeaderInformation.ForeColor = this.lblHeaderDeviceInfo.ForeColor = value; }
        }
        /// <summary>
        /// Gets or sets the name of the device.
        /// </summary>
        /// <value>The name of the device.</value>
        public string DeviceName
        {
            get { return this.lblDeviceName.Text; }
            set { this.lblDeviceName.Text = value; }
        }

        /// <summary>
        /// Gets or sets the type of the device.
        /// </summary>
        /// <value>The type of the device.</value>
        public string DeviceType
        {
            get { return this.lblDeviceType.Text; }
            set { this.lblDeviceType.Text = value; }
        }

        /// <summary>
        /// Gets or sets the serial number.
        /// </summary>
        /// <value>The serial number.</value>
        public string SerialNumber
        {
            get { return this.lblSerialNumber.Text; }
            set { this.lblSerialNumber.Text = value; }
        }

        /// <summary>
        /// Gets or sets the software version.
        /// </summary>
        /// <value>The software version.</value>
        public string SoftwareVersion
        {
            get { return this.lblSoftwareVersion.Text; }
            set { this.lblSoftwareVersion.Text = value; }
        }

        /// <summary>
        /// Gets or sets the bin file version.
        /// </summary>
        /// <value>The bin file version.</value>
        public string BinFileVersion
        {
            get { return this.lblBinfileVersion.Text; }
            set { this.lblBinfileVersion.Text = value; }
        }

        /// <summary>
        /// Gets or sets the can id.
        /// </summary>
        /// <value>The can id.</value>
        public string CanID
        {
            get { return this.lblCanID.Text; }
            set { this.lblCanID.Text = value; }
        }

        /// <summary>
        /// Gets or sets the user ID of the device
        /// </summary>
        /// <value>The user ID of the device.</value>
        public string UserID
        {
            get { return this.lblUserID.Text; }
            set { this.lblUserID.Text = value; }
        }
}
}
