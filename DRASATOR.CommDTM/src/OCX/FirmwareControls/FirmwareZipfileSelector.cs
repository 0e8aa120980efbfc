/*
 * Shows a captioned drop-down of firmware zip files and reports which one is chosen. The
 * constructor builds a FirmwareZipfileManager from the given directories, device family and
 * prefix. It binds that manager's ListOfZipfiles to the list, and only then subscribes to
 * selection changes. After that, each change, whether made by the user or through SelectedZipfile,
 * is passed on as ZipfileChanged with the selected FirmwareZipfile. PrepareToRelease unhooks that
 * forwarding.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Ixmetia.Common.Localization;
using Label = System.Windows.Forms.Label;
using DRASATOR.DTMLib.Firmware;
using DRASATOR.DTMLib.DeviceTypes;


namespace DRASATOR.CommDTM.OCX.FirmwareControls
{
    public class FirmwareZipfileSelector : UserControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        private Label lblFirmwareLabel;
        private ComboBox comboBox_FW;

        private ResourceManagerSetter resourceManagerSetter1;

        /// <summary>
        /// Owns the zip file list that backs the combo box and supplies LatestZipfile.
        /// </summary>
        private FirmwareZipfileManager    mFirmwareZipfileManager;
        private readonly ILocalizationManager mLocalization;

        public string Caption
        {
            get
            {
                return lblFirmwareLabel.Text;
            }
            set
            {
                lblFirmwareLabel.Text = value;
            }
        }

        public event ZipfileChangedDelegate ZipfileChanged;

        public FirmwareZipfileSelector(ILocalizationManager localization, string firmwareDirectory, string unzipDirectory, DeviceFamily deviceFamily, bool isPumpDriveReel, string firmwareZipfilePrefix)
        {
            // Assigned before InitializeComponent because the designer code builds its localized
            // resource manager from this field.
            mLocalization = localization ?? throw new ArgumentNullException(nameof(localization));

            InitializeComponent();

            mFirmwareZipfileManager  = new FirmwareZipfileManager(firmwareDirectory, unzipDirectory, deviceFamily, isPumpDriveReel, firmwareZipfilePrefix);
            // Bound before the handler is attached at the end of the constructor, so the selection
            // made during binding raises no ZipfileChanged.
            comboBox_FW.DataSource    = mFirmwareZipfileManager.ListOfZipfiles;

            // Each item shows its Name, and SelectedValue yields its Version.
            comboBox_FW.DisplayMember = "Name";
            comboBox_FW.ValueMember = "Version";
            comboBox_FW.SelectedIndexChanged += new EventHandler(comboBox_FW_SelectedIndexChanged);
        }

        public FirmwareZipfile SelectedZipfile
        {
            get
            {
                return comboBox_FW.SelectedItem as FirmwareZipfile;
            }

            set
            {
                // Assigning the item already selected leaves the index unchanged and raises no
                // SelectedIndexChanged, so this case calls the handler directly. The check is
                // reference equality because SelectedItem is typed as object.
                bool fireEvent = (value == comboBox_FW.SelectedItem);

                comboBox_FW.SelectedItem = value;

                if(fireEvent)
                    comboBox_FW_SelectedIndexChanged(comboBox_FW, new EventArgs());
            }
        }

        public FirmwareZipfile LatestZipfile
        {
            get
            {
                return mFirmwareZipfileManager.LatestFirmwareZipfile;
            }
        }

        /// <summary>
        /// Forwards the sender's selected item to ZipfileChanged, as null if it is not a
        /// FirmwareZipfile, and does nothing when no listener is attached.
        /// </summary>
        private void comboBox_FW_SelectedIndexChanged(object sender, EventArgs e)
        {
            ComboBox iEventSrc = sender as ComboBox;

            if( this.ZipfileChanged != null )
                this.ZipfileChanged(iEventSrc.SelectedItem as FirmwareZipfile);
        }

        public void PrepareToRelease()
        {
            // A fresh delegate removes the handler because delegates compare equal by target and
            // method. Afterwards, user selection changes no longer raise ZipfileChanged.
            this.comboBox_FW.SelectedIndexChanged -= new EventHandler(this.comboBox_FW_SelectedIndexChanged);
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

private void InitializeComponent()
{
ComponentResourceManager resources = new ComponentResourceManager(typeof(FirmwareZipfileSelector));
this.comboBox_FW = new System.Windows.Forms.ComboBox();
this.lblFirmwareLabel = new System.Windows.Forms.Label();
this.resourceManagerSetter1 = new Ixmetia.Common.Localization.ResourceManagerSetter();
ComponentResourceManager resources2 = new Ixmetia.Common.Localization.LocalizationManagerResourceManager(mLocalization, typeof(FirmwareZipfileSelector));
SuspendLayout();
comboBox_FW.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
resources2.ApplyResources(comboBox_FW, "comboBox_FW");
comboBox_FW.Name = "comboBox_FW";
resources2.ApplyResources(lblFirmwareLabel, "lblFirmwareLabel");
lblFirmwareLabel.Name = "lblFirmwareLabel";
Controls.Add(lblFirmwareLabel);
Controls.Add(comboBox_FW);
Name = "FirmwareZipfileSelector";
resources2.ApplyResources(this, "$this");
ResumeLayout(false);
}
    }
}
