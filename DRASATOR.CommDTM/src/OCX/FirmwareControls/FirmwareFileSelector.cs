/*
 * Shows one firmware file path in a read-only text box and lets the user pick it from disk through
 * an OpenFileDialog, or from an assigned firmware zip through a ZipfileDialog. Both pickers end in
 * SetFilename, which records the previous path, hands the new one to each registered workstep and
 * raises FileChanged with the new path, the old path and the text returned by the last workstep.
 * After a picker selection every registered workstep is also made active. LockControl and the
 * FirmwareZipfile setter together decide the zip button state, so it is enabled only while
 * unlocked with a zipfile assigned.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using Ixmetia.Common.Localization;
using Label = System.Windows.Forms.Label;
using Ixmetia.DTMKit.Controls.BasicControls;
using DRASATOR.DTMLib.Firmware;
using DRASATOR.CommDTM.Firmware.Worksteps;

namespace DRASATOR.CommDTM.OCX.FirmwareControls
{
    public class FirmwareFileSelector : UserControl
    {
        private Button bStartFileDialog;
        private TextBox txtFileName;
        private Label lblDescription;
        private OurToolTip ttpFileName;
        private Button bStartZipfileDialog;

        /// <summary>
        /// Path shown before the latest SetFilename call; it reaches FileChanged as the old value.
        /// </summary>
        private string mOldFilename = "";
        /// <summary>
        /// Extension pattern used for the OpenFileDialog filter and also passed to ZipfileDialog;
        /// defaults to all files.
        /// </summary>
        private string mFilter = "*.*";
        private string mFilterDescription = "";
        /// <summary>
        /// Kept in a field so zipfileDialog_FileSelected can unhook its handler from the dialog
        /// that raised the event.
        /// </summary>
        private ZipfileDialog mZipfileDialog;
        private FirmwareZipfile mFirmwareZipfile;

        /// <summary>
        /// Worksteps that receive every new filename; AddWorkstep keeps duplicates out.
        /// </summary>
        private ArrayList mWorksteps = new ArrayList();
        private bool mLockControl;
        private ResourceManagerSetter resourceManagerSetter1;
        private readonly ILocalizationManager mLocalization;

        #region worksteps
        /// <summary>
        /// Returns a new array each time, so changing it does not change the registered list; an
        /// empty list gives an empty array, not null.
        /// </summary>
        public WorkstepUpdateWithFile[] Worksteps
        {
            get
            {
                if (mWorksteps.Count == 0)
                {
                    return new WorkstepUpdateWithFile[0];
                }
                else
                {
                    return (WorkstepUpdateWithFile[])mWorksteps.ToArray(typeof(WorkstepUpdateWithFile));
                }
            }
        }

        /// <summary>
        /// Adds the workstep only if Contains does not already find it; returns false for a
        /// duplicate and leaves the list unchanged.
        /// </summary>
        public bool AddWorkstep(WorkstepUpdateWithFile workstep)
        {
            if (!mWorksteps.Contains(workstep))
            {
                mWorksteps.Add(workstep);
                return true;
            }
            return false;
        }
        #endregion

        public FirmwareFileSelector(ILocalizationManager localization)
        {
            // mLocalization must be set before InitializeComponent, because that method builds its
            // resource manager from it.
            mLocalization = localization ?? throw new ArgumentNullException(nameof(localization));
            InitializeComponent();

            ttpFileName = new OurToolTip();
            ttpFileName.SetToolTip(txtFileName, " ");

            // Read-only, so the path changes only through the pickers or the Filename setter; the
            // zip button waits for a zipfile.
            txtFileName.ReadOnly = true;
            bStartZipfileDialog.Enabled = false;
        }
        public FirmwareFileSelector(ILocalizationManager localization, string description) : this(localization)
        {
            Description = description;
        }
        /// <summary>
        /// Filter pieces are combined in Button_Click, e.g. "Firmware" and "*.hex" give the dialog
        /// filter "Firmware(*.hex)|*.hex".
        /// </summary>
        public FirmwareFileSelector(ILocalizationManager localization, string description, string filterDescription, string filterExtension) : this(localization, description)
        {
            Description = description;
            mFilter = filterExtension;
            mFilterDescription = filterDescription;
        }

        #region Public Size- and Locationproperties.
        public Point TextBoxLocation
        {
            get { return txtFileName.Location; }
        }
        public Point LabelLocation
        {
            get { return lblDescription.Location; }
        }
        #endregion
        /// <summary>
        /// Unlocking re-enables the zip button only when a zipfile is assigned; the text box is
        /// left alone as it is read-only anyway.
        /// </summary>
        public bool LockControl
        {
            get
            {
                return mLockControl;
            }
            set
            {
                mLockControl = value;
                lblDescription.Enabled = !mLockControl;
                bStartFileDialog.Enabled = !mLockControl;
                bStartZipfileDialog.Enabled = !mLockControl && mFirmwareZipfile != null;
            }
        }
        /// <summary>
        /// Discription of the shown file. Shown in left of TextBox.
        /// </summary>
        public string Description
        {
            get { return lblDescription.Text; }
            set { lblDescription.Text = value; }
        }
        /// <summary>
        /// Shown file (Fullname)
        /// </summary>
        public string Filename
        {
            get { return txtFileName.Text; }
            // Setting from code passes checkUpToDate true, while both picker paths pass false and
            // mark the name as chosen in a dialog.
            set { SetFilename(value, true); }
        }

        private void SetFilename(string fullName, bool checkUpToDate, bool isSelectedFromOpenFileDialog = false)
        {
            mOldFilename = txtFileName.Text;
            txtFileName.Text = fullName;

            string bootloaderInformation = "";
            // With several worksteps only the string from the last one reaches FileChanged; with
            // none it stays empty.
            if(mWorksteps.Count > 0)
            {
                foreach (WorkstepUpdateWithFile ws in mWorksteps)
                {
                    bootloaderInformation = ws.SetFilename(fullName, checkUpToDate, isSelectedFromOpenFileDialog);
                }
            }

            // Raised after the worksteps have the new name, so handlers see their updated state;
            // skipped when nothing is subscribed.
            FileChanged?.Invoke(fullName, mOldFilename, bootloaderInformation);
        }
        private void SetWorkstepsActive(bool active)
        {
            foreach (WorkstepUpdateWithFile ws in mWorksteps)
            {
                ws.Active = active;
            }
        }

        /// <summary>
        /// True when at least one workstep is active and no filename is shown; with no worksteps it
        /// is always false.
        /// </summary>
        public bool InvalidFile
        {
            get
            {
                foreach (WorkstepUpdateWithFile ws in mWorksteps)
                {
                    if (ws.Active && string.IsNullOrEmpty(Filename))
                    {
                        return true;
                    }
                }
                return false;
            }
        }
        public string Filter
        {
            get { return mFilter; }
            set { mFilter = value; }
        }
        public string FilterDescription
        {
            get { return mFilterDescription; }
            set { mFilterDescription = value; }
        }

        public FirmwareZipfile FirmwareZipfile
        {
            get
            {
                return mFirmwareZipfile;
            }
            set
            {
                mFirmwareZipfile = value;
                // Clears any earlier list of valid entries, so ValidFirmwareFilesFromZip has to be
                // set after the zipfile, not before.
                ValidFirmwareFilesFromZip = null;
                bStartZipfileDialog.Enabled = !mLockControl && value != null;
            }
        }

        /// <summary>
        /// Readable only inside the control, where it is passed to ZipfileDialog; may be null.
        /// </summary>
        public List<string> ValidFirmwareFilesFromZip { private get; set; }

        public void OpenZipfileDialog()
        {
            // Goes through the same handler as a user click, including the message box on errors.
            bStartZipfileDialog.PerformClick();
        }

        public event FileChangedDelegate FileChanged;
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
        /// <summary>
        /// Dispose does not release the tooltip made in the constructor; this method does.
        /// </summary>
        public void PrepareToRelease()
        {
            ttpFileName.RemoveAll();
            ttpFileName.Dispose();
        }

        #region COMPONENT-DESIGNER-CODE
        /// <summary>
        /// The resource manager is replaced by a localization-backed one before any ApplyResources
        /// call, so texts and layout come from mLocalization.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FirmwareFileSelector));
            this.bStartFileDialog = new System.Windows.Forms.Button();
            this.txtFileName = new System.Windows.Forms.TextBox();
            this.lblDescription = new System.Windows.Forms.Label();
            this.bStartZipfileDialog = new System.Windows.Forms.Button();
            this.resourceManagerSetter1 = new Ixmetia.Common.Localization.ResourceManagerSetter();
			// for localization
			resources = new Ixmetia.Common.Localization.LocalizationManagerResourceManager(mLocalization, typeof(FirmwareFileSelector));
			this.SuspendLayout();
			// 
			// bStartFileDialog
			// 
			resources.ApplyResources(this.bStartFileDialog, "bStartFileDialog");
			this.bStartFileDialog.Name = "bStartFileDialog";
			this.bStartFileDialog.Click += new System.EventHandler(this.Button_Click);
			// 
			// txtFileName
			// 
			resources.ApplyResources(this.txtFileName, "txtFileName");
			this.txtFileName.Name = "txtFileName";
			this.txtFileName.TextChanged += new System.EventHandler(this.FilenameChangedHandler);
			// 
			// lblDescription
			// 
			resources.ApplyResources(this.lblDescription, "lblDescription");
			this.lblDescription.Name = "lblDescription";
			// 
			// bStartZipfileDialog
			// 
			resources.ApplyResources(this.bStartZipfileDialog, "bStartZipfileDialog");
			this.bStartZipfileDialog.Name = "bStartZipfileDialog";
			this.bStartZipfileDialog.Click += new System.EventHandler(this.bStartZipfileDialog_Click);
			// 
			// FirmwareFileSelector
			// 
			this.Controls.Add(this.bStartZipfileDialog);
			this.Controls.Add(this.lblDescription);
			this.Controls.Add(this.txtFileName);
			this.Controls.Add(this.bStartFileDialog);
			this.Name = "FirmwareFileSelector";
			resources.ApplyResources(this, "$this");
			this.ResumeLayout(false);
			this.PerformLayout();

		}
        #endregion

        #region private button/textbox-events
        private void Button_Click(object sender, EventArgs e)
        {
            try
            {
                OpenFileDialog dialog = new OpenFileDialog();
                dialog.Filter = mFilterDescription + "(" + mFilter + ")|" + mFilter;
                // The current file preselects itself and its folder only when it exists on disk.
                if (File.Exists(Filename))
                {
                    dialog.InitialDirectory = new FileInfo(Filename).DirectoryName;
                    dialog.FileName = Filename;
                }
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    // The name is passed on before the worksteps are activated.
                    SetFilename(dialog.FileName, false, true);
                    SetWorkstepsActive(true);
                }
            }
            catch (Exception exc)
            {
                // Any exception from the dialog or the worksteps is shown to the user instead of
                // leaving the click handler.
                MessageBox.Show(exc.Message);
            }
        }
        private void bStartZipfileDialog_Click(object sender, EventArgs e)
        {
            try
            {
                if (mFirmwareZipfile == null)
                {
                    throw new Exception("No zipfile assigned!");
                }

                // Only the last path part is preselected in the zip dialog, e.g. "C:\fw\app.hex"
                // gives "app.hex".
                string fileToPreselect = GetFileName();

                // A new dialog is built for each click, holding the current zipfile, the
                // valid-entry list and the filter.
                mZipfileDialog = new ZipfileDialog(mLocalization, mFirmwareZipfile, ValidFirmwareFilesFromZip, mFilter, fileToPreselect);
                mZipfileDialog.FileSelected += new FileSelectedDelegate(zipfileDialog_FileSelected);
                mZipfileDialog.ShowDialog(this);
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message);
            }
        }
        private void zipfileDialog_FileSelected(FileInfo selectedFile)
        {
            // Unhooked first, so the dialog no longer refers to this control once a file is
            // chosen.
            mZipfileDialog.FileSelected -= new FileSelectedDelegate(zipfileDialog_FileSelected);
            try
            {
                // Same steps as a selection from the file dialog.
                SetFilename(selectedFile.FullName, false, true);
                SetWorkstepsActive(true);
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message);
            }
        }
        private void FilenameChangedHandler(object sender, EventArgs e)
        {
            // The tooltip mirrors the text box, so a long path can be read in full.
            ttpFileName.SetToolTip(txtFileName, this.Filename);
        }
        #endregion

        /// <summary>
        /// Gets the filename out of the full filepath
        /// </summary>
        /// <returns></returns>
        public string GetFileName()
        {
            // Splits on backslashes and keeps the last piece: a path without one comes back whole,
            // an empty path or one ending in a backslash gives "".
            try
            {
                string[] splitPath = Filename.Split(new char[] { '\\' });
                return splitPath[splitPath.Length - 1];
            }

            catch (Exception exc)
            {
                MessageBox.Show(exc.Message);
                return "";
            }
            
        }


    }
}
