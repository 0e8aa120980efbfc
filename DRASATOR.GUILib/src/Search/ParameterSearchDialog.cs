/*
 * Search dialog that binds its text box two-way to the view model's SearchText, runs SearchCommand
 * on the button, and closes on a match or shows a no-match message otherwise. Its closing handler
 * turns an ordinary close into a hide, so one instance can be shown again. SearchNext and
 * SearchPrevious forward to the view model's move commands and are meant to be called from outside
 * while the dialog is hidden or shown. With a null view model there is no binding, and every
 * search call does nothing.
 */
using DRASATOR.BusinessModel.ViewModels;
using Ixmetia.Common.Localization;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Label = System.Windows.Forms.Label;

namespace DRASATOR.GUILib.Search
{
    public class ParameterSearchDialog : Form
    {
        private readonly ParameterUIViewModel mParameterUiViewModel;
        private readonly ILocalizationManager mLocalization;
        private IContainer components;
        private Button btnStartSearch;
        private Label lblSearchText;
        private Label lblSearchNote;
        private TextBox textBoxSearchText;
        private BindingSource bindingSourceParameterUIViewModel;
        private ResourceManagerSetter resourceManagerSetter1;

        public ParameterSearchDialog(ParameterUIViewModel parameterUiViewModel, ILocalizationManager localization)
        {
            // The check comes before InitializeComponent, because that method builds its resource
            // manager from mLocalization.
            mLocalization = localization ?? throw new ArgumentNullException("localization");

            InitializeComponent();

            textBoxSearchText.Focus();

            mParameterUiViewModel = parameterUiViewModel;

            if (mParameterUiViewModel != null)
            {
                // The binding is created only after InitializeComponent has created the binding
                // source and the text box.
                bindingSourceParameterUIViewModel.DataSource = mParameterUiViewModel;
                // With this binding, SearchCommand reads the typed text from SearchText instead of
                // from the control.
                textBoxSearchText.DataBindings.Add(new Binding("Text", bindingSourceParameterUIViewModel, "SearchText", true));
            }
        }

        private void textBoxSearchText_TextChanged(object sender, EventArgs e)
        {
            var texteBox = sender as TextBox;
            if (texteBox != null)
            {
                // The button is enabled only while there is text, so an empty search cannot be
                // started.
                EnableDisableSearchButton = !string.IsNullOrEmpty(texteBox.Text);
            }
        }

        /// <summary>
        /// Cancelling turns every close except application exit or shutdown into a hide, including
        /// the Close call after a successful search.
        /// </summary>
        private void ParameterSearchDialog_FormClosing(object sender, CancelEventArgs e)
        {
            var closingArgs = e as FormClosingEventArgs;
            // A sender that does not pass FormClosingEventArgs is always hidden and cancelled.
            if (closingArgs != null &&
                (closingArgs.CloseReason == CloseReason.ApplicationExitCall || closingArgs.CloseReason == CloseReason.WindowsShutDown))
            {
                return;
            }
            Hide();
            e.Cancel = true;
        }

        private void btnStartSerach_Click(object sender, EventArgs e)
        {
            try
            {
                if (mParameterUiViewModel != null)
                {
                    // Result is read right after Execute, so it reflects this run of the search.
                    mParameterUiViewModel.SearchCommand.Execute(null);

                    if (mParameterUiViewModel.SearchCommand.Result)
                    {
                        // On success, Close is cancelled by the FormClosing handler and the dialog
                        // is only hidden.
                        Close();
                    }
                    else
                    {
                        // The no-match text is formatted with the current SearchText, and the
                        // dialog stays open with focus back in the text box.
                        var caption = mLocalization.GetResString(Ixmetia.DTMKit.Config.DefaultResource + "MSG_TITLE_SEARCH_NOMATCH");
                        MessageBox.Show(
                            mLocalization.GetResString(Ixmetia.DTMKit.Config.DefaultResource + "MSG_TEXT_SEARCH_NOMATCH", mParameterUiViewModel.SearchText),
                             caption);

                        textBoxSearchText.Focus();
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure from the commands or from localization is shown as the full
                // exception text instead of being thrown out of the click.
                MessageBox.Show(ex.ToString());
            }
        }

        private bool EnableDisableSearchButton
        {
            set
            {
                // The property can only be set; the comparison skips writes that would not change
                // the button's state.
                if (btnStartSearch.Enabled != value)
                {
                    btnStartSearch.Enabled = value;
                }
            }
        }

        public void SearchNext()
        {
            if (mParameterUiViewModel != null)
                mParameterUiViewModel.SearchMoveNextCommand.Execute(null);
        }

        public void SearchPrevious()
        {
            if (mParameterUiViewModel != null)
                mParameterUiViewModel.SearchMovePreviousCommand.Execute(null);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// TopMost and the FormClosing hook are set here, so the hide-on-close behavior holds from
        /// construction.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ParameterSearchDialog));
            btnStartSearch = new Button();
            lblSearchText = new Label();
            lblSearchNote = new Label();
            textBoxSearchText = new TextBox();
            bindingSourceParameterUIViewModel = new BindingSource(components);
            resourceManagerSetter1 = new ResourceManagerSetter();
            resources = new LocalizationManagerResourceManager(mLocalization, typeof(ParameterSearchDialog));
            ((ISupportInitialize)bindingSourceParameterUIViewModel).BeginInit();
            SuspendLayout();
            // 
            // btnStartSearch
            // 
            resources.ApplyResources(btnStartSearch, "btnStartSearch");
            btnStartSearch.Name = "btnStartSearch";
            btnStartSearch.UseVisualStyleBackColor = true;
            btnStartSearch.Click += btnStartSerach_Click;
            // 
            // lblSearchText
            // 
            resources.ApplyResources(lblSearchText, "lblSearchText");
            lblSearchText.Name = "lblSearchText";
            // 
            // lblSearchNote
            // 
            resources.ApplyResources(lblSearchNote, "lblSearchNote");
            lblSearchNote.Name = "lblSearchNote";
            // 
            // textBoxSearchText
            // 
            resources.ApplyResources(textBoxSearchText, "textBoxSearchText");
            textBoxSearchText.Name = "textBoxSearchText";
            textBoxSearchText.TextChanged += textBoxSearchText_TextChanged;
            // 
            // ParameterSearchDialog
            // 
            AcceptButton = btnStartSearch;
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(textBoxSearchText);
            Controls.Add(lblSearchNote);
            Controls.Add(lblSearchText);
            Controls.Add(btnStartSearch);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "ParameterSearchDialog";
            TopMost = true;
            FormClosing += ParameterSearchDialog_FormClosing;
            ((ISupportInitialize)bindingSourceParameterUIViewModel).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
