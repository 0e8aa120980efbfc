namespace DRASATOR.GUILib.Parameter.DerivedParameterControls
{
    partial class CombiParameterControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code
        private System.Windows.Forms.Label mParameterNameLabel;
        private System.Windows.Forms.BindingSource bindingParameterViewModel;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.mParameterNameLabel = new System.Windows.Forms.Label();
            this.picBoxParamInvalid = new System.Windows.Forms.PictureBox();
            this.picBoxParamModified = new System.Windows.Forms.PictureBox();
            this.mComboBoxParameterValue = new System.Windows.Forms.ComboBox();
            this.bindingParameterViewModel = new System.Windows.Forms.BindingSource(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.picBoxParamInvalid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picBoxParamModified)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingParameterViewModel)).BeginInit();
            this.SuspendLayout();
            // 
            // mParameterNameLabel
            // 
            this.mParameterNameLabel.AutoSize = true;
            this.mParameterNameLabel.Location = new System.Drawing.Point(8, 5);
            this.mParameterNameLabel.Name = "mParameterNameLabel";
            this.mParameterNameLabel.Size = new System.Drawing.Size(45, 13);
            this.mParameterNameLabel.TabIndex = 0;
            this.mParameterNameLabel.Text = "lblName";
            // 
            // picBoxParamInvalid
            // 
            this.picBoxParamInvalid.Location = new System.Drawing.Point(192, 4);
            this.picBoxParamInvalid.Name = "picBoxParamInvalid";
            this.picBoxParamInvalid.Size = new System.Drawing.Size(16, 16);
            this.picBoxParamInvalid.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.picBoxParamInvalid.TabIndex = 3;
            this.picBoxParamInvalid.TabStop = false;
            // 
            // picBoxParamModified
            // 
            this.picBoxParamModified.Location = new System.Drawing.Point(208, 4);
            this.picBoxParamModified.Name = "picBoxParamModified";
            this.picBoxParamModified.Size = new System.Drawing.Size(16, 16);
            this.picBoxParamModified.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.picBoxParamModified.TabIndex = 4;
            this.picBoxParamModified.TabStop = false;
            // 
            // mComboBoxParameterValue
            // 
            this.mComboBoxParameterValue.FormattingEnabled = true;
            this.mComboBoxParameterValue.Location = new System.Drawing.Point(228, 1);
            this.mComboBoxParameterValue.Name = "mComboBoxParameterValue";
            this.mComboBoxParameterValue.Size = new System.Drawing.Size(140, 21);
            this.mComboBoxParameterValue.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.mComboBoxParameterValue.TabIndex = 5;
            // 
            // bindingParameterViewModel
            // 
            this.bindingParameterViewModel.DataSource = typeof(DRASATOR.BusinessModel.ViewModels.ParameterViewModels.FloatParameterViewModel);
            // 
            // CombiParameterControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ScrollBar;
            this.Controls.Add(this.mComboBoxParameterValue);
            this.Controls.Add(this.picBoxParamModified);
            this.Controls.Add(this.picBoxParamInvalid);
            this.Controls.Add(this.mParameterNameLabel);
            this.Name = "CombiParameterControl";
            this.Size = new System.Drawing.Size(420, 23);
            ((System.ComponentModel.ISupportInitialize)(this.picBoxParamInvalid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picBoxParamModified)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingParameterViewModel)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private System.Windows.Forms.PictureBox picBoxParamInvalid;
        private System.Windows.Forms.PictureBox picBoxParamModified;
        private System.Windows.Forms.ComboBox mComboBoxParameterValue;



    }
}
