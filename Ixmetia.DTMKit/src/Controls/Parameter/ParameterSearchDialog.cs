/*
 * A small top-most form that takes a search text and runs SearchNext on the bound ParameterSearch,
 * hiding itself on a match and showing a localized no-match message otherwise. Close requests
 * other than application exit and shutdown become a hide, so the key handler can keep one instance
 * and repoint it through CurrentParameterSearch.
 */
using System;
using Ixmetia.Common.Localization;
using System.Windows.Forms;
using Label = System.Windows.Forms.Label;

namespace Ixmetia.DTMKit.Controls.Parameter
{
	/// <summary>
	/// Summary description for ParameterSearchDialog.
	/// </summary>
	public class ParameterSearchDialog : System.Windows.Forms.Form
	{
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private Button bStartSearch;
        private Label label1;
        private TextBox tbSearchText;
        private Label lblSearchNote;
        private Ixmetia.Common.Localization.ResourceManagerSetter resourceManagerSetter1;
        private ParameterSearch mParameterSearch;

        private readonly Ixmetia.Common.Localization.ILocalizationManager mLocalization;

        private ParameterSearchDialog(Ixmetia.Common.Localization.ILocalizationManager localization)
	    {
            // Must be set before InitializeComponent, whose resource manager reads mLocalization;
            // a null argument throws.
            mLocalization = localization ?? throw new ArgumentNullException(nameof(localization));
            InitializeComponent();
            // Closing is cancelled (but on application exit or shutdown) and the form is hidden, so later Ctrl+F presses can show the
            // same instance again. Close after a match only hides it.
            Closing += new System.ComponentModel.CancelEventHandler(ParameterSearchDialog_Closing);
        }

		public ParameterSearchDialog(ParameterSearch parameterSearch, Ixmetia.Common.Localization.ILocalizationManager localization) :
            this(localization)
		{
			// Assigned after the chained constructor has built the form.
			mParameterSearch = parameterSearch;
		}


		public ParameterSearch CurrentParameterSearch
		{
			get { return mParameterSearch; }
			// Lets a reused dialog search another list's controls.
			set { mParameterSearch = value; }
		}

		private void bStartSearch_Click(object sender, System.EventArgs e)
		{
			try
			{
				if (mParameterSearch != null)
				{
					mParameterSearch.Filter = tbSearchText.Text;
					// Searches from this dialog always ignore case, overriding any earlier
					// setting.
					mParameterSearch.IgnoreCase = true;

					// Searches onward from the focused control; Close on a hit goes through the
					// Closing handler, which only hides the form.
					if (mParameterSearch.SearchNext())
					{
						this.Close();
					}
					else
					{
						// Both message keys are prefixed with Config.DefaultResource; the filter
						// is the format argument of the text.
						string caption = mLocalization.GetResString(Config.DefaultResource + "MSG_TITLE_SEARCH_NOMATCH");
						MessageBox.Show(mLocalization.GetResString(Config.DefaultResource + "MSG_TEXT_SEARCH_NOMATCH", new object[] {mParameterSearch.Filter}), caption);
						// Focus returns to the text box so the search text can be edited and tried
						// again.
						tbSearchText.Focus();
					}
				}
			}
			catch (Exception ex)
			{
				// Any error is shown as the full exception text.
				MessageBox.Show(ex.ToString());
			}
		}

		private void ParameterSearchDialog_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Application exit and shutdown close the dialog; every other close only hides it.
			var closingArgs = e as FormClosingEventArgs;
			if (closingArgs != null &&
				(closingArgs.CloseReason == CloseReason.ApplicationExitCall || closingArgs.CloseReason == CloseReason.WindowsShutDown))
			{
				return;
			}
			this.Hide();
			// Cancelling keeps the form alive for the next Ctrl+F.
			e.Cancel = true;
		}
	    
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

		#region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ParameterSearchDialog));
            this.bStartSearch = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.tbSearchText = new System.Windows.Forms.TextBox();
            this.lblSearchNote = new System.Windows.Forms.Label();
            this.resourceManagerSetter1 = new Ixmetia.Common.Localization.ResourceManagerSetter();
			System.ComponentModel.ComponentResourceManager rm = new LocalizationManagerResourceManager(this.mLocalization, typeof(ParameterSearchDialog));
            this.SuspendLayout();
            // 
            // bStartSearch
            // 
            rm.ApplyResources(this.bStartSearch, "bStartSearch");
            this.bStartSearch.Name = "bStartSearch";
            this.bStartSearch.Click += new System.EventHandler(this.bStartSearch_Click);
            // 
            // label1
            // 
            rm.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // tbSearchText
            // 
            rm.ApplyResources(this.tbSearchText, "tbSearchText");
            this.tbSearchText.Name = "tbSearchText";
            // 
            // lblSearchNote
            // 
            rm.ApplyResources(this.lblSearchNote, "lblSearchNote");
            this.lblSearchNote.Name = "lblSearchNote";
            // 
            // ParameterSearchDialog
            // 
            this.AcceptButton = this.bStartSearch;
            rm.ApplyResources(this, "$this");
            this.Controls.Add(this.lblSearchNote);
            this.Controls.Add(this.tbSearchText);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.bStartSearch);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ParameterSearchDialog";
            this.TopMost = true;
            this.ResumeLayout(false);
            this.PerformLayout();

        }
		#endregion
	}
}
