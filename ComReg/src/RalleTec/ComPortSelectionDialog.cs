using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;

namespace RalleTec
{
	/// <summary>
	/// Dialog to select the default COM port.
	/// </summary>
	public class ComPortSelectionDialog : System.Windows.Forms.Form
	{
		private const string DRASATOR_SECTION = "Software\\DRASATOR\\ServiceTool";
		private const string COM_PORT_DEFAULT = "ComPortDefault";

		private System.Windows.Forms.Label lComport;
        private System.Windows.Forms.ComboBox cbCOMPort;
		private System.Windows.Forms.Button bOK;
		private System.Windows.Forms.Label lWarning;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		LocalizationManager mLocalizationManager; 

		public ComPortSelectionDialog()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Fill in all texts from the actual localization text file
			mLocalizationManager =  new LocalizationManager(); 
			UpdateLocalizedTexts();
		}

		/// <summary>
		/// UpdateLocalizedTexts() - Retrieve all texts for controls on this dialog 
		///		from the lecalization text file and set them to the appropriate controls.
		/// </summary>
		private void UpdateLocalizedTexts()
		{
			this.Text = mLocalizationManager.GetLocalizedString("ComPortSelectionDialog");
			// Cycle through all the dialogs controls and set the texts for them.
			foreach( Control control in this.Controls )
			{
				// Exact type comparison, so subclasses of Label or Button and the combo box keep
				// their designer texts; each lookup key is the control's Name.
				if( control.GetType() == typeof( Label ) || 
					control.GetType() == typeof( Button ) )
				{
					control.Text = mLocalizationManager.GetLocalizedString(control.Name);
				}
			}

		}

		private void ComPortSelectionDialog_Load(object sender, System.EventArgs e)
		{
			string[] arrPorts = GetAvailableCOMPorts();

			// Index 0 always holds the localized "no selection" entry, so every fallback below
			// selects index 0 and a saved value never indexes the port list directly.
			cbCOMPort.Items.Add(mLocalizationManager.GetLocalizedString("ComPortNoSelectionText"));

			// With no free port the box is locked on the placeholder and the warning label is
			// shown, so the user can only confirm "no selection".
			if(arrPorts.Length == 0)
			{
				cbCOMPort.SelectedIndex = 0;
				cbCOMPort.Enabled = false;
				lWarning.Visible = true;
			}
			else
			{
				cbCOMPort.Items.AddRange(arrPorts);

				string defaultComPort = ReadDefaultCOMPortFromRegistry();

				if(defaultComPort.Length == 0)
				{
					cbCOMPort.SelectedIndex = 0;
					return;
				}
				else
				{
                    // The saved port is offered only if it is still free; otherwise the
                    // placeholder is selected rather than a port the user could not open.
                    if (CommBase.Instance.IsPortAvailable(defaultComPort) == CommBase.PortStatus.available)
                    {
						cbCOMPort.SelectedItem = defaultComPort;
						// SelectedItem stays null when the saved string does not exactly match a
						// listed entry, for example "COM3" without the trailing colon.
						if(cbCOMPort.SelectedItem == null)
							cbCOMPort.SelectedIndex = 0;
						return;
					}
					else
					{
						cbCOMPort.SelectedIndex = 0;
						return;
					}
				} // else
			} // else

		}
	
		/// <summary> Gets all available COM ports</summary>
		private string[] GetAvailableCOMPorts()
		{
			ArrayList ar = new ArrayList();

			// Probes COM1: to COM256: in turn and keeps only those CommBase reports as available,
			// so a port already held open by another process is left out of the list.
			for(int i = 1; i <= 256; i++)
			{
				string port = string.Format("COM{0}:", i);
                if (CommBase.Instance.IsPortAvailable(port) == CommBase.PortStatus.available)
                {
					ar.Add(port);
				}
			}
			if(ar.Count > 0)
			{
				return (string[])ar.ToArray(typeof(string));
			}
			else
			{
				return new string[0];
			}

		} // GetAvailableCOMPorts
		
		/// <summary> f¸r den zuletzt benutzten Com-Port aus der Windows-Registry lesen</summary>
		/// <returns> Name des Com-Ports</returns>
		private string ReadDefaultCOMPortFromRegistry()
		{
			// DefaultPort aus der Registry lesen
			try
			{
				RegistryKey key = Registry.CurrentUser.OpenSubKey(DRASATOR_SECTION); 
				if(key!=null)
				{
					// A missing value yields the empty string, which the caller treats as "no
					// default saved"; any exception is also mapped to the empty string.
					string comPort = key.GetValue(COM_PORT_DEFAULT,"").ToString();
					key.Close();
					return comPort;
				}
			}
			catch(Exception)
			{
			}
			return "";

		}

		/// <summary> letzt benutzten Com-Port in die Registry schreiben </summary>
		/// <param name="comPort"> Name des Ports mit : am Ende -> COM1:</param>
		private void SaveDefaultCOMPortToRegistry(string comPort)
		{
			// Opens the per-user key writable and creates it on first use; exceptions are not
			// caught here and are left to the OK handler.
			RegistryKey key = Registry.CurrentUser.OpenSubKey(DRASATOR_SECTION,true); 
			if( key == null )
			{
				key = Registry.CurrentUser.CreateSubKey(DRASATOR_SECTION);
			}
			key.SetValue(COM_PORT_DEFAULT,comPort);
			key.Close();		
		} // SaveDefaultCOMPortToRegistry

		#region Windows Form Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ComPortSelectionDialog));
			this.lComport = new System.Windows.Forms.Label();
			this.cbCOMPort = new System.Windows.Forms.ComboBox();
			this.bOK = new System.Windows.Forms.Button();
			this.lWarning = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// lComport
			// 
			resources.ApplyResources(this.lComport, "lComport");
			this.lComport.Name = "lComport";
			// 
			// cbCOMPort
			// 
			resources.ApplyResources(this.cbCOMPort, "cbCOMPort");
			this.cbCOMPort.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbCOMPort.Name = "cbCOMPort";
			// 
			// bOK
			// 
			resources.ApplyResources(this.bOK, "bOK");
			this.bOK.Name = "bOK";
			this.bOK.Click += new System.EventHandler(this.bOK_Click);
			// 
			// lWarning
			// 
			resources.ApplyResources(this.lWarning, "lWarning");
			this.lWarning.ForeColor = System.Drawing.Color.Red;
			this.lWarning.Name = "lWarning";
			// 
			// ComPortSelectionDialog
			// 
			this.AcceptButton = this.bOK;
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.lWarning);
			this.Controls.Add(this.bOK);
			this.Controls.Add(this.cbCOMPort);
			this.Controls.Add(this.lComport);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ComPortSelectionDialog";
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.Load += new System.EventHandler(this.ComPortSelectionDialog_Load);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		/// <summary> Button OK wurde gedr¸ckt</summary>
		private void bOK_Click(object sender, System.EventArgs e)
		{
			try
			{
				// The placeholder entry is a string too, so choosing it stores that localized text
				// as the default port.
				if(cbCOMPort.SelectedItem != null)
				{
					string comPort = (string)cbCOMPort.SelectedItem;
					SaveDefaultCOMPortToRegistry( comPort );
				}
			}
			catch(Exception)
			{
			}
			finally 
			{
				// The dialog closes even when saving fails, because the catch block swallows the
				// error.
				Close();
			}
		} // Button OK
	}
}
