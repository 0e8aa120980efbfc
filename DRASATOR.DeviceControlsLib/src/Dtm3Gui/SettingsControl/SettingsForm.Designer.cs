namespace DRASATOR.DeviceControlsLib.Dtm3Gui.SettingsControl
{
    using DRASATOR.DeviceControlsLib.Dtm3Gui.SettingsControl;
    using System;
    using System.ComponentModel;
    using Ixmetia.Common.Localization;

    public partial class SettingsForm
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.Label lblInfo;
        private System.Windows.Forms.Panel mPanelSettingsParameter;
        private Ixmetia.Common.Localization.ResourceManagerSetter resourceManagerSetter1;

        private System.Windows.Forms.Button btnApply;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOk;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SettingsForm));
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.btnApply = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOk = new System.Windows.Forms.Button();
            this.lblInfo = new System.Windows.Forms.Label();
            this.mPanelSettingsParameter = new System.Windows.Forms.Panel();
            this.resourceManagerSetter1 = new Ixmetia.Common.Localization.ResourceManagerSetter();
            ComponentResourceManager resources1 = new LocalizationManagerResourceManager(this.mLocalization, typeof(SettingsForm));
            this.flowLayoutPanel1.SuspendLayout();
            this.mPanelSettingsParameter.SuspendLayout();
            this.SuspendLayout();
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.flowLayoutPanel1.Controls.Add(this.btnApply);
            this.flowLayoutPanel1.Controls.Add(this.btnCancel);
            this.flowLayoutPanel1.Controls.Add(this.btnOk);
            resources1.ApplyResources(this.flowLayoutPanel1, "flowLayoutPanel1");
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            // 
            // btnApply
            // 
            resources1.ApplyResources(this.btnApply, "btnApply");
            this.btnApply.Name = "btnApply";
            this.btnApply.UseVisualStyleBackColor = true;
            this.btnApply.Click += new System.EventHandler(this.ButtonApply_Click);
            // 
            // btnCancel
            // 
            resources1.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.ButtonCancel_Click);
            // 
            // btnOk
            // 
            resources1.ApplyResources(this.btnOk, "btnOk");
            this.btnOk.Name = "btnOk";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.ButtonOk_Click);
            // 
            // lblInfo
            // 
            resources1.ApplyResources(this.lblInfo, "lblInfo");
            this.lblInfo.Name = "lblInfo";
            // 
            // mPanelSettingsParameter
            // 
            resources1.ApplyResources(this.mPanelSettingsParameter, "mPanelSettingsParameter");
            this.mPanelSettingsParameter.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.mPanelSettingsParameter.Controls.Add(this.lblInfo);
            this.mPanelSettingsParameter.Name = "mPanelSettingsParameter";
            // 
            // SettingsForm
            // 
            resources1.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.mPanelSettingsParameter);
            this.Controls.Add(this.flowLayoutPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.MaximizeBox = false;
            this.Name = "SettingsForm";
            this.flowLayoutPanel1.ResumeLayout(false);
            this.mPanelSettingsParameter.ResumeLayout(false);
            this.mPanelSettingsParameter.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
