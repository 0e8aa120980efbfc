/*
 * Builds the firmware view's controls: a grid with a check box column, four read-only text
 * columns, a read-only icon column and a file combo column, plus a version combo box, start and
 * cancel buttons and labels. Texts and layout come from localized resources, and the two buttons'
 * Click events are wired to handlers in the main partial class.
 */
namespace DRASATOR.CommDTM.OCX.FirmwareView
{
    using System.Windows.Forms;
	using System.ComponentModel;
    using System.Drawing;

    using Ixmetia.Common.Localization;

    #pragma warning disable 1591

    public partial class FirmwareView
	{
        /// <summary>
        /// Each column field's Name equals the DeviceFileViewModel property name that the main file
        /// looks up.
        /// </summary>
        private System.Windows.Forms.DataGridView FirmwareSelectionGrid;
        private DataGridViewCheckBoxColumn IsUpdateSelected;
        private DataGridViewTextBoxColumn ModuleName;
        private DataGridViewTextBoxColumn FileType;
        private DataGridViewTextBoxColumn DeviceFileVersion;
        private DataGridViewTextBoxColumn TargetFileVersion;
        private DataGridViewImageColumn IconUpdateState;
        private DataGridViewComboBoxColumn FilesSelection;

        private System.Windows.Forms.Button mButtonStartUpdate;
        private System.Windows.Forms.Button mButtonCancelUpdate;
		private System.Windows.Forms.Label mLabel1;
        private System.Windows.Forms.Label mLabelErrorTextInstallDtm;
        private System.Windows.Forms.Label mLabelTitle;
        private System.Windows.Forms.ComboBox mComboBoxFirmwareVersion;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private ResourceManagerSetter resourceManagerSetter1;

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FirmwareView));
            this.mButtonStartUpdate = new System.Windows.Forms.Button();
            this.mButtonCancelUpdate = new System.Windows.Forms.Button();
            this.mLabel1 = new System.Windows.Forms.Label();
            this.mLabelErrorTextInstallDtm = new System.Windows.Forms.Label();
            this.mLabelTitle = new System.Windows.Forms.Label();
            this.resourceManagerSetter1 = new Ixmetia.Common.Localization.ResourceManagerSetter();
            this.FirmwareSelectionGrid = new System.Windows.Forms.DataGridView();
            this.IsUpdateSelected = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.ModuleName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.FileType = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DeviceFileVersion = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.TargetFileVersion = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.IconUpdateState = new System.Windows.Forms.DataGridViewImageColumn();
            this.FilesSelection = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.mComboBoxFirmwareVersion = new System.Windows.Forms.ComboBox();
            resources = new Ixmetia.Common.Localization.LocalizationManagerResourceManager(this.Localization, typeof(FirmwareView));
            ((System.ComponentModel.ISupportInitialize)(this.FirmwareSelectionGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // mButtonStartUpdate
            // 
            resources.ApplyResources(this.mButtonStartUpdate, "mButtonStartUpdate");
            this.mButtonStartUpdate.Name = "mButtonStartUpdate";
            this.mButtonStartUpdate.UseVisualStyleBackColor = true;
            this.mButtonStartUpdate.Click += new System.EventHandler(this.ButtonStartUpdate_ClickEventHandler);
            // 
            // mButtonCancelUpdate
            // 
            resources.ApplyResources(this.mButtonCancelUpdate, "mButtonCancelUpdate");
            this.mButtonCancelUpdate.Name = "mButtonCancelUpdate";
            this.mButtonCancelUpdate.UseVisualStyleBackColor = true;
            this.mButtonCancelUpdate.Click += new System.EventHandler(this.ButtonCancelUpdate_ClickEventHandler);
            // 
            // mLabel1
            // 
            resources.ApplyResources(this.mLabel1, "mLabel1");
            this.mLabel1.Name = "mLabel1";
            // 
            // mLabelErrorTextInstallDtm
            // 
            resources.ApplyResources(this.mLabelErrorTextInstallDtm, "mLabelErrorTextInstallDtm");
            this.mLabelErrorTextInstallDtm.ForeColor = System.Drawing.Color.Red;
            this.mLabelErrorTextInstallDtm.Name = "mLabelErrorTextInstallDtm";
            // 
            // mLabelTitle
            // 
            resources.ApplyResources(this.mLabelTitle, "mLabelTitle");
            this.mLabelTitle.Name = "mLabelTitle";
            // 
            // FirmwareSelectionGrid
            // 
            this.FirmwareSelectionGrid.AllowUserToAddRows = false;
            this.FirmwareSelectionGrid.AllowUserToResizeRows = false;
            this.FirmwareSelectionGrid.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.FirmwareSelectionGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.FirmwareSelectionGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.IsUpdateSelected,
            this.ModuleName,
            this.FileType,
            this.DeviceFileVersion,
            this.TargetFileVersion,
            this.IconUpdateState,
            this.FilesSelection});
            this.FirmwareSelectionGrid.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            resources.ApplyResources(this.FirmwareSelectionGrid, "FirmwareSelectionGrid");
            this.FirmwareSelectionGrid.Name = "FirmwareSelectionGrid";
            this.FirmwareSelectionGrid.RowHeadersVisible = false;
            // 
            // IsUpdateSelected
            // 
            this.IsUpdateSelected.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            resources.ApplyResources(this.IsUpdateSelected, "IsUpdateSelected");
            this.IsUpdateSelected.Name = "IsUpdateSelected";
            // 
            // ModuleName
            // 
            resources.ApplyResources(this.ModuleName, "ModuleName");
            this.ModuleName.Name = "ModuleName";
            this.ModuleName.ReadOnly = true;
            // 
            // FileType
            // 
            resources.ApplyResources(this.FileType, "FileType");
            this.FileType.Name = "FileType";
            this.FileType.ReadOnly = true;
            // 
            // DeviceFileVersion
            // 
            resources.ApplyResources(this.DeviceFileVersion, "DeviceFileVersion");
            this.DeviceFileVersion.Name = "DeviceFileVersion";
            this.DeviceFileVersion.ReadOnly = true;
            // 
            // TargetFileVersion
            // 
            resources.ApplyResources(this.TargetFileVersion, "TargetFileVersion");
            this.TargetFileVersion.Name = "TargetFileVersion";
            this.TargetFileVersion.ReadOnly = true;
            // 
            // IconUpdateState
            // 
            resources.ApplyResources(this.IconUpdateState, "IconUpdateState");
            this.IconUpdateState.Name = "IconUpdateState";
            this.IconUpdateState.ReadOnly = true;
            this.IconUpdateState.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.IconUpdateState.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // FilesSelection
            // 
            resources.ApplyResources(this.FilesSelection, "FilesSelection");
            this.FilesSelection.Name = "FilesSelection";
            this.FilesSelection.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.FilesSelection.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;            
            // 
            // mComboBoxFirmwareVersion
            // 
            this.mComboBoxFirmwareVersion.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.mComboBoxFirmwareVersion, "mComboBoxFirmwareVersion");
            this.mComboBoxFirmwareVersion.Name = "mComboBoxFirmwareVersion";
            // 
            // FirmwareView
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.mComboBoxFirmwareVersion);
            this.Controls.Add(this.FirmwareSelectionGrid);
            this.Controls.Add(this.mLabelTitle);
            this.Controls.Add(this.mLabelErrorTextInstallDtm);
            this.Controls.Add(this.mLabel1);
            this.Controls.Add(this.mButtonCancelUpdate);
            this.Controls.Add(this.mButtonStartUpdate);
            this.DoubleBuffered = true;
            this.Name = "FirmwareView";
            ((System.ComponentModel.ISupportInitialize)(this.FirmwareSelectionGrid)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }

    #pragma warning restore 1591
}
