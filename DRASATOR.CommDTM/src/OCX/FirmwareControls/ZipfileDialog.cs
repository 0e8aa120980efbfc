/*
 * Lists the files inside a firmware zip, lets the user pick one, extracts it and reports where it
 * was written. The full constructor fills the list from validFirmwareFiles when any are given, and
 * otherwise from the zip filtered by filter. It then preselects fileToSelect by a case-insensitive
 * match, and OK stays disabled until some entry is selected. Choosing an entry copies its name
 * into the text box. OK reads that name, extracts the file into the zip's UnzipDirectory and
 * raises FileSelected with its FileInfo.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Collections.Generic;
using Ixmetia.Common.Localization;
using Label = System.Windows.Forms.Label;
using DRASATOR.DTMLib;
using DRASATOR.DTMLib.Firmware;


namespace DRASATOR.CommDTM.OCX.FirmwareControls
{
    public class ZipfileDialog : Form
    {
        private Button bCancel;
        private Button bOK;
        private TextBox tbSelectedFile;
        private ListBox lbZipfileContent;
        private ResourceManagerSetter resourceManagerSetter1;
        private Label lblDescription;

        /// <summary>
        /// The zip shown in the dialog. Only the full constructor sets it, and OK depends on it for
        /// extraction and for the unzip path.
        /// </summary>
        private FirmwareZipfile mFirmwareZipfile;

        private IContainer components;

        private readonly ILocalizationManager mLocalization;

        private string Description
        {
            get
            {
                return lblDescription.Text;
            }
            set
            {
                lblDescription.Text = value;
            }
        }

        public event FileSelectedDelegate FileSelected;

        /// <summary>
        /// Appends to the list without clearing it.
        /// </summary>
        private void FillListBoxWithFiles(string[] filenames)
        {
            lbZipfileContent.Items.AddRange(filenames);
        }

        public ZipfileDialog(ILocalizationManager localization)
        {
            // Set before InitializeComponent, whose localized resource manager is built from this
            // field.
            mLocalization = localization ?? throw new ArgumentNullException(nameof(localization));

            InitializeComponent();
        }

        public ZipfileDialog(ILocalizationManager localization, FirmwareZipfile firmwareZipfile, List<string> validFirmwareFiles, string filter, string fileToSelect)
            : this(localization)
        {
            this.mFirmwareZipfile = firmwareZipfile;

            string description = localization.GetResString(Config.DefaultResource + "LBL_FIRMWARE_ZIPFILE_DIALOG_HEADER");
            // The header resource string serves as a format pattern, with the zip's Name filling
            // its first placeholder.
            this.lblDescription.Text = string.Format(description, mFirmwareZipfile.Name);

            string[] filenames = null;

            // A null or empty list of valid files falls back to the zip's own file list.
            if (validFirmwareFiles != null && validFirmwareFiles.Count > 0)
                filenames = validFirmwareFiles.ToArray();
            else
                filenames = mFirmwareZipfile.GetListOfFiles(filter);

            int indexOfFileToSelect          = -1;
            // Both sides are lowered so the match ignores case. For example, "FW_A.BIN" against
            // ["readme.txt", "fw_a.bin"] stops at index 1, and the first match wins.
            fileToSelect                     = fileToSelect.ToLower();
            string currentFile               = string.Empty;

            for(int i=0; i < filenames.Length; i++)
            {
                currentFile = filenames[i].ToLower();
                if(string.Compare(fileToSelect, currentFile) == 0)
                {
                    indexOfFileToSelect = i;
                    break;
                }
            }

            // Items keep their original case; only the comparison used lowered copies.
            FillListBoxWithFiles(filenames);

            if (indexOfFileToSelect == -1)
            {
                // With no match nothing is selected, so OK waits for the selection handler to
                // enable it.
                bOK.Enabled = false;
            }
            else
            {
                lbZipfileContent.SelectedIndex = indexOfFileToSelect;
                // The handler is already attached, so setting SelectedIndex may have run it.
                // Calling it again only repeats copying the name and enabling OK, which leaves the
                // same state.
                lbZipfileContent_SelectedIndexChanged(lbZipfileContent, EventArgs.Empty);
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

private void InitializeComponent()
{
ComponentResourceManager resources = new ComponentResourceManager(typeof(ZipfileDialog));
this.bCancel = new System.Windows.Forms.Button();
this.bOK = new System.Windows.Forms.Button();
this.tbSelectedFile = new System.Windows.Forms.TextBox();
this.lbZipfileContent = new System.Windows.Forms.ListBox();
this.lblDescription = new System.Windows.Forms.Label();
this.resourceManagerSetter1 = new Ixmetia.Common.Localization.ResourceManagerSetter();
ComponentResourceManager resources2 = new Ixmetia.Common.Localization.LocalizationManagerResourceManager(mLocalization, typeof(ZipfileDialog));
SuspendLayout();
resources2.ApplyResources(bCancel, "bCancel");
bCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
bCancel.Name = "bCancel";
bCancel.Click += new System.EventHandler(bCancel_Click);
resources2.ApplyResources(bOK, "bOK");
bOK.Name = "bOK";
bOK.Click += new System.EventHandler(bOK_Click);
resources2.ApplyResources(tbSelectedFile, "tbSelectedFile");
tbSelectedFile.Name = "tbSelectedFile";
resources2.ApplyResources(lbZipfileContent, "lbZipfileContent");
lbZipfileContent.Name = "lbZipfileContent";
lbZipfileContent.SelectedIndexChanged += new System.EventHandler(lbZipfileContent_SelectedIndexChanged);
lbZipfileContent.DoubleClick += new System.EventHandler(lbZipfileContent_DoubleClick);
resources2.ApplyResources(lblDescription, "lblDescription");
lblDescription.AutoEllipsis = true;
lblDescription.Name = "lblDescription";
AcceptButton = bOK;
CancelButton = bCancel;
resources2.ApplyResources(this, "$this");
Controls.Add(lblDescription);
Controls.Add(bCancel);
Controls.Add(bOK);
Controls.Add(tbSelectedFile);
Controls.Add(lbZipfileContent);
MaximizeBox = false;
MinimizeBox = false;
Name = "ZipfileDialog";
ShowIcon = false;
ResumeLayout(false);
PerformLayout();
}

        private void bOK_Click(object sender, EventArgs e)
        {
            try
            {
                // The result is set before extraction. Exceptions from GetFile or from listeners
                // are shown in a message box and skip Close.
                base.DialogResult = DialogResult.OK;
                string selectedFile = tbSelectedFile.Text;
                
                // Extracts the named entry. The path below assumes it lands at UnzipDirectory
                // combined with that same name.
                this.mFirmwareZipfile.GetFile(selectedFile);
            
                string pathToNewFile = Path.Combine(this.mFirmwareZipfile.UnzipDirectory, selectedFile);

                // Listeners receive the FileInfo before the form closes.
                if (this.FileSelected != null)
                    this.FileSelected(new FileInfo(pathToNewFile));

                base.Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void bCancel_Click(object sender, EventArgs e)
        {
            try
            {
                // Replaces the Cancel result that the button's DialogResult assigns, so leaving
                // through this button, or through Escape via CancelButton, yields Abort.
                base.DialogResult = DialogResult.Abort;
                base.Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void lbZipfileContent_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // The text box is the only source bOK_Click reads, so this copy decides which file
                // gets extracted.
                string selectedFile      = lbZipfileContent.SelectedItem as string;
                tbSelectedFile.Text      = selectedFile;

                bOK.Enabled              = true;
            }
            catch(Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void lbZipfileContent_DoubleClick(object sender, EventArgs e)
        {
            // Syncs the text box first, then behaves exactly like pressing OK.
            this.lbZipfileContent_SelectedIndexChanged(sender, e);
            this.bOK_Click(this.bOK, e);
        }
    }
}
