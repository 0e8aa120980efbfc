/*
 * Modal form that collects a project name, pump name, customer name and phone, a language, a
 * min/max check state and a device container, and exposes them through read-only properties. The
 * constructor builds the designer layout with resources from the localization manager. It then
 * fills the language list and preselects the current culture. Last it fills the device-container
 * list, whose first entry is a localized "all" text. When at most one container is passed, the
 * container panel is removed and the lower controls shift. OK sets DialogResult.OK and closes the
 * form.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Ixmetia.Common.Localization;
using Ixmetia.DTMKit.DeviceDescription;
using Label = System.Windows.Forms.Label;
using String = System.String;

namespace DRASATOR.DTMLib.Parameter
{
	/// <summary>
	/// TextBoxDialog returns the projectname which was entered by the user.
	/// </summary>
	public class TextBoxDialog : Form
	{
		#region Member Variables

		private TextBox mTextBoxProjectName;
		private Button button_ok;
		private Label lblProjectName;
		private Label lblLanguage;
		private ComboBox cbLanguage;
		private Label lblCustomerPhone;
		private Label lblCustomerName;
		private TextBox mTextBoxCustomerName;
		private TextBox mTextBoxCustomerPhone;
		private CheckBox checkBoxMinMaxValues;
		private Label lblPumpName;
		private TextBox mTextBoxPumpName;
		private Panel panelDeviceContainerSelection;
		private System.Windows.Forms.Label labelDeviceContainer;
		private System.Windows.Forms.ComboBox cbDeviceContainer;
		private ResourceManagerSetter resourceManagerSetter1;

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private ILocalizationManager mLocalization;

		#endregion

		#region Properties

		public string EnteredProjectName
		{
			get
			{
				return this.mTextBoxProjectName.Text;
			}
		}

		public string EnteredPumpName
		{
			get
			{
				return this.mTextBoxPumpName.Text;
			}
		}

		public string EnteredCustomerName
		{
			get
			{
				return this.mTextBoxCustomerName.Text;
			}
		}

		public string EnteredCustomerPhoneNumber
		{
			get
			{
				return this.mTextBoxCustomerPhone.Text;
			}
		}

		public string SelectedLanguage
		{
			get
			{
				// Safe to read after construction because an item is always selected. The list is
				// DropDownList, so the user can only switch items.
				return this.cbLanguage.SelectedItem.ToString();
			}
		}

		public CheckState MinMaxCheckBoxState
		{
			get
			{
				return this.checkBoxMinMaxValues.CheckState;
			}
		}
		public string SelectedDeviceContainer
		{
			get
			{
				return this.cbDeviceContainer.SelectedItem.ToString();
			}
		}

		#endregion

		public TextBoxDialog(Ixmetia.Common.Localization.ILocalizationManager localization, string[] deviceContainers)
		{
            // Must be set before InitializeComponent, because resources2 there wraps
            // mLocalization, and the configure methods read it too.
            mLocalization = localization ?? throw new ArgumentNullException(nameof(localization));
            InitializeComponent();
            ConfigureTextBox();
            ConfigureDeviceContainerComboBox(deviceContainers);
            this.DialogResult = DialogResult.Cancel;
		}

		private void ConfigureTextBox()
		{
			// Add all available languages.
			if (mLocalization.AvailableLanguages.Count == 0)
			{
				cbLanguage.Items.Add("<No language available>");
			}
			else
			{
				foreach (string key in mLocalization.AvailableLanguages.Keys)
				{
					cbLanguage.Items.Add(mLocalization.AvailableLanguages[key]);
				}
			}

			// Items[0] always exists because of the placeholder added for the no-language case. It
			// stays selected when SetDefaultItem finds no match.
			cbLanguage.SelectedItem = cbLanguage.Items[0];

			SetDefaultItem(mLocalization.CurrentCulture.Name);
		}

		/// <summary>
		/// Compares languageKey with each key by exact, case-sensitive string equality and selects
		/// the value stored under the first match. For example, a culture named "en-US" selects the
		/// entry stored under key "en-US". It does nothing when no key matches or the value is
		/// null.
		/// </summary>
		private void SetDefaultItem(string languageKey)
		{
			if (mLocalization.AvailableLanguages.Count > 0)
			{
				foreach (string key in mLocalization.AvailableLanguages.Keys)
				{
					if (key == languageKey)
					{
						object item = mLocalization.AvailableLanguages[key];
						if (item != null)
						{
							cbLanguage.SelectedItem = item;
							return;
						}
					}
				}
			}
		}

		private void ConfigureDeviceContainerComboBox(string[] enableContainers)
		{
			String allDeviceContainerString = mLocalization.GetResString(Config.DefaultResource + "LBL_PRINT_OPTION_ALL_DEVICE_CONTAINER");
			cbDeviceContainer.Items.Add(allDeviceContainerString);

			// A null array or exactly one container hides the choice. An empty array goes to the
			// else branch and keeps the panel with only the "all" entry.
			if(enableContainers == null || enableContainers.Length == 1)
			{
				this.Controls.Remove(panelDeviceContainerSelection);

				// Adjust of Y-Property from all controls in lower part of Dialog
				{
					// The shift is the vertical distance between the two labels, as set by the
					// resources. For example, tops of 40 and 70 give -30, which moves the checkbox
					// and OK button up 30 pixels and makes the form 30 pixels shorter.
					int yOffset = lblProjectName.Top - lblPumpName.Top;
					checkBoxMinMaxValues.Top += yOffset;
					button_ok.Top += yOffset;
					this.Height += yOffset;
				}
			}
			else
			{
				foreach (string containerName in enableContainers)
				{
					cbDeviceContainer.Items.Add(containerName);
				}
			}
			// Preselects the "all" entry, so SelectedDeviceContainer returns that localized text
			// unless the user picks a container.
			cbDeviceContainer.SelectedItem = cbDeviceContainer.Items[0];
		}


		protected override void Dispose(bool disposing)
		{
			if (disposing) 
			{
				if(components != null) 
				{
					components.Dispose();
				}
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TextBoxDialog));
            this.mTextBoxProjectName = new System.Windows.Forms.TextBox();
            this.button_ok = new System.Windows.Forms.Button();
            this.lblProjectName = new System.Windows.Forms.Label();
            this.lblLanguage = new System.Windows.Forms.Label();
            this.cbLanguage = new System.Windows.Forms.ComboBox();
            this.lblCustomerPhone = new System.Windows.Forms.Label();
            this.lblCustomerName = new System.Windows.Forms.Label();
            this.mTextBoxCustomerName = new System.Windows.Forms.TextBox();
            this.mTextBoxCustomerPhone = new System.Windows.Forms.TextBox();
            this.checkBoxMinMaxValues = new System.Windows.Forms.CheckBox();
            this.lblPumpName = new System.Windows.Forms.Label();
            this.mTextBoxPumpName = new System.Windows.Forms.TextBox();
            this.panelDeviceContainerSelection = new System.Windows.Forms.Panel();
            this.cbDeviceContainer = new System.Windows.Forms.ComboBox();
            this.labelDeviceContainer = new System.Windows.Forms.Label();
            this.resourceManagerSetter1 = new Ixmetia.Common.Localization.ResourceManagerSetter();
            System.ComponentModel.ComponentResourceManager resources2 = new Ixmetia.Common.Localization.LocalizationManagerResourceManager(mLocalization, typeof(TextBoxDialog));
            this.panelDeviceContainerSelection.SuspendLayout();
            this.SuspendLayout();
            // 
            // mTextBoxProjectName
            // 
            resources2.ApplyResources(this.mTextBoxProjectName, "mTextBoxProjectName");
            this.mTextBoxProjectName.Name = "mTextBoxProjectName";
            // 
            // button_ok
            // 
            resources2.ApplyResources(this.button_ok, "button_ok");
            this.button_ok.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.button_ok.Name = "button_ok";
            this.button_ok.Click += new System.EventHandler(this.button_ok_Click);
            // 
            // lblProjectName
            // 
            resources2.ApplyResources(this.lblProjectName, "lblProjectName");
            this.lblProjectName.Name = "lblProjectName";
            // 
            // lblLanguage
            // 
            resources2.ApplyResources(this.lblLanguage, "lblLanguage");
            this.lblLanguage.Name = "lblLanguage";
            // 
            // cbLanguage
            // 
            resources2.ApplyResources(this.cbLanguage, "cbLanguage");
            this.cbLanguage.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbLanguage.Name = "cbLanguage";
            // 
            // lblCustomerPhone
            // 
            resources2.ApplyResources(this.lblCustomerPhone, "lblCustomerPhone");
            this.lblCustomerPhone.Name = "lblCustomerPhone";
            // 
            // lblCustomerName
            // 
            resources2.ApplyResources(this.lblCustomerName, "lblCustomerName");
            this.lblCustomerName.Name = "lblCustomerName";
            // 
            // mTextBoxCustomerName
            // 
            resources2.ApplyResources(this.mTextBoxCustomerName, "mTextBoxCustomerName");
            this.mTextBoxCustomerName.Name = "mTextBoxCustomerName";
            // 
            // mTextBoxCustomerPhone
            // 
            resources2.ApplyResources(this.mTextBoxCustomerPhone, "mTextBoxCustomerPhone");
            this.mTextBoxCustomerPhone.Name = "mTextBoxCustomerPhone";
            // 
            // checkBoxMinMaxValues
            // 
            resources2.ApplyResources(this.checkBoxMinMaxValues, "checkBoxMinMaxValues");
            this.checkBoxMinMaxValues.Name = "checkBoxMinMaxValues";
            // 
            // lblPumpName
            // 
            resources2.ApplyResources(this.lblPumpName, "lblPumpName");
            this.lblPumpName.Name = "lblPumpName";
            // 
            // mTextBoxPumpName
            // 
            resources2.ApplyResources(this.mTextBoxPumpName, "mTextBoxPumpName");
            this.mTextBoxPumpName.Name = "mTextBoxPumpName";
            // 
            // panelDeviceContainerSelection
            // 
            this.panelDeviceContainerSelection.Controls.Add(this.cbDeviceContainer);
            this.panelDeviceContainerSelection.Controls.Add(this.labelDeviceContainer);
            resources2.ApplyResources(this.panelDeviceContainerSelection, "panelDeviceContainerSelection");
            this.panelDeviceContainerSelection.Name = "panelDeviceContainerSelection";
            // 
            // cbDeviceContainer
            // 
            this.cbDeviceContainer.AccessibleRole = System.Windows.Forms.AccessibleRole.None;
            resources2.ApplyResources(this.cbDeviceContainer, "cbDeviceContainer");
            this.cbDeviceContainer.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbDeviceContainer.Name = "cbDeviceContainer";
            // 
            // labelDeviceContainer
            // 
            resources2.ApplyResources(this.labelDeviceContainer, "labelDeviceContainer");
            this.labelDeviceContainer.Name = "labelDeviceContainer";
            // 
            // TextBoxDialog
            // 
            this.AcceptButton = this.button_ok;
            resources2.ApplyResources(this, "$this");
            this.Controls.Add(this.panelDeviceContainerSelection);
            this.Controls.Add(this.mTextBoxPumpName);
            this.Controls.Add(this.lblPumpName);
            this.Controls.Add(this.checkBoxMinMaxValues);
            this.Controls.Add(this.mTextBoxCustomerPhone);
            this.Controls.Add(this.lblCustomerPhone);
            this.Controls.Add(this.lblCustomerName);
            this.Controls.Add(this.mTextBoxCustomerName);
            this.Controls.Add(this.cbLanguage);
            this.Controls.Add(this.lblLanguage);
            this.Controls.Add(this.lblProjectName);
            this.Controls.Add(this.button_ok);
            this.Controls.Add(this.mTextBoxProjectName);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TextBoxDialog";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.TopMost = true;
            this.panelDeviceContainerSelection.ResumeLayout(false);
            this.panelDeviceContainerSelection.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

		private void button_ok_Click(object sender, System.EventArgs e)
		{
			// The button also carries DialogResult.OK and is the AcceptButton, so Enter ends the
			// dialog the same way.
			DialogResult = DialogResult.OK;
			Close();
		}
	}
}
