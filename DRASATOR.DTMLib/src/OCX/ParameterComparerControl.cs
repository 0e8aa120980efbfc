/*
 * Shows generated HTML in an embedded ActiveX web browser and lets the user print it or save it as
 * an HTML file. On Load the browser navigates to about:blank. When that navigation completes,
 * NavigateComplete2 captures the browser's HTML document and raises BrowserReadyEvent, and only
 * after that may the owner pass markup to ShowResults. The Close button forwards to the
 * presentation object's CloseRequest, and the owner can hide the Close or Save button.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;

using Ixmetia.DTMKit;
using Ixmetia.DTMKit.FDT;
using SHDocVw;
using AxSHDocVw;

using WebBrowser = System.Windows.Forms.WebBrowser;
using mshtml;
using DRASATOR.DTMLib.Engine;
using Ixmetia.DTMKit.Controls.DTMActiveX;
using Ixmetia.Common.Controls.SaveFileDialog;
using Ixmetia.Common.Localization;

namespace DRASATOR.DTMLib.OCX
{
	/// <summary>
	/// ParameterComparer: Print the Parameters Datasets
	/// </summary>
	public class ParameterComparerControl : ParameterUIBase
	{
		private System.Windows.Forms.Panel panel_Buttons;
		private System.Windows.Forms.Button bClose;
		private System.Windows.Forms.Button bPrint;
		private System.Windows.Forms.Button bSave;
		private AxSHDocVw.AxWebBrowser mBrowser;
		private System.Windows.Forms.Panel panelBrowser;
        private ResourceManagerSetter resourceManagerSetter1;
		/// <summary>
		/// Set in mBrowser_NavigateComplete2 and null until then; ShowResults and bSave_Click both
		/// read it.
		/// </summary>
		private IHTMLDocument2 mHTMLDoc;
		/// <summary>
		/// Raised each time a browser navigation completes, after mHTMLDoc has been refreshed; the
		/// sender is this control and the event args are null.
		/// </summary>
		public event EventHandler BrowserReadyEvent;

		public ParameterComparerControl (DTMPO po) : base (po)
		{
            Load += ParameterComparerControl_Load;
            // InitializeComponent must run before BrowserSetup, because it creates panelBrowser,
            // into which the browser is added.
            InitializeComponent();
            BrowserSetup();
		}

		private void BrowserSetup()
		{ 
			mBrowser = new AxWebBrowser();
			mBrowser.NavigateComplete2 += mBrowser_NavigateComplete2;

			SuspendLayout();

            mBrowser.Dock = DockStyle.Fill;
			mBrowser.BringToFront();

			panelBrowser.Controls.Add(mBrowser);

			ResumeLayout();
		}

		public void ShowResults(string result)
		{
			// Writes the markup into the document loaded from about:blank. BrowserReadyEvent must
			// have fired first so that mHTMLDoc is set.
			mHTMLDoc.write(result);
		}

		public void DisableCloseButton()
		{
			this.bClose.Visible = false;
		}

		public void DisableSaveButton()
		{
			this.bSave.Visible = false;
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}


		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ParameterComparerControl));
			this.panel_Buttons = new System.Windows.Forms.Panel();
			this.bSave = new System.Windows.Forms.Button();
			this.bPrint = new System.Windows.Forms.Button();
			this.bClose = new System.Windows.Forms.Button();
			this.panelBrowser = new System.Windows.Forms.Panel();
			this.resourceManagerSetter1 = new Ixmetia.Common.Localization.ResourceManagerSetter();
			resources = new Ixmetia.Common.Localization.LocalizationManagerResourceManager(Localization, typeof(ParameterComparerControl));
			this.panel_Buttons.SuspendLayout();
			this.SuspendLayout();
			// 
			// resourceManagerSetter1
			// 
			this.resourceManagerSetter1.LocalizationManager = "Localization";
			// 
			// panel_Buttons
			// 
			resources.ApplyResources(this.panel_Buttons, "panel_Buttons");
			this.panel_Buttons.Controls.Add(this.bSave);
			this.panel_Buttons.Controls.Add(this.bPrint);
			this.panel_Buttons.Controls.Add(this.bClose);
			this.panel_Buttons.Name = "panel_Buttons";
			// 
			// bSave
			// 
			resources.ApplyResources(this.bSave, "bSave");
			this.bSave.Name = "bSave";
			this.bSave.Click += new System.EventHandler(this.bSave_Click);
			// 
			// bPrint
			// 
			resources.ApplyResources(this.bPrint, "bPrint");
			this.bPrint.Name = "bPrint";
			this.bPrint.Click += new System.EventHandler(this.bPrint_Click);
			// 
			// bClose
			// 
			resources.ApplyResources(this.bClose, "bClose");
			this.bClose.Name = "bClose";
			this.bClose.Click += new System.EventHandler(this.bClose_Click);
			// 
			// panelBrowser
			// 
			resources.ApplyResources(this.panelBrowser, "panelBrowser");
			this.panelBrowser.Name = "panelBrowser";
			// 
			// ParameterComparerControl
			// 
			this.Controls.Add(this.panelBrowser);
			this.Controls.Add(this.panel_Buttons);
			this.Name = "ParameterComparerControl";
			resources.ApplyResources(this, "$this");
			this.panel_Buttons.ResumeLayout(false);
			this.panel_Buttons.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		private void mBrowser_NavigateComplete2(object sender, DWebBrowserEvents2_NavigateComplete2Event e)
		{
			object document = mBrowser.Document;  
			mHTMLDoc = (IHTMLDocument2)document;

			if( BrowserReadyEvent != null )
			{
				BrowserReadyEvent(this, null);
			}
		}

		private void ParameterComparerControl_Load(object sender, EventArgs e)
		{
			object Empty = System.Reflection.Missing.Value;
			object url = "about:blank";
			// Missing.Value leaves the optional flags, target frame, post data and headers at
			// their defaults; completing this navigation is what starts the ready sequence.
			this.mBrowser.Navigate2( ref url, ref Empty, ref Empty, ref Empty, ref Empty );
		}

		private void bClose_Click(object sender, System.EventArgs e)
		{
			this.mPO.CloseRequest();
		}
		private void bPrint_Click(object sender, System.EventArgs e)
		{
			try
			{
				// Uses the browser's default print behaviour; any failure is reported through the
				// kernel's error handler instead of propagating.
				mBrowser.ExecWB(OLECMDID.OLECMDID_PRINT, OLECMDEXECOPT.OLECMDEXECOPT_DODEFAULT);
			}
			catch(Exception ex)
			{
				mBO.Kernel.OnError("Unknown error while printing. For details see log file.", ex);
			}
		}
		private void bSave_Click(object sender, System.EventArgs e)
		{
			try
			{
				// Only the inner HTML of the body is saved, so the document head is not written. A
				// file in use produces a localized warning, and any other exception produces a
				// localized error with the exception message.
				Ixmetia.Common.Controls.SaveFileDialog.SaveFileDialog.Save(
					new SaveDialogInfo()
                    {
                        Filter = "HTML (*.html)|*.html ", DefaultExtension = ".html", DefaultFileName = "Printparameter1"
                    },
                    mHTMLDoc.body.innerHTML);
			}
			catch (FileInUseException)
			{
				mPO.DTM.Kernel.OnQuanevelWarningDialog(Localization.GetResString(Config.DefaultResource + "MSG_TEXT_FILE_IN_USE"),
					Localization.GetResString(Config.DefaultResource + "MSG_TITLE_WARNING"));
			}
			catch(Exception ex)
			{
				mPO.DTM.Kernel.OnError(Localization.GetResString(Config.DefaultResource +
                    "ERR_TEXT_SAVE_PRINT_VIEW_PARAMETER") + " Exception: " + ex.Message);
			}
		}
		#region Local Parameter Event Handler

		/// <summary>
		/// Left empty, so device state changes do not affect this view.
		/// </summary>
		protected override void DTMStateChangedEventhandler(DTMState newState)
		{
		}
		#endregion
	}
}
