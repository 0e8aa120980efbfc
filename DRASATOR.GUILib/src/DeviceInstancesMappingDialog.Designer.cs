using System.Windows.Forms;

namespace DRASATOR.GUILib
{
    partial class DeviceInstancesMappingDialog
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Windows Form-Designer generierter Code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DeviceInstancesMappingDialog));
            this.mCancelButton = new System.Windows.Forms.Button();
            this.mConfirmButton = new System.Windows.Forms.Button();
            this.mDeviceInstancesGrid = new System.Windows.Forms.DataGridView();
            this.DetectedDevice = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.AssignDataSet = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.resourceManagerSetter1 = new Ixmetia.Common.Localization.ResourceManagerSetter();
            resources = new Ixmetia.Common.Localization.LocalizationManagerResourceManager(mLocalization, typeof(DeviceInstancesMappingDialog));
            ((System.ComponentModel.ISupportInitialize)(this.mDeviceInstancesGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // mCancelButton
            // 
            resources.ApplyResources(this.mCancelButton, "mCancelButton");
            this.mCancelButton.Name = "mCancelButton";
            this.mCancelButton.UseVisualStyleBackColor = true;
            // 
            // mConfirmButton
            // 
            resources.ApplyResources(this.mConfirmButton, "mConfirmButton");
            this.mConfirmButton.Name = "mConfirmButton";
            this.mConfirmButton.UseVisualStyleBackColor = true;
            // 
            // mDeviceInstancesGrid
            // 
            this.mDeviceInstancesGrid.AllowUserToAddRows = false;
            this.mDeviceInstancesGrid.AllowUserToDeleteRows = false;
            this.mDeviceInstancesGrid.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.mDeviceInstancesGrid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.mDeviceInstancesGrid.Columns.AddRange(new DataGridViewColumn[] {
            this.DetectedDevice,
            this.AssignDataSet});
            this.mDeviceInstancesGrid.EditMode = DataGridViewEditMode.EditOnEnter;
            resources.ApplyResources(this.mDeviceInstancesGrid, "mDeviceInstancesGrid");
            this.mDeviceInstancesGrid.MultiSelect = false;
            this.mDeviceInstancesGrid.Name = "mDeviceInstancesGrid";
            this.mDeviceInstancesGrid.RowHeadersVisible = false;
            // 
            // DetectedDevice
            // 
            resources.ApplyResources(this.DetectedDevice, "DetectedDevice");
            this.DetectedDevice.Name = "DetectedDevice";
            this.DetectedDevice.ReadOnly = true;
            // 
            // AssignDataSet
            // 
            resources.ApplyResources(this.AssignDataSet, "AssignDataSet");
            this.AssignDataSet.Name = "AssignDataSet";
            // 
            // DeviceInstancesMappingDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.mDeviceInstancesGrid);
            this.Controls.Add(this.mConfirmButton);
            this.Controls.Add(this.mCancelButton);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.TopMost = true;
            this.Name = "DeviceInstancesMappingDialog";
            ((System.ComponentModel.ISupportInitialize)(this.mDeviceInstancesGrid)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private Button mCancelButton;
        private Button mConfirmButton;
        private DataGridView mDeviceInstancesGrid;
        private DataGridViewTextBoxColumn DetectedDevice;
        private DataGridViewComboBoxColumn AssignDataSet;
        private Ixmetia.Common.Localization.ResourceManagerSetter resourceManagerSetter1;
    }
}
