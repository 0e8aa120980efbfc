/*
 * Shows one parameter as a label and a drop-down list. The constructor fills the list with
 * localized strings for the descriptor's resource ids, selects the stored index, and only then
 * starts listening for selection changes. A user change raises ValueChangedEvent and sets
 * Modified. WriteCurrentValue copies the selected index back to the descriptor only when Modified
 * is set, so an untouched row leaves the descriptor as it was.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using DRASATOR.DeviceControlsLib.GuiDescription.GuiParameters;
using Ixmetia.Common.ExtensionMethods;
using Ixmetia.Common.Localization;

namespace DRASATOR.DeviceControlsLib.Dtm3Gui.SettingsControl
{
    public partial class GuiParameterCombiBox : GuiParameterBase
    {
        private readonly ComboBoxGuiParameterDescriptor mComboBoxDescription;

        public GuiParameterCombiBox(ILocalizationManager localization, GuiParameterDescriptor parameterDescriptor) : base(localization, parameterDescriptor)
        {
            InitializeComponent();
            // Null when the descriptor is of another kind; ReadCurrentValue and WriteCurrentValue
            // then do nothing.
            mComboBoxDescription = ParameterDescriptor as ComboBoxGuiParameterDescriptor;
            SetNameAndToolTip();
            ReadCurrentValue();

            // Subscribed after ReadCurrentValue, so the initial selection neither raises
            // ValueChangedEvent nor sets Modified.
            comboBox1.SelectedIndexChanged += ComboBox_SelectedIndexChanged;
        }

        private void ComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            ValueChangedEvent?.Invoke();
            Modified = true;
        }

        #region Overridden Methods
        public override event Action ValueChangedEvent;

        protected override void SetNameAndToolTip()
        {
            lblName.Text = ParameterDescriptor.DisplayName;
            toolTip1.SetToolTip(lblName, ParameterDescriptor.TooltipText);
        }

        protected override void ReadCurrentValue()
        {
            if (mComboBoxDescription != null)
            {
                comboBox1.SetItems(mComboBoxDescription.Values.Select(resourceId => Localization.GetResString(resourceId)));
                // Items are added in the order of Values, so the stored index picks the matching
                // localized text.
                comboBox1.SelectedIndex = mComboBoxDescription.CurrentSelectedValueIndex;
            }
        }

        public override void WriteCurrentValue()
        {
            if (mComboBoxDescription != null && Modified)
            {
                mComboBoxDescription.CurrentSelectedValueIndex = comboBox1.SelectedIndex;
            }
        }
        #endregion



        protected override void Dispose(bool disposing)
        {
            comboBox1.SelectedIndexChanged -= ComboBox_SelectedIndexChanged;
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

    }
}
