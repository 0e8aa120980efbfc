/*
 * Presents an update offer whose content is bound to a view model supplied by the caller. The
 * constructor builds the controls first and then attaches one binding per displayed property, so
 * the view model must exist before the form is shown. The OK button opens the download link and
 * closes the form, while Cancel only closes it.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Ixmetia.Common.Localization;
using Label = System.Windows.Forms.Label;

namespace DRASATOR.ExtensionPlugIn.UpdateCheck
{
    /// <summary>
    /// Dialog that offers a software update download. Its texts, download button visibility and
    /// startup option all come from the view model through data binding.
    /// </summary>
    public class DownloadUpdateForm : Form
    {
        private readonly ILocalizationManager mLocalization;
        /// <summary>
        /// Serves as the data source of every binding made in the constructor.
        /// </summary>
        private readonly UpdateCheckViewModel mUpdateCheckViewModel;
        private IContainer components;
        private Label mHeaderLabel;
        private Button mCancelButton;
        private Button mOkButton;
        private ResourceManagerSetter resourceManagerSetter;
        private Label explanationLabel;
        private CheckBox showOnStartupCheckBox;

        public DownloadUpdateForm(ILocalizationManager localization, UpdateCheckViewModel updateCheckViewModel)
        {
            // A null localization falls back to the null manager, so InitializeComponent always
            // has a manager for its resource lookups.
            mLocalization = localization ?? NullLocalizationManager.Instance;
            mUpdateCheckViewModel = updateCheckViewModel;

            InitializeComponent();

            // Bindings are added after InitializeComponent because the controls must exist first.
            // The Checked binding takes over from the designer's default of true.
            AddBinding(mOkButton, "Visible", nameof(UpdateCheckViewModel.ShowDownloadButton));
            AddBinding(this, "Text", nameof(UpdateCheckViewModel.Title));
            AddBinding(explanationLabel, "Text", nameof(UpdateCheckViewModel.Text));
            AddBinding(mHeaderLabel, "Text", nameof(UpdateCheckViewModel.Header));
            AddBinding(mCancelButton, "Text", nameof(UpdateCheckViewModel.CancelButtonText));
            // With the default update mode, the user's choice is written back to ShowOnStartup
            // when the check box is validated.
            AddBinding(showOnStartupCheckBox, "Checked", nameof(UpdateCheckViewModel.ShowOnStartup));
        }

        /// <summary>
        /// Callers pass member names through nameof, so renaming a view model property causes a
        /// compile error instead of a silent binding mismatch.
        /// </summary>
        private void AddBinding(Control control, string propertyName, string dataMember)
        {
            control.DataBindings.Add(propertyName, mUpdateCheckViewModel, dataMember);
        }

        /// <summary>
        /// Escape also reaches this handler, because this button is the form's CancelButton.
        /// </summary>
        private void MCancelButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void MOkButton_Click(object sender, EventArgs e)
        {
            // DownloadLink is handed to the shell, which opens it with its default handler before
            // the dialog closes.
            System.Diagnostics.Process.Start(mUpdateCheckViewModel.DownloadLink);
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.mHeaderLabel = new System.Windows.Forms.Label();
            this.mCancelButton = new System.Windows.Forms.Button();
            this.mOkButton = new System.Windows.Forms.Button();
            this.resourceManagerSetter = new Ixmetia.Common.Localization.ResourceManagerSetter();
            this.explanationLabel = new System.Windows.Forms.Label();
            this.showOnStartupCheckBox = new System.Windows.Forms.CheckBox();
            System.ComponentModel.ComponentResourceManager resources = new Ixmetia.Common.Localization.LocalizationManagerResourceManager(mLocalization, typeof(DownloadUpdateForm));
            this.SuspendLayout();
            // 
            // mHeaderLabel
            // 
            resources.ApplyResources(this.mHeaderLabel, "mHeaderLabel");
            this.mHeaderLabel.ForeColor = System.Drawing.Color.FromArgb(0, 100, 173);
            this.mHeaderLabel.Name = "mHeaderLabel";
            // 
            // mCancelButton
            // 
            resources.ApplyResources(this.mCancelButton, "mCancelButton");
            this.mCancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.mCancelButton.Name = "mCancelButton";
            this.mCancelButton.UseVisualStyleBackColor = true;
            this.mCancelButton.Click += new System.EventHandler(this.MCancelButton_Click);
            // 
            // mOkButton
            // 
            resources.ApplyResources(this.mOkButton, "mOkButton");
            this.mOkButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.mOkButton.Name = "mOkButton";
            this.mOkButton.UseVisualStyleBackColor = true;
            this.mOkButton.Click += new System.EventHandler(this.MOkButton_Click);
            // 
            // explanationLabel
            // 
            resources.ApplyResources(this.explanationLabel, "explanationLabel");
            this.explanationLabel.Name = "explanationLabel";
            // 
            // showOnStartupCheckBox
            // 
            resources.ApplyResources(this.showOnStartupCheckBox, "showOnStartupCheckBox");
            this.showOnStartupCheckBox.Checked = true;
            this.showOnStartupCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.showOnStartupCheckBox.Name = "showOnStartupCheckBox";
            this.showOnStartupCheckBox.UseVisualStyleBackColor = true;
            // 
            // DownloadUpdateForm
            // 
            this.AcceptButton = this.mOkButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.CancelButton = this.mCancelButton;
            this.Controls.Add(this.showOnStartupCheckBox);
            this.Controls.Add(this.explanationLabel);
            this.Controls.Add(this.mHeaderLabel);
            this.Controls.Add(this.mOkButton);
            this.Controls.Add(this.mCancelButton);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DownloadUpdateForm";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
