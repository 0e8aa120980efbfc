/*
 * Shows a device's name, type, serial number, versions and CAN and user IDs as caption/value label
 * pairs. The constructor stores the localization manager, builds the layout, then sets the caption
 * texts. Callers fill in the values afterwards through the string properties.
 */
using System.Windows.Forms;

namespace DRASATOR.CommDTM.PumpDrive.OCX.FirmwareControls
{
    using System;

    using DRASATOR.DTMLib;

    using Ixmetia.Common.Localization;

    /// <summary>
    /// Provides a control with information about a device.
    /// </summary>
    public partial class FirmwareConfigurationInfo : UserControl
    {
        /// <summary>
        /// The localization manager.
        /// </summary>
        private readonly ILocalizationManager mLocalization;

        #region Constructor/Destructor

        /// <summary>
        /// Initializes a new instance of the <see cref="FirmwareConfigurationInfo"/> class.
        /// </summary>
        /// <param name="localization">The localization.</param>
        public FirmwareConfigurationInfo(ILocalizationManager localization)
        {
            if (localization == null)
            {
                throw new ArgumentNullException("localization");
            }

            // Must be assigned before InitializeComponent, because that method hands mLocalization
            // to the resource manager that applies resources to every label.
            this.mLocalization = localization;

            this.InitializeComponent();

            // These run after InitializeComponent so they replace any caption text applied from
            // resources. Four captions are fixed strings; the rest come from the localization
            // manager.
            this.lblLabelName.Text = localization.GetResString("NAME");
            this.lblLabelCanID.Text = "CAN-DeviceId:";
            this.lblLabelSoftwareVersion.Text = "Software-Version:";
            this.lblLabelUserID.Text = "User-DeviceId:";
            this.lblLabelBinfileVersion.Text = "BinFile-Version:";
            this.lblLabelSerial.Text = localization.GetResString(PumpDriveConfig.DefaultResource + "LBL_FIRMWARE_CONFIG_INFO_LC_SERIALNO");
            this.lblLabelType.Text = localization.GetResString(PumpDriveConfig.DefaultResource + "LBL_FIRMWARE_CONFIG_INFO_LC_TYPE");
            this.lblHeaderDeviceInfo.Text = localization.GetResString(PumpDriveConfig.DefaultResource + "LBL_FIRMWARE_CONFIG_INFO_LC_DEVINFO");
        }

        #endregion
    }
}
