/*
 * Shows the given firmware file entries as a single-select list of manufacturer names and returns
 * the entry the user confirms. The constructor stores the entries and Load lists them. OK, which
 * Enter also triggers, stores the selected entry in SelectedFirmwareFile and closes the dialog, or
 * shows a message and stays open when nothing is selected. SelectedFirmwareFile is set only there,
 * so it is null when the dialog is closed any other way.
 */
using DRASATOR.DTMLib.Firmware.PumpDrive;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Ixmetia.Common.Localization;
using Ixmetia.DTMKit;

namespace DRASATOR.CommDTM.PumpDrive.Controls
{
    public class FirmwareFilenamesSelectorDialog : Form
    {
        private ResourceManagerSetter resourceManagerSetter1;
        private ListView lvFirmwareFilesSelection;
        private ColumnHeader columnManufacturer;
        private Button bOk;
        private IContainer components;
        private DRASATOR.DTMLib.Firmware.PumpDrive.FWFilesEntry[] mFWFilesEntries;
        private DRASATOR.DTMLib.Firmware.PumpDrive.FWFilesEntry mFirmwareFilesSelected;
        private readonly ILocalizationManager mLocalization;

        /// <summary>
        /// Keeps its firmware entry, so a selected item maps back to that entry without matching on
        /// the manufacturer text.
        /// </summary>
        class FirmwareFilesListViewItem : ListViewItem
        {
            private FWFilesEntry mFWFilesEntry;
            public FirmwareFilesListViewItem(FWFilesEntry fWFilesEntry)
            {
                Text = fWFilesEntry.Manufacturer;
                this.mFWFilesEntry = fWFilesEntry;
            }

            public FWFilesEntry FWFilesEntry
            {
                get { return mFWFilesEntry; }
            }
        }

        /// <summary>
        /// Stores the localization manager before InitializeComponent, which builds the resource
        /// manager for the controls from it; a null value throws.
        /// </summary>
        protected FirmwareFilenamesSelectorDialog(ILocalizationManager localization)
        {
			mLocalization = localization ?? throw new ArgumentNullException(nameof(localization));

            InitializeComponent();
        }

        /// <summary>
        /// Chains to the protected constructor so localization is set before the controls are
        /// built; the entries are shown only once the form loads.
        /// </summary>
        public FirmwareFilenamesSelectorDialog(DTMBObase bo, FWFilesEntry[] fwFilesEntries)
			: this(bo.Kernel.Localization)
        {
			Icon = bo.Kernel.ManufacturerIcon;
            mFWFilesEntries = fwFilesEntries;
        }

        public FWFilesEntry SelectedFirmwareFile
        {
            get { return mFirmwareFilesSelected; }
        }

        private void AddFirmwareFilesItem(FWFilesEntry fwFilesEntry)
        {
            FirmwareFilesListViewItem item = new FirmwareFilesListViewItem(fwFilesEntry);
            lvFirmwareFilesSelection.Items.Add(item);
        }

        private void FillListViewWithContent(FWFilesEntry[] fwFilesEntries)
        {
            foreach (FWFilesEntry filesEntry in fwFilesEntries)
            {
                AddFirmwareFilesItem(filesEntry);
            }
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
			System.ComponentModel.ComponentResourceManager lResources = new ComponentResourceManager(typeof(FirmwareFilenamesSelectorDialog));
            this.lvFirmwareFilesSelection = new System.Windows.Forms.ListView();
            this.columnManufacturer = new System.Windows.Forms.ColumnHeader();
            this.bOk = new System.Windows.Forms.Button();
            this.resourceManagerSetter1 = new Ixmetia.Common.Localization.ResourceManagerSetter();
			lResources = new LocalizationManagerResourceManager(mLocalization, typeof(FirmwareFilenamesSelectorDialog));
			this.SuspendLayout();
            // 
            // lvFirmwareFilesSelection
            // 
			lResources.ApplyResources(this.lvFirmwareFilesSelection, "lvFirmwareFilesSelection");
            this.lvFirmwareFilesSelection.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnManufacturer});
            this.lvFirmwareFilesSelection.FullRowSelect = true;
            this.lvFirmwareFilesSelection.MultiSelect = false;
            this.lvFirmwareFilesSelection.Name = "lvFirmwareFilesSelection";
            this.lvFirmwareFilesSelection.UseCompatibleStateImageBehavior = false;
            this.lvFirmwareFilesSelection.View = System.Windows.Forms.View.Details;
            // 
            // columnManufacturer
            // 
			lResources.ApplyResources(this.columnManufacturer, "columnManufacturer");
            // 
            // bOk
            // 
			lResources.ApplyResources(this.bOk, "bOk");
            this.bOk.Name = "bOk";
            this.bOk.Click += new System.EventHandler(this.OkClickEventhandler);
            // 
            // FirmwareFilenamesSelectorDialog
            // 
			this.AcceptButton = this.bOk;
			lResources.ApplyResources(this, "$this");
            this.Controls.Add(this.bOk);
            this.Controls.Add(this.lvFirmwareFilesSelection);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FirmwareFilenamesSelectorDialog";
            this.Load += new System.EventHandler(this.LoadEventhandler);
            this.ResumeLayout(false);

        }
        #endregion

         private void LoadEventhandler(object sender, EventArgs e)
        {
            this.FillListViewWithContent(this.mFWFilesEntries);
            // Gives the list keyboard focus so the user can choose with the keyboard and confirm
            // with Enter.
            this.lvFirmwareFilesSelection.Focus();
        }

        private void OkClickEventhandler(object sender, EventArgs e)
        {
            // MultiSelect is off, so after this check SelectedItems[0] is the one chosen item; the
            // cast holds because the list is filled only through AddFirmwareFilesItem.
            if (this.lvFirmwareFilesSelection.SelectedItems.Count == 0)
            {
                
                MessageBox.Show("No Firmwarefile selected");
                return;
            }
            this.mFirmwareFilesSelected = ((FirmwareFilesListViewItem)lvFirmwareFilesSelection.SelectedItems[0]).FWFilesEntry;
            this.Close();
        }
    }
}
