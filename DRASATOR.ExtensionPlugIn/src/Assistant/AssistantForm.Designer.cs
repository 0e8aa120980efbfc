using Ixmetia.Common.Localization;

namespace DRASATOR.ExtensionPlugIn.Assistant
{
    partial class AssistantForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private ResourceManagerSetter resourceManagerSetter;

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
            new System.ComponentModel.ComponentResourceManager(typeof(AssistantForm));
            this.headerLabel = new System.Windows.Forms.Label();
            this.pictureBox = new System.Windows.Forms.PictureBox();
            this.headerPanel = new System.Windows.Forms.Panel();
            this.showOnStartupCheckBox = new System.Windows.Forms.CheckBox();
            this.demoModeButton = new System.Windows.Forms.Button();
            this.automaticScanButton = new System.Windows.Forms.Button();
            this.resourceManagerSetter = new Ixmetia.Common.Localization.ResourceManagerSetter();

            System.ComponentModel.ComponentResourceManager resources = new LocalizationManagerResourceManager(mLocalization, typeof(AssistantForm));

            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
            this.headerPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // headerLabel
            // 
            resources.ApplyResources(this.headerLabel, "headerLabel");
            this.headerLabel.ForeColor = System.Drawing.Color.FromArgb(0, 100, 173);
            this.headerLabel.Name = "headerLabel";
            // 
            // pictureBox
            // 
            resources.ApplyResources(this.pictureBox, "pictureBox");
            this.pictureBox.Image = global::DRASATOR.ExtensionPlugIn.Assistant.Resources.drasator_logo;
            this.pictureBox.Name = "pictureBox";
            this.pictureBox.TabStop = false;
            // 
            // headerPanel
            // 
            resources.ApplyResources(this.headerPanel, "headerPanel");
            this.headerPanel.Controls.Add(this.headerLabel);
            this.headerPanel.Controls.Add(this.pictureBox);
            this.headerPanel.Name = "headerPanel";
            // 
            // showOnStartupCheckBox
            // 
            resources.ApplyResources(this.showOnStartupCheckBox, "showOnStartupCheckBox");
            this.showOnStartupCheckBox.Name = "showOnStartupCheckBox";
            this.showOnStartupCheckBox.UseVisualStyleBackColor = true;
            this.showOnStartupCheckBox.CheckedChanged += new System.EventHandler(this.ShowOnStartupCheckBox_CheckedChanged);
            // 
            // demoModeButton
            // 
            resources.ApplyResources(this.demoModeButton, "demoModeButton");
            this.demoModeButton.Name = "demoModeButton";
            this.demoModeButton.UseVisualStyleBackColor = true;
            this.demoModeButton.Click += new System.EventHandler(this.DemoModeButton_Click);
            // 
            // automaticScanButton
            // 
            resources.ApplyResources(this.automaticScanButton, "automaticScanButton");
            this.automaticScanButton.Name = "automaticScanButton";
            this.automaticScanButton.UseVisualStyleBackColor = true;
            this.automaticScanButton.Click += new System.EventHandler(this.AutomaticScanButton_Click);
            // 
            // AssistantForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.automaticScanButton);
            this.Controls.Add(this.demoModeButton);
            this.Controls.Add(this.headerPanel);
            this.Controls.Add(this.showOnStartupCheckBox);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AssistantForm";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
            this.headerPanel.ResumeLayout(false);
            this.headerPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label headerLabel;
        private System.Windows.Forms.PictureBox pictureBox;
        private System.Windows.Forms.Panel headerPanel;
        private System.Windows.Forms.CheckBox showOnStartupCheckBox;
        private System.Windows.Forms.Button demoModeButton;
        private System.Windows.Forms.Button automaticScanButton;
    }
}
