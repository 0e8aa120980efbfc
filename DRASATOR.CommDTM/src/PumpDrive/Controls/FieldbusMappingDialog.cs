/*
 * Lets the user pair each fieldbus that the device table reports as unmapped with a drive serial
 * number, in a grid with one row per fieldbus whose only editable column is the drive serial
 * number. On Load the rows are created, filled from the device table and from mappings the mapping
 * manager already holds, then validated. Each edit of a drive cell is written straight into the
 * mapping manager and triggers revalidation, which enables OK only when every unmapped fieldbus
 * has a drive that no other fieldbus uses. Closing runs the same check; it cancels the close while
 * any row fails, and otherwise commits every pair through the mapping manager.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Ixmetia.Common.Localization;
using Label = System.Windows.Forms.Label;
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib;
using DRASATOR.CommDTM.PumpDrive.Communication.Reel;
using Ixmetia.DTMKit;

namespace DRASATOR.CommDTM.PumpDrive.Controls
{
    public class FieldbusMappingDialog : Form
    {
        private ResourceManagerSetter resourceManagerSetter1;
        private Label label1;
        private Button cmdOk;
        private DataGridView gridFieldbusMapping;
        private DataGridViewTextBoxColumn colSerialNumberFieldbus;
        private DataGridViewTextBoxColumn colUserIdFieldbus;
        private DataGridViewTextBoxColumn colSerialNumberDrive;
        private DataGridViewTextBoxColumn colUserIdDrive;
        /// <summary>
        /// Read in the constructor before InitializeComponent, which builds the resource manager
        /// that localizes the controls from it.
        /// </summary>
        private ILocalizationManager mLocalization;
        private IContainer components;

		/// <summary>
		/// Cell indices; they must match the order in which InitializeComponent adds the four
		/// columns to the grid.
		/// </summary>
		private const int CONST_INDEX_COLUMN_FIELDBUS_SN = 0;
		private const int CONST_INDEX_COLUMN_FIELDBUS_USERID = 1;
		private const int CONST_INDEX_COLUMN_DRIVE_SN = 2;
		private const int CONST_INDEX_COLUMN_DRIVE_USERID = 3;
   
        private DeviceTable mDeviceTable = null;
        /// <summary>
        /// Both come from the caller; edits are written into the mapping manager as they happen,
        /// not only when the dialog closes.
        /// </summary>
        private FieldbusMappingManager mFieldbusMappingManager = null;

        public FieldbusMappingDialog(DTMBObase bo, FieldbusMappingManager fieldbusMappingManager, DeviceTable deviceTable)
        {
            if (bo == null)
            {
                throw new ArgumentNullException("bo");
            }
            // Must be set before InitializeComponent, which creates its localizing resource
            // manager from mLocalization.
            mLocalization = bo.Kernel.Localization;

            InitializeComponent();

            this.Icon = bo.Kernel.ManufacturerIcon;

            // OK stays disabled until ValidateMappingInformation, first run on Load, finds every
            // row valid.
            this.cmdOk.Enabled = false;
            // The Closing handler decides whether the dialog may close, so closing by any means,
            // not only through OK, has to pass validation.
            this.Closing += new System.ComponentModel.CancelEventHandler(FieldbusMappingDialog_Closing);
            this.gridFieldbusMapping.CellValueChanged += new DataGridViewCellEventHandler(gridFieldbusMapping_CellValueChanged);

            this.mFieldbusMappingManager = fieldbusMappingManager;
            this.mDeviceTable = deviceTable;
        }


        private void FieldbusMappingDialog_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Commits a cell that is still being edited; this raises CellValueChanged, so the last
            // typed drive serial number reaches the mapping manager before it is validated.
            this.gridFieldbusMapping.EndEdit();
            if (this.ValidateMappingInformation() == false)
            {
				string lCaption = mLocalization.GetResString(DRASATOR.DTMLib.Config.DefaultResource + "ERR_TITLE_FIELDBUSMAPPING_VALIDATION_FAILED");
                MessageBox.Show(mLocalization.GetResString(DTMLib.Config.DefaultResource + "ERR_TEXT_FIELDBUSMAPPING_VALIDATION_FAILED"), lCaption);
                // Keeps the dialog open so the user can correct the mapping.
                e.Cancel = true;
            }
            else
            {
                // Reached only when every unmapped fieldbus has a non-null drive that no other
                // fieldbus uses.
                this.CommitMappingInformation();
            }
        }

        private void FieldbusMappingDialog_Load(object sender, EventArgs e)
        {
            // Rows must exist before FillGridFieldbusMapping, which addresses them by position.
            this.ConfigureGridFieldbusMapping();
            this.FillGridFieldbusMapping();

            // Sets the initial OK state from mappings the manager already held.
            this.ValidateMappingInformation();
        }

        private void cmdOk_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void gridFieldbusMapping_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Ignores header events (row -1) and changes to the other columns, including the
            // values written while the grid is filled.
            if (e.RowIndex < 0 || e.ColumnIndex != CONST_INDEX_COLUMN_DRIVE_SN)
            {
                return;
            }
            DataGridViewRow lRow = this.gridFieldbusMapping.Rows[e.RowIndex];
            object lFieldbus = lRow.Cells[CONST_INDEX_COLUMN_FIELDBUS_SN].Value;
            object lDrive = lRow.Cells[CONST_INDEX_COLUMN_DRIVE_SN].Value;
            // Without a fieldbus serial number the row has no key to save the drive under.
            if (lFieldbus == null)
            {
                return;
            }
            // A cleared drive cell is passed on as null rather than as text.
            this.SaveSingleMapping(lFieldbus.ToString(), lDrive == null ? null : lDrive.ToString());
            // Re-evaluates all rows, because changing one drive can create or remove a duplicate
            // with another row.
            this.ValidateMappingInformation();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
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
			System.ComponentModel.ComponentResourceManager lResources = new ComponentResourceManager(typeof(FieldbusMappingDialog));
            this.label1 = new System.Windows.Forms.Label();
            this.cmdOk = new System.Windows.Forms.Button();
            this.resourceManagerSetter1 = new Ixmetia.Common.Localization.ResourceManagerSetter();
            this.gridFieldbusMapping = new System.Windows.Forms.DataGridView();
            this.colSerialNumberFieldbus = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colUserIdFieldbus = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colSerialNumberDrive = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colUserIdDrive = new System.Windows.Forms.DataGridViewTextBoxColumn();
            lResources = new LocalizationManagerResourceManager(mLocalization, typeof(FieldbusMappingDialog));
			((System.ComponentModel.ISupportInitialize)(this.gridFieldbusMapping)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
			lResources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // cmdOk
            // 
			lResources.ApplyResources(this.cmdOk, "cmdOk");
			this.cmdOk.Name = "cmdOk";
            this.cmdOk.Click += new System.EventHandler(this.cmdOk_Click);
            // 
            // gridFieldbusMapping
            // 
            this.gridFieldbusMapping.AllowUserToAddRows = false;
            this.gridFieldbusMapping.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.gridFieldbusMapping.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.gridFieldbusMapping.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colSerialNumberFieldbus,
            this.colUserIdFieldbus,
            this.colSerialNumberDrive,
            this.colUserIdDrive});
            this.gridFieldbusMapping.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
			lResources.ApplyResources(this.gridFieldbusMapping, "gridFieldbusMapping");
			this.gridFieldbusMapping.Name = "gridFieldbusMapping";
            this.gridFieldbusMapping.RowHeadersVisible = false;
            // 
            // colSerialNumberFieldbus
            // 
			lResources.ApplyResources(this.colSerialNumberFieldbus, "colSerialNumberFieldbus");
			this.colSerialNumberFieldbus.Name = "colSerialNumberFieldbus";
            this.colSerialNumberFieldbus.ReadOnly = true;
            // 
            // colUserIdFieldbus
            // 
			lResources.ApplyResources(this.colUserIdFieldbus, "colUserIdFieldbus");
			this.colUserIdFieldbus.Name = "colUserIdFieldbus";
            this.colUserIdFieldbus.ReadOnly = true;
            // 
            // colSerialNumberDrive
            // 
			lResources.ApplyResources(this.colSerialNumberDrive, "colSerialNumberDrive");
			this.colSerialNumberDrive.Name = "colSerialNumberDrive";
            // 
            // colUserIdDrive
            // 
			lResources.ApplyResources(this.colUserIdDrive, "colUserIdDrive");
			this.colUserIdDrive.Name = "colUserIdDrive";
            this.colUserIdDrive.ReadOnly = true;
            // 
            // FieldbusMappingDialog
            // 
			lResources.ApplyResources(this, "$this");
			this.Controls.Add(this.gridFieldbusMapping);
            this.Controls.Add(this.cmdOk);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
			this.Name = "FieldbusMappingDialog";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.FieldbusMappingDialog_Load);
			((System.ComponentModel.ISupportInitialize)(this.gridFieldbusMapping)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private void ConfigureGridFieldbusMapping()
        {
            // Rows.Add(int) appends that many empty rows, one per unmapped fieldbus.
            this.gridFieldbusMapping.Rows.Add(mDeviceTable.GetSerialNumbersOfUnmappedFieldbusses().Length);
        }

        /// <summary>
        /// Puts a separator before each number, e.g. {"A1","B2"} gives "|A1|B2", and an empty array
        /// gives an empty string.
        /// </summary>
        private string FormatForComboBox(SerialNumber[] serialNumbers)
        {
            string lConcat = "";

            foreach (SerialNumber lSerialNumber in serialNumbers)
            {
                lConcat = lConcat + "|" + lSerialNumber.Number;
            }

            return lConcat;
        }

        private void FillGridFieldbusMapping()
        {
            // 1-based counter: the third fieldbus writes row 2 and gets header value 3.
            int lIndex = 1;

            // Relies on this list having the same length and order as when
            // ConfigureGridFieldbusMapping added the rows.
            foreach (SerialNumber lSerialNumber in mDeviceTable.GetSerialNumbersOfUnmappedFieldbusses())
            {
                DataGridViewRow lRow = this.gridFieldbusMapping.Rows[lIndex - 1];

                lRow.HeaderCell.Value = lIndex;
                lRow.Cells[CONST_INDEX_COLUMN_FIELDBUS_SN].Value = lSerialNumber.Number;

                int lUserId = this.GetUserId(lSerialNumber.Number);
                // GetUserId returns -1 when the device table has no entry; the cell then stays
                // empty.
                if (lUserId != -1)
                {
                    lRow.Cells[CONST_INDEX_COLUMN_FIELDBUS_USERID].Value = lUserId;
                }

                // Pre-fills any drive already saved in the mapping manager for this fieldbus.
                SerialNumber lSerialNumberDrive = this.GetSavedSerialNumberDrive(lSerialNumber);
                if (lSerialNumberDrive != null)
                {
                    lRow.Cells[CONST_INDEX_COLUMN_DRIVE_SN].Value = lSerialNumberDrive.Number;
                }

                lIndex++;
            }

            this.gridFieldbusMapping.AutoResizeColumns();
        }

        /// <summary>
        /// Checks every unmapped fieldbus against the mapping manager, not the grid cells, and
        /// stops at the first one that has no drive or whose drive is used by another fieldbus. The
        /// result also enables or disables OK, and with no unmapped fieldbusses it is true.
        /// </summary>
        private bool ValidateMappingInformation()
        {
            bool lValid = true;
            SerialNumber lSerialNumberDriveSelected = null;

            foreach (SerialNumber lSerialNumberFieldbus in mDeviceTable.GetSerialNumbersOfUnmappedFieldbusses())
            {
                lSerialNumberDriveSelected = this.GetSavedSerialNumberDrive(lSerialNumberFieldbus);
                if (lSerialNumberDriveSelected == null)
                {
                    lValid = false;
                    break;
                }

                if (this.ValidateSingleMapping(lSerialNumberFieldbus, lSerialNumberDriveSelected) == false)
                {
                    lValid = false;
                    break;
                }
            }

            this.cmdOk.Enabled = lValid;

            return lValid;
        }

        /// <summary>
        /// Called only from the Closing handler after validation passed, so each fieldbus is passed
        /// on with a non-null drive that no other fieldbus uses.
        /// </summary>
        private void CommitMappingInformation()
        {
            foreach (SerialNumber lSerialNumberFieldbus in mDeviceTable.GetSerialNumbersOfUnmappedFieldbusses())
            {
                SerialNumber lSerialNumberDrive = this.GetSavedSerialNumberDrive(lSerialNumberFieldbus);

                mFieldbusMappingManager.MapFieldbusToDrive(mDeviceTable, lSerialNumberFieldbus, lSerialNumberDrive);
            }
        }

        /// <summary>
        /// Returns false when serialNumberDrive is null or when any other fieldbus held by the
        /// manager has the same drive saved, comparing case-insensitively. For example, with F1
        /// saved to D7, checking F2 against d7 fails, while checking F1 against D7 passes because
        /// F1 itself is skipped.
        /// </summary>
        private bool ValidateSingleMapping(SerialNumber serialNumberFieldbus, SerialNumber serialNumberDrive)
        {
            foreach (SerialNumber lSerialNumberFieldbus in mFieldbusMappingManager.SerialNumberFieldbusses)
            {
                if (string.Compare(lSerialNumberFieldbus.Number, serialNumberFieldbus.Number, true) != 0)
                {
                    SerialNumber lSerialNumberDriveSaved = mFieldbusMappingManager.GetSerialNumberDrive(lSerialNumberFieldbus);
                    if (lSerialNumberDriveSaved != null)
                    {
                        // Check for multiple usages:
                        if (serialNumberDrive != null && string.Compare(lSerialNumberDriveSaved.Number, serialNumberDrive.Number, true) == 0)
                        {
                            return false;
                        }
                    }
                }                
            }

            if (serialNumberDrive == null)
            {
                return false;
            }
            
            return true;
        }

        /// <summary>
        /// Looks the fieldbus up in the device table by serial number; -1 tells the caller that no
        /// entry was found.
        /// </summary>
        private int GetUserId(string serialNumber)
        {
            DeviceTableEntrySubDevice lDeviceTableEntryFieldbus = this.mDeviceTable.GetDeviceTableEntryBySerialNumber(new SerialNumber(serialNumber));

            if (lDeviceTableEntryFieldbus != null)
            {
                return lDeviceTableEntryFieldbus.UserId;
            }

            return -1;
        }

        /// <summary>
        /// Updates the entry when the manager already knows this fieldbus, so repeated edits of one
        /// row change its entry instead of adding another.
        /// </summary>
        private void SaveSingleMapping(string serialNumberFieldbus, string serialNumberDrive)
        {

            if (mFieldbusMappingManager.Exists(serialNumberFieldbus) == true)
            {
                mFieldbusMappingManager.UpdateMappingEntry(serialNumberFieldbus, serialNumberDrive);
            }
            else
            {
                mFieldbusMappingManager.AddMappingEntry(serialNumberFieldbus, serialNumberDrive);
            }            
        }

        /// <summary>
        /// Callers treat a null result as "no drive chosen yet".
        /// </summary>
        private SerialNumber GetSavedSerialNumberDrive(SerialNumber serialNumberFieldbus)
        {
            return this.mFieldbusMappingManager.GetSerialNumberDrive(serialNumberFieldbus);
        }
    }
}
