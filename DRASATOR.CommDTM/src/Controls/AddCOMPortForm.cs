/*
 * Lets the user pick one of the COM ports reported as available and hands it back through
 * SelectedCOMPort. OK accepts only a port that is neither the default port nor in the defined
 * list. For a duplicate it shows a message and keeps the dialog open; Cancel, or OK with nothing
 * selected, closes with DialogResult Cancel.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Ixmetia.Common.Localization;
using Ixmetia.DTMKit.Drivers.RS232;

namespace DRASATOR.CommDTM.Controls
{
    public partial class AddCOMPortForm : Form
    {
        private readonly string mDefaultComPort;
        private readonly List<string> mDefinedCOMPorts;
        private readonly ILocalizationManager mLocalization;

        public AddCOMPortForm(string title, Icon manufacturerIcon, string defaultCOMPort, List<string> definedCOMPorts, ILocalizationManager localization)
        {
            if(localization == null) throw new ArgumentNullException(nameof(localization));

            // Must be set before InitializeComponent, which builds the resource manager that
            // localizes the controls from mLocalization.
            mLocalization = localization;

            InitializeComponent();

            Text = title;
            Icon = manufacturerIcon;
            mDefaultComPort = defaultCOMPort;
            mDefinedCOMPorts = definedCOMPorts;

            AddCOMPorts(mSelectCOMPortComboBox);
        }

        public string SelectedCOMPort { get; private set; }

        private static void AddCOMPorts(ComboBox comboBox)
        {
            // The list holds every port reported as available, including ones already defined;
            // duplicates are rejected only when OK is clicked.
            var comports = ComPortUtils.GetAvailableComPorts().ToArray();

            comboBox.Items.AddRange(comports);
        }

        private void CancelButtonClickEventHandler(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void OKButtonClickEventHandler(object sender, EventArgs e)
        {
            if(mSelectCOMPortComboBox.SelectedItem != null)
            {
                // With default "COM1" and defined ports ["COM3"], picking COM1 or COM3 shows the
                // message, while COM4 is accepted.
                if(!mDefinedCOMPorts.Contains(mSelectCOMPortComboBox.SelectedItem.ToString()) && mDefaultComPort != mSelectCOMPortComboBox.SelectedItem.ToString())
                {
                    SelectedCOMPort = mSelectCOMPortComboBox.SelectedItem.ToString();
                    DialogResult = DialogResult.OK;

                    Close();
                }
                else
                {
                    MessageBox.Show(this, mLocalization.GetResString(AutomaticScanConfigurations.DefaultResources + "MESSAGE_TEXT_SELECTED_COM_PORT_ALREADY_DEFINED"), mLocalization.GetResString(AutomaticScanConfigurations.DefaultResources + "MESSAGE_TITLE_SELECTED_COM_PORT_ALREADY_DEFINED"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            else
            {
                // OK with no selection behaves like Cancel, so SelectedCOMPort stays null.
                DialogResult = DialogResult.Cancel;
                Close();
            }
        }
    }
}
