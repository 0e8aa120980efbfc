/*
 * Shows a device's name, version, variant code, ID, parameter set and serial number as caption and
 * value label pairs under two coloured header labels. The constructor stores the localization
 * manager, builds every label in InitializeComponent through a resource manager over that manager,
 * then overrides three texts directly. After that, callers write the values through string
 * properties, colour both headers at once, and show or hide the ID and variant code rows together.
 */
using DRASATOR.LevelControlLib;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Ixmetia.Common.Localization;
using Label = System.Windows.Forms.Label;

namespace DRASATOR.CommDTM.PumpControl.OCX.FirmwareControls
{
    public class FirmwareConfigurationInfo : UserControl
    {
        private Label lblLabelName;
        private Label lblDeviceName;
        private Label lblHeaderDeviceInfo;
        private Label lblHeaderInformation;
        private Label lblLabelVersion;
        private Label lblDeviceVersion;
        private Label lblLabelVariantCode;
        private Label lblDeviceVariantCode;
        private Label lblLabelDeviceID;
        private Label lblDeviceID;
        private Label lblLabelDeviceParameterSet;
        private Label lblDeviceParameterSet;
        private Label lblLabelDeviceSerialNumber;
        private ResourceManagerSetter resourceManagerSetter1;
        private Label lblDeviceSerialNumber;
        private Container components;

        /// <summary>
        /// Must be set before InitializeComponent runs, because the resource manager built there
        /// reads from it; the constructor also uses it for caption lookups.
        /// </summary>
        private readonly ILocalizationManager mLocalization;

        /// <summary>
        /// Each identity value is toggled together with its caption, so no caption is ever left
        /// showing without its value.
        /// </summary>
        public void ShowHmiFields(bool visible)
        {
            lblDeviceID.Visible = visible;
            lblLabelDeviceID.Visible = visible;
            lblDeviceVariantCode.Visible = visible;
            lblLabelVariantCode.Visible = visible;
        }

        public Color LabelBackColor
        {
            // Both InitializeComponent and the setter give both headers the same colour, so
            // reading one header is enough.
            get { return lblHeaderInformation.BackColor; }
            // Only the two header labels change; caption and value labels keep their own colours.
            set
            {
                lblHeaderInformation.BackColor = value;
                lblHeaderDeviceInfo.BackColor = value;
            }
        }

        /// <summary>
        /// The text colour is kept the same across both headers, as the back colour is.
        /// </summary>
        public Color LabelTextColor
        {
            get { return lblHeaderInformation.ForeColor; }
            set
            {
                lblHeaderInformation.ForeColor = value;
                lblHeaderDeviceInfo.ForeColor = value;
            }
        }

        /// <summary>
        /// Each value property reads and writes its label's Text directly, so a set shows at once
        /// and a get returns what is displayed, which is the resource text until a caller assigns
        /// one.
        /// </summary>
        public string DeviceName
        {
            get { return lblDeviceName.Text; }
            set { lblDeviceName.Text = value; }
        }

        public string DeviceVersion
        {
            get { return lblDeviceVersion.Text; }
            set { lblDeviceVersion.Text = value; }
        }

        public string DeviceParameterSet
        {
            get { return lblDeviceParameterSet.Text; }
            set { lblDeviceParameterSet.Text = value; }
        }

        public string DeviceSerialNumber
        {
            get { return lblDeviceSerialNumber.Text; }
            set { lblDeviceSerialNumber.Text = value; }
        }

        public string DeviceVariantCode
        {
            get { return lblDeviceVariantCode.Text; }
            set { lblDeviceVariantCode.Text = value; }
        }

        public string DeviceID
        {
            get { return lblDeviceID.Text; }
            set { lblDeviceID.Text = value; }
        }

        public FirmwareConfigurationInfo(ILocalizationManager localization)
        {
            // Assigned before InitializeComponent, which builds its resource manager from
            // mLocalization. A null value is rejected here instead of failing later inside
            // resource lookup.
            mLocalization = localization ?? throw new ArgumentNullException(nameof(localization));
            InitializeComponent();
            // These captions are set after InitializeComponent, so the resource values that
            // ApplyResources gives these labels do not overwrite them.
            lblLabelName.Text = mLocalization.GetResString("NAME");
            lblLabelVersion.Text = mLocalization.GetResString("VERSION");
            // The key is the Config.DefaultResource prefix followed by a fixed suffix; the
            // parameter is the same object stored in mLocalization.
            lblHeaderDeviceInfo.Text = localization.GetResString(Config.DefaultResource + "LBL_FIRMWARE_CONFIG_INFO_LC_DEVINFO");
        }

        /// <summary>
        /// Only a disposing call releases components; the labels are children in Controls, so
        /// base.Dispose disposes them.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Layout stays suspended while the fourteen labels get their resources, and
        /// ResumeLayout(false) resumes it without forcing a layout pass. Each header's BackColor is
        /// set before ApplyResources, so a BackColor resource for that header, if present, would
        /// replace it.
        /// </summary>
        private void InitializeComponent()
        {
            lblLabelName = new Label();
            lblHeaderDeviceInfo = new Label();
            lblLabelVersion = new Label();
            lblDeviceName = new Label();
            lblDeviceVersion = new Label();
            lblHeaderInformation = new Label();
            lblLabelVariantCode = new Label();
            lblDeviceVariantCode = new Label();
            lblLabelDeviceID = new Label();
            lblDeviceID = new Label();
            lblLabelDeviceParameterSet = new Label();
            lblDeviceParameterSet = new Label();
            lblLabelDeviceSerialNumber = new Label();
            lblDeviceSerialNumber = new Label();
            resourceManagerSetter1 = new ResourceManagerSetter();
            ComponentResourceManager resources = new LocalizationManagerResourceManager(mLocalization, typeof(FirmwareConfigurationInfo));
            SuspendLayout();
            // 
            // lblLabelName
            // 
            resources.ApplyResources(lblLabelName, "lblLabelName");
            lblLabelName.Name = "lblLabelName";
            // 
            // lblHeaderDeviceInfo
            // 
            lblHeaderDeviceInfo.BackColor = SystemColors.ControlDark;
            resources.ApplyResources(lblHeaderDeviceInfo, "lblHeaderDeviceInfo");
            lblHeaderDeviceInfo.Name = "lblHeaderDeviceInfo";
            // 
            // lblLabelVersion
            // 
            resources.ApplyResources(lblLabelVersion, "lblLabelVersion");
            lblLabelVersion.Name = "lblLabelVersion";
            // 
            // lblDeviceName
            // 
            resources.ApplyResources(lblDeviceName, "lblDeviceName");
            lblDeviceName.Name = "lblDeviceName";
            // 
            // lblDeviceVersion
            // 
            resources.ApplyResources(lblDeviceVersion, "lblDeviceVersion");
            lblDeviceVersion.Name = "lblDeviceVersion";
            // 
            // lblHeaderInformation
            // 
            lblHeaderInformation.BackColor = SystemColors.ControlDark;
            resources.ApplyResources(lblHeaderInformation, "lblHeaderInformation");
            lblHeaderInformation.Name = "lblHeaderInformation";
            // 
            // lblLabelVariantCode
            // 
            resources.ApplyResources(lblLabelVariantCode, "lblLabelVariantCode");
            lblLabelVariantCode.Name = "lblLabelVariantCode";
            // 
            // lblDeviceVariantCode
            // 
            resources.ApplyResources(lblDeviceVariantCode, "lblDeviceVariantCode");
            lblDeviceVariantCode.Name = "lblDeviceVariantCode";
            // 
            // lblLabelDeviceID
            // 
            resources.ApplyResources(lblLabelDeviceID, "lblLabelDeviceID");
            lblLabelDeviceID.Name = "lblLabelDeviceID";
            // 
            // lblDeviceID
            // 
            resources.ApplyResources(lblDeviceID, "lblDeviceID");
            lblDeviceID.Name = "lblDeviceID";
            // 
            // lblLabelDeviceParameterSet
            // 
            resources.ApplyResources(lblLabelDeviceParameterSet, "lblLabelDeviceParameterSet");
            lblLabelDeviceParameterSet.Name = "lblLabelDeviceParameterSet";
            // 
            // lblDeviceParameterSet
            // 
            resources.ApplyResources(lblDeviceParameterSet, "lblDeviceParameterSet");
            lblDeviceParameterSet.Name = "lblDeviceParameterSet";
            // 
            // lblLabelDeviceSerialNumber
            // 
            resources.ApplyResources(lblLabelDeviceSerialNumber, "lblLabelDeviceSerialNumber");
            lblLabelDeviceSerialNumber.Name = "lblLabelDeviceSerialNumber";
            // 
            // lblDeviceSerialNumber
            // 
            resources.ApplyResources(lblDeviceSerialNumber, "lblDeviceSerialNumber");
            lblDeviceSerialNumber.Name = "lblDeviceSerialNumber";
            // 
            // FirmwareConfigurationInfo
            // 
            resources.ApplyResources(this, "$this");
            Controls.Add(lblDeviceSerialNumber);
            Controls.Add(lblLabelDeviceSerialNumber);
            Controls.Add(lblDeviceParameterSet);
            Controls.Add(lblLabelDeviceParameterSet);
            Controls.Add(lblLabelDeviceID);
            Controls.Add(lblDeviceID);
            Controls.Add(lblLabelVariantCode);
            Controls.Add(lblLabelName);
            Controls.Add(lblHeaderDeviceInfo);
            Controls.Add(lblLabelVersion);
            Controls.Add(lblDeviceName);
            Controls.Add(lblDeviceVersion);
            Controls.Add(lblHeaderInformation);
            Controls.Add(lblDeviceVariantCode);
            Name = "FirmwareConfigurationInfo";
            ResumeLayout(false);
        }
    }
}
