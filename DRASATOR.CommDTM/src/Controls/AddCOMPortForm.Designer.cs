namespace DRASATOR.CommDTM.Controls
{
    using System.ComponentModel;
    using System.Windows.Forms;
    using Ixmetia.Common.Localization;
    using Label = System.Windows.Forms.Label;

    partial class AddCOMPortForm
    {
        /// <summary>
        /// Erforderliche Designervariable.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if(disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Vom Windows Form-Designer generierter Code

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(AddCOMPortForm));
            this.mSelectCOMPortComboBox = new ComboBox();
            this.mSelectCOMPortLabel = new Label();
            this.mOKButton = new Button();
            this.mCancelButton = new Button();
            var resourceManager1 = new LocalizationManagerResourceManager(mLocalization, typeof(AddCOMPortForm));
            var resourceManagerSetter1 = new ResourceManagerSetter();
            this.SuspendLayout();
            // 
            // mSelectCOMPortComboBox
            // 
            resourceManager1.ApplyResources(this.mSelectCOMPortComboBox, "mSelectCOMPortComboBox");
            this.mSelectCOMPortComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.mSelectCOMPortComboBox.FormattingEnabled = true;
            this.mSelectCOMPortComboBox.Name = "mSelectCOMPortComboBox";
            // 
            // mSelectCOMPortLabel
            // 
            resourceManager1.ApplyResources(this.mSelectCOMPortLabel, "mSelectCOMPortLabel");
            this.mSelectCOMPortLabel.Name = "mSelectCOMPortLabel";
            // 
            // mOKButton
            // 
            resourceManager1.ApplyResources(this.mOKButton, "mOKButton");
            this.mOKButton.Name = "mOKButton";
            this.mOKButton.UseVisualStyleBackColor = true;
            this.mOKButton.Click += new System.EventHandler(this.OKButtonClickEventHandler);
            // 
            // mCancelButton
            // 
            resourceManager1.ApplyResources(this.mCancelButton, "mCancelButton");
            this.mCancelButton.Name = "mCancelButton";
            this.mCancelButton.UseVisualStyleBackColor = true;
            this.mCancelButton.Click += new System.EventHandler(this.CancelButtonClickEventHandler);
            // 
            // AddCOMPortForm
            // 
            resourceManager1.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.mCancelButton);
            this.Controls.Add(this.mOKButton);
            this.Controls.Add(this.mSelectCOMPortLabel);
            this.Controls.Add(this.mSelectCOMPortComboBox);
            this.DoubleBuffered = true;
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AddCOMPortForm";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private ComboBox mSelectCOMPortComboBox;
        private Label mSelectCOMPortLabel;
        private Button mOKButton;
        private Button mCancelButton;
    }
}
