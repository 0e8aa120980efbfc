using Ixmetia.Common.Localization;

namespace DRASATOR.ExtensionPlugIn.Assistant
{
    partial class DemoModeForm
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
            new System.ComponentModel.ComponentResourceManager(typeof(DemoModeForm));
            this.mHeaderLabel = new System.Windows.Forms.Label();
            this.mListBox = new System.Windows.Forms.ListBox();
            this.mCancelButton = new System.Windows.Forms.Button();
            this.mOkButton = new System.Windows.Forms.Button();
            this.resourceManagerSetter = new Ixmetia.Common.Localization.ResourceManagerSetter();

            System.ComponentModel.ComponentResourceManager resources = new LocalizationManagerResourceManager(mLocalization, typeof(DemoModeForm));

            this.SuspendLayout();
            // 
            // mHeaderLabel
            // 
            resources.ApplyResources(this.mHeaderLabel, "mHeaderLabel");
            this.mHeaderLabel.ForeColor = System.Drawing.Color.FromArgb(0, 100, 173);
            this.mHeaderLabel.Name = "mHeaderLabel";
            // 
            // mListBox
            // 
            resources.ApplyResources(this.mListBox, "mListBox");
            this.mListBox.FormattingEnabled = true;
            this.mListBox.Name = "mListBox";
            this.mListBox.SelectedIndexChanged += new System.EventHandler(this.ListBox_SelectedIndexChanged);
            // 
            // mCancelButton
            // 
            resources.ApplyResources(this.mCancelButton, "mCancelButton");
            this.mCancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.mCancelButton.Name = "mCancelButton";
            this.mCancelButton.UseVisualStyleBackColor = true;
            // 
            // mOkButton
            // 
            resources.ApplyResources(this.mOkButton, "mOkButton");
            this.mOkButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.mOkButton.Name = "mOkButton";
            this.mOkButton.UseVisualStyleBackColor = true;
            // 
            // DemoModeForm
            // 
            this.AcceptButton = this.mOkButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.CancelButton = this.mCancelButton;
            this.Controls.Add(this.mHeaderLabel);
            this.Controls.Add(this.mListBox);
            this.Controls.Add(this.mOkButton);
            this.Controls.Add(this.mCancelButton);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DemoModeForm";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label mHeaderLabel;
        private System.Windows.Forms.ListBox mListBox;
        private System.Windows.Forms.Button mCancelButton;
        private System.Windows.Forms.Button mOkButton;
    }
}
