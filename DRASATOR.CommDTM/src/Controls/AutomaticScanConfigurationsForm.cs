/*
 * Lets the user edit the automatic-scan settings held in the static AutomaticScanConfigurations
 * and write them back to the registry. On Load the stored settings are reread and copied into the
 * controls. Each edit handler changes a control and sets mDoSave. The two add buttons open
 * AddCOMPortForm modally, passing the current unsaved default port and port list. OK copies the
 * control values into the configuration, then deletes the COM ports key and saves, while Cancel
 * only closes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Ixmetia.Common.Localization;
using Label = System.Windows.Forms.Label;

namespace DRASATOR.CommDTM.Controls
{
    public class AutomaticScanConfigurationsForm : Form
    {
        /// <summary>
        /// Read only by the OK handler to decide whether anything is written; every edit handler
        /// sets it to true and no shown code sets it back to false.
        /// </summary>
        private bool mDoSave;
        /// <summary>
        /// Kept for the whole lifetime of the form because the add-port dialogs built later also
        /// need it, both for their titles and as their own localization source.
        /// </summary>
        private ILocalizationManager mLocalization;

        /// <summary>
        /// mLocalization is set before InitializeComponent because the designer code builds its
        /// resource manager from it.
        /// </summary>
        public AutomaticScanConfigurationsForm(Icon manufacturerIcon, ILocalizationManager localization)
        {
            mLocalization = localization;

            InitializeComponent();

            // The title is looked up by the resource prefix from AutomaticScanConfigurations plus
            // a fixed key, so it follows the active localization rather than the designer
            // resources.
            Text = localization.GetResString(AutomaticScanConfigurations.DefaultResources + "DIALOG_TITLE_AUTOMATIC_SCAN_CONFIGURATIONS");

            // The add-port handlers read this Icon property, so the same icon appears on the
            // nested dialogs.
            Icon = manufacturerIcon;

            // Handlers are attached before Load runs UpdateControls. Setting a checkbox to true
            // there raises CheckedChanged, which sets mDoSave.
            mDoScanAfterQuanevelStartCheckBox.CheckedChanged += DoScanAfterQuanevelStartCheckBoxCheckedChangedEventHandler;
            mStopAutomaticScanAfterFirstDetectedDeviceCheckBox.CheckedChanged += StopAutomaticScanAfterFirstDetectedDeviceCheckBoxCheckedChangedEventHandler;
            mAddDefaultCOMPortButton.Click += AddDefaultCOMPortButtonClickEventHandler;
            mDefinedCOMPortsListBox.SelectedIndexChanged += DefinedComPortsListBoxSelectedIndexChangedEventHandler;
            mAutoDetectComPortsCheckBox.CheckedChanged += AutoDetectComPortsCheckedChangedChangedHandler;
            mAddCOMPortButton.Click += AddCOMPortButtonClickEventHandler;
            mDeleteCOMPortButton.Click += DeleteCOMPortButtonClickEventHandler;
            mCancelButton.Click += CancelButtonClickEventHandler;
            mOKButton.Click += OKButtonClickEventHandler;
        }

        /// <summary>
        /// Reads only the static configuration, so it shows stored values only if
        /// LoadSettingsFromRegistry ran first, as the Load handler ensures.
        /// </summary>
        private void UpdateControls()
        {
            mDoScanAfterQuanevelStartCheckBox.Checked = AutomaticScanConfigurations.DoAutomaticScanAfterQuanevelStart;
            mStopAutomaticScanAfterFirstDetectedDeviceCheckBox.Checked = AutomaticScanConfigurations.StopAutomaticScanAfterFirstDetectedDevice;
            mAutoDetectComPortsCheckBox.Checked = AutomaticScanConfigurations.AutoDetectCOMPort;
            // This matches AutoDetectComPortsCheckedChangedChangedHandler: manual port definition
            // is disabled while auto-detect is on.
            mDefineCOMPortsGroupBox.Enabled = !AutomaticScanConfigurations.AutoDetectCOMPort;
            // The text box is read-only, so this value changes afterwards only through the
            // add-default-port dialog.
            mDefaultCOMPortTextBox.Text = AutomaticScanConfigurations.DefaultCOMPort;

            // Items are appended without clearing. This is called only from Load, so the list
            // starts empty.
            foreach (var comPort in AutomaticScanConfigurations.COMPorts)
            {
                // Only the values are listed and the keys are dropped;
                // StoreAllValuesInConfigurations rebuilds the keys from list order when saving.
                mDefinedCOMPortsListBox.Items.Add(comPort.Value);
            }
        }

        /// <summary>
        /// Only values that differ from the configuration are written, except AutoDetectCOMPort,
        /// which is always assigned.
        /// </summary>
        private void StoreAllValuesInConfigurations()
        {
            // Each scalar setting is compared before assignment, so an unchanged value is left as
            // it is in the configuration.
            if (mDoScanAfterQuanevelStartCheckBox.Checked != AutomaticScanConfigurations.DoAutomaticScanAfterQuanevelStart)
            {
                AutomaticScanConfigurations.DoAutomaticScanAfterQuanevelStart = mDoScanAfterQuanevelStartCheckBox.Checked;
            }

            if (mStopAutomaticScanAfterFirstDetectedDeviceCheckBox.Checked != AutomaticScanConfigurations.StopAutomaticScanAfterFirstDetectedDevice)
            {
                AutomaticScanConfigurations.StopAutomaticScanAfterFirstDetectedDevice = mStopAutomaticScanAfterFirstDetectedDeviceCheckBox.Checked;
            }

            if (mDefaultCOMPortTextBox.Text != AutomaticScanConfigurations.DefaultCOMPort)
            {
                AutomaticScanConfigurations.DefaultCOMPort = mDefaultCOMPortTextBox.Text;
            }

            AutomaticScanConfigurations.AutoDetectCOMPort = mAutoDetectComPortsCheckBox.Checked;

            // SequenceEqual is order-sensitive, so the same ports in a different order count as a
            // change.
            if (!mDefinedCOMPortsListBox.Items.Cast<string>().SequenceEqual(AutomaticScanConfigurations.COMPorts.Values))
            {
                // Clearing first lets the loop below rebuild every entry from the list, which also
                // removes ports that were deleted in the dialog.
                AutomaticScanConfigurations.COMPorts.Clear();

                foreach (var comPort in mDefinedCOMPortsListBox.Items)
                {
                    // Count grows with each Add after Clear, so keys are numbered without gaps.
                    // For example, three ports become COMPort1, COMPort2 and COMPort3.
                    AutomaticScanConfigurations.COMPorts.Add("COMPort" + (AutomaticScanConfigurations.COMPorts.Count + 1), comPort.ToString());
                }
            }
        }

        /// <summary>
        /// Settings are reloaded from the registry on every Load, so the dialog shows stored
        /// values.
        /// </summary>
        private void AutomaticScanConfigurationsFormLoadEventHandler(object sender, EventArgs e)
        {
            AutomaticScanConfigurations.LoadSettingsFromRegistry();

            // Runs after the registry reload so the controls match the stored state rather than
            // any earlier edits held in the static configuration.
            UpdateControls();
        }

        private void DoScanAfterQuanevelStartCheckBoxCheckedChangedEventHandler(object sender, EventArgs e)
        {
            mDoSave = true;
        }

        private void StopAutomaticScanAfterFirstDetectedDeviceCheckBoxCheckedChangedEventHandler(object sender, EventArgs e)
        {
            mDoSave = true;
        }

        /// <summary>
        /// SelectedIndex is -1 when the list has no selection, for example after the selected item
        /// is deleted.
        /// </summary>
        private void DefinedComPortsListBoxSelectedIndexChangedEventHandler(object sender, EventArgs e)
        {
            // Delete is enabled only while an item is selected.
            mDeleteCOMPortButton.Enabled = !(mDefinedCOMPortsListBox.SelectedIndex == -1);
        }

        private void AddDefaultCOMPortButtonClickEventHandler(object sender, EventArgs e)
        {
            // The unsaved text box and list contents are passed in, so duplicates are checked
            // against the current edits rather than the stored configuration.
            using (var addCOMPortForm = new AddCOMPortForm(mLocalization.GetResString(AutomaticScanConfigurations.DefaultResources + "DIALOG_TITLE_ADD_DEFAULT_COM_PORT"), Icon, mDefaultCOMPortTextBox.Text, mDefinedCOMPortsListBox.Items.Cast<string>().ToList(), mLocalization))
            {
                // Only an OK result is applied, and a Cancel result leaves the default port and
                // mDoSave untouched.
                if (addCOMPortForm.ShowDialog(this) == DialogResult.OK)
                {
                    // The chosen port replaces the default port and is not added to the defined
                    // list.
                    mDefaultCOMPortTextBox.Text = addCOMPortForm.SelectedCOMPort;
                    mDoSave = true;
                }
            }
        }

        private void AddCOMPortButtonClickEventHandler(object sender, EventArgs e)
        {
            using (var addCOMPortForm = new AddCOMPortForm(mLocalization.GetResString(AutomaticScanConfigurations.DefaultResources + "DIALOG_TITLE_ADD_COM_PORT"), Icon, mDefaultCOMPortTextBox.Text, mDefinedCOMPortsListBox.Items.Cast<string>().ToList(), mLocalization))
            {
                if (addCOMPortForm.ShowDialog(this) == DialogResult.OK)
                {
                    // New ports are appended at the end, so adding one always changes the sequence
                    // that StoreAllValuesInConfigurations compares.
                    mDefinedCOMPortsListBox.Items.Add(addCOMPortForm.SelectedCOMPort);
                    mDoSave = true;
                }
            }
        }

        private void DeleteCOMPortButtonClickEventHandler(object sender, EventArgs e)
        {
            // Guards the case where Delete is clicked with no selection, so mDoSave is not set
            // when nothing was removed.
            if (mDefinedCOMPortsListBox.SelectedItem != null)
            {
                mDefinedCOMPortsListBox.Items.Remove(mDefinedCOMPortsListBox.SelectedItem);
                mDoSave = true;
            }
        }

        /// <summary>
        /// Nothing is written unless a handler set mDoSave. The values are copied into
        /// AutomaticScanConfigurations first, then DeleteCOMPortsRegistryKey runs, and only then
        /// SaveSettingsToRegistry writes the renumbered entries.
        /// </summary>
        private void OKButtonClickEventHandler(object sender, EventArgs e)
        {
            if (mDoSave)
            {
                // StoreAllValuesInConfigurations must come first, because the two registry calls
                // work from the static configuration rather than from the controls.
                StoreAllValuesInConfigurations();
                AutomaticScanConfigurations.DeleteCOMPortsRegistryKey();
                AutomaticScanConfigurations.SaveSettingsToRegistry();
            }

            // The form closes whether or not anything was saved, so pressing OK after no edits
            // leaves the registry unchanged.
            Close();
        }

        /// <summary>
        /// Closing without storing leaves the registry unchanged, and the next Load rereads it.
        /// </summary>
        private void CancelButtonClickEventHandler(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Handles both directions, so switching auto-detect on and then off again still leaves
        /// mDoSave set even though the value is back where it started.
        /// </summary>
        private void AutoDetectComPortsCheckedChangedChangedHandler(object sender, EventArgs e)
        {
            // Disabling the group box also disables every control inside it.
            mDefineCOMPortsGroupBox.Enabled = !mAutoDetectComPortsCheckBox.Checked;
            mDoSave = true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the control tree with two nested group boxes inside the form. Layout is suspended
        /// on both group boxes and on the form while the controls are added and resources applied,
        /// then resumed. Every resource is applied through resourceManager1, which is built from
        /// mLocalization. The Load handler is attached here, whereas the other handlers are
        /// attached in the constructor.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(AutomaticScanConfigurationsForm));
            mSettingsGroupBox = new System.Windows.Forms.GroupBox();
            mDefineCOMPortsGroupBox = new System.Windows.Forms.GroupBox();
            label2 = new System.Windows.Forms.Label();
            mDefaultCOMPortTextBox = new System.Windows.Forms.TextBox();
            mAddDefaultCOMPortButton = new System.Windows.Forms.Button();
            label1 = new System.Windows.Forms.Label();
            mDefinedCOMPortsListBox = new System.Windows.Forms.ListBox();
            mDeleteCOMPortButton = new System.Windows.Forms.Button();
            mAddCOMPortButton = new System.Windows.Forms.Button();
            mStopAutomaticScanAfterFirstDetectedDeviceCheckBox = new System.Windows.Forms.CheckBox();
            mDoScanAfterQuanevelStartCheckBox = new System.Windows.Forms.CheckBox();
            mOKButton = new System.Windows.Forms.Button();
            mCancelButton = new System.Windows.Forms.Button();
            resourceManagerSetter1 = new ResourceManagerSetter();
            mAutoDetectComPortsCheckBox = new System.Windows.Forms.CheckBox();
            var resourceManager1 = new LocalizationManagerResourceManager(mLocalization, typeof(AutomaticScanConfigurationsForm));
            mSettingsGroupBox.SuspendLayout();
            mDefineCOMPortsGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // mSettingsGroupBox
            // 
            mSettingsGroupBox.Controls.Add(mDefineCOMPortsGroupBox);
            mSettingsGroupBox.Controls.Add(mStopAutomaticScanAfterFirstDetectedDeviceCheckBox);
            mSettingsGroupBox.Controls.Add(mDoScanAfterQuanevelStartCheckBox);
            mSettingsGroupBox.Controls.Add(mAutoDetectComPortsCheckBox);
            resourceManager1.ApplyResources(mSettingsGroupBox, "mSettingsGroupBox");
            mSettingsGroupBox.Name = "mSettingsGroupBox";
            mSettingsGroupBox.TabStop = false;
            // 
            // mDefineCOMPortsGroupBox
            // 
            resourceManager1.ApplyResources(mDefineCOMPortsGroupBox, "mDefineCOMPortsGroupBox");
            mDefineCOMPortsGroupBox.Controls.Add(label2);
            mDefineCOMPortsGroupBox.Controls.Add(mDefaultCOMPortTextBox);
            mDefineCOMPortsGroupBox.Controls.Add(mAddDefaultCOMPortButton);
            mDefineCOMPortsGroupBox.Controls.Add(label1);
            mDefineCOMPortsGroupBox.Controls.Add(mDefinedCOMPortsListBox);
            mDefineCOMPortsGroupBox.Controls.Add(mDeleteCOMPortButton);
            mDefineCOMPortsGroupBox.Controls.Add(mAddCOMPortButton);
            mDefineCOMPortsGroupBox.Name = "mDefineCOMPortsGroupBox";
            mDefineCOMPortsGroupBox.TabStop = false;
            // 
            // label2
            // 
            resourceManager1.ApplyResources(label2, "label2");
            label2.Name = "label2";
            // 
            // mDefaultCOMPortTextBox
            // 
            resourceManager1.ApplyResources(mDefaultCOMPortTextBox, "mDefaultCOMPortTextBox");
            mDefaultCOMPortTextBox.Name = "mDefaultCOMPortTextBox";
            mDefaultCOMPortTextBox.ReadOnly = true;
            // 
            // mAddDefaultCOMPortButton
            // 
            resourceManager1.ApplyResources(mAddDefaultCOMPortButton, "mAddDefaultCOMPortButton");
            mAddDefaultCOMPortButton.Name = "mAddDefaultCOMPortButton";
            mAddDefaultCOMPortButton.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            resourceManager1.ApplyResources(label1, "label1");
            label1.Name = "label1";
            // 
            // mDefinedCOMPortsListBox
            // 
            resourceManager1.ApplyResources(mDefinedCOMPortsListBox, "mDefinedCOMPortsListBox");
            mDefinedCOMPortsListBox.FormattingEnabled = true;
            mDefinedCOMPortsListBox.Name = "mDefinedCOMPortsListBox";
            // 
            // mDeleteCOMPortButton
            // 
            resourceManager1.ApplyResources(mDeleteCOMPortButton, "mDeleteCOMPortButton");
            mDeleteCOMPortButton.Name = "mDeleteCOMPortButton";
            mDeleteCOMPortButton.UseVisualStyleBackColor = true;
            // 
            // mAddCOMPortButton
            // 
            resourceManager1.ApplyResources(mAddCOMPortButton, "mAddCOMPortButton");
            mAddCOMPortButton.Name = "mAddCOMPortButton";
            mAddCOMPortButton.UseVisualStyleBackColor = true;
            // 
            // mStopAutomaticScanAfterFirstDetectedDeviceCheckBox
            // 
            resourceManager1.ApplyResources(mStopAutomaticScanAfterFirstDetectedDeviceCheckBox, "mStopAutomaticScanAfterFirstDetectedDeviceCheckBox");
            mStopAutomaticScanAfterFirstDetectedDeviceCheckBox.Name = "mStopAutomaticScanAfterFirstDetectedDeviceCheckBox";
            mStopAutomaticScanAfterFirstDetectedDeviceCheckBox.UseVisualStyleBackColor = true;
            // 
            // mDoScanAfterQuanevelStartCheckBox
            // 
            resourceManager1.ApplyResources(mDoScanAfterQuanevelStartCheckBox, "mDoScanAfterQuanevelStartCheckBox");
            mDoScanAfterQuanevelStartCheckBox.Name = "mDoScanAfterQuanevelStartCheckBox";
            // 
            // mOKButton
            // 
            resourceManager1.ApplyResources(mOKButton, "mOKButton");
            mOKButton.Name = "mOKButton";
            // 
            // mCancelButton
            // 
            resourceManager1.ApplyResources(mCancelButton, "mCancelButton");
            mCancelButton.Name = "mCancelButton";
            mCancelButton.UseVisualStyleBackColor = true;
            // 
            // mAutoDetectComPortsCheckBox
            // 
            resourceManager1.ApplyResources(mAutoDetectComPortsCheckBox, "mAutoDetectComPortsCheckBox");
            mAutoDetectComPortsCheckBox.Name = "mAutoDetectComPortsCheckBox";
            mAutoDetectComPortsCheckBox.UseVisualStyleBackColor = true;
            // 
            // AutomaticScanConfigurationsForm
            // 
            resourceManager1.ApplyResources(this, "$this");
            this.Controls.Add(this.mCancelButton);
            this.Controls.Add(this.mOKButton);
            this.Controls.Add(this.mSettingsGroupBox);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AutomaticScanConfigurationsForm";
            this.Load += AutomaticScanConfigurationsFormLoadEventHandler;
            mSettingsGroupBox.ResumeLayout(false);
            mSettingsGroupBox.PerformLayout();
            mDefineCOMPortsGroupBox.ResumeLayout(false);
            mDefineCOMPortsGroupBox.PerformLayout();
            this.ResumeLayout(false);

        }

        private GroupBox mSettingsGroupBox;
        private CheckBox mDoScanAfterQuanevelStartCheckBox;
        private Button mOKButton;
        private readonly IContainer components;
        private CheckBox mStopAutomaticScanAfterFirstDetectedDeviceCheckBox;
        /// <summary>
        /// Holds the default-port and defined-port controls, so enabling or disabling this box
        /// switches all manual port editing at once.
        /// </summary>
        private GroupBox mDefineCOMPortsGroupBox;
        private ListBox mDefinedCOMPortsListBox;
        private Button mDeleteCOMPortButton;
        private Button mAddCOMPortButton;
        private Label label1;
        private Button mAddDefaultCOMPortButton;
        private Button mCancelButton;
        private TextBox mDefaultCOMPortTextBox;
        private Label label2;
        private ResourceManagerSetter resourceManagerSetter1;
        private CheckBox mAutoDetectComPortsCheckBox;
    }
}
