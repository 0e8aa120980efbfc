/*
 * Edits a boolean settings parameter. The constructor shows the descriptor's name, tooltip and
 * value. A change of the check box raises ValueChangedEvent and marks the editor Modified, and
 * WriteCurrentValue copies the box back only when it is Modified.
 */
using System;
using System.Windows.Forms;
using DRASATOR.DeviceControlsLib.GuiDescription.GuiParameters;
using Ixmetia.Common.Localization;

namespace DRASATOR.DeviceControlsLib.Dtm3Gui.SettingsControl
{
    /// <summary>
    /// Settings editor named by CheckBoxGuiParameterDescriptor: a check box with the parameter's
    /// name as its text.
    /// </summary>
    public class GuiParameterCheckBox : GuiParameterBase
    {
        private readonly CheckBoxGuiParameterDescriptor mDescription;
        private readonly CheckBox checkBox1 = new CheckBox { AutoSize = true, Location = new System.Drawing.Point(3, 3) };

        public GuiParameterCheckBox(ILocalizationManager localization, GuiParameterDescriptor parameterDescriptor) : base(localization, parameterDescriptor)
        {
            Controls.Add(checkBox1);
            Size = new System.Drawing.Size(345, 25);
            // Null when the descriptor is of another type; the value is then neither read nor
            // written.
            mDescription = ParameterDescriptor as CheckBoxGuiParameterDescriptor;
            SetNameAndToolTip();
            // Read before CheckedChanged is hooked, so loading the value neither raises
            // ValueChangedEvent nor sets Modified.
            ReadCurrentValue();
            checkBox1.CheckedChanged += CheckBox_CheckedChanged;
        }

        private void CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // Raised before Modified is set, so handlers still see the earlier Modified state.
            ValueChangedEvent?.Invoke();
            Modified = true;
        }

        public override event Action ValueChangedEvent;

        protected override void SetNameAndToolTip()
        {
            checkBox1.Text = ParameterDescriptor.DisplayName;
            toolTip1.SetToolTip(checkBox1, ParameterDescriptor.TooltipText);
        }

        protected override void ReadCurrentValue()
        {
            if (mDescription != null)
            {
                checkBox1.Checked = mDescription.Value;
            }
        }

        public override void WriteCurrentValue()
        {
            // An unchanged box leaves the descriptor's value untouched.
            if (mDescription != null && Modified)
            {
                mDescription.Value = checkBox1.Checked;
            }
        }
    }
}
