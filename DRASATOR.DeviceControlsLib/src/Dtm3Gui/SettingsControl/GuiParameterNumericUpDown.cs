/*
 * Edits a numeric settings parameter. The constructor shows the descriptor's name, tooltip and
 * value. A change of the value raises ValueChangedEvent and sets Modified, and WriteCurrentValue
 * copies the number back only when the editor is Modified.
 */
using System;
using System.Windows.Forms;
using DRASATOR.DeviceControlsLib.GuiDescription.GuiParameters;
using Ixmetia.Common.Localization;

namespace DRASATOR.DeviceControlsLib.Dtm3Gui.SettingsControl
{
    /// <summary>
    /// Settings editor named by NumericUpDownGuiParameterDescriptor: a label and a number field,
    /// laid out like GuiParameterCombiBox.
    /// </summary>
    public class GuiParameterNumericUpDown : GuiParameterBase
    {
        private readonly NumericUpDownGuiParameterDescriptor mDescription;
        private readonly System.Windows.Forms.Label lblName = new System.Windows.Forms.Label { AutoSize = true, Location = new System.Drawing.Point(3, 5) };
        /// <summary>
        /// Minimum stays at its default of 0 and the maximum is decimal.MaxValue; the box shows two
        /// decimals, so 7 appears as 7.00.
        /// </summary>
        private readonly NumericUpDown numericUpDown1 = new NumericUpDown { Location = new System.Drawing.Point(222, 2), Size = new System.Drawing.Size(120, 21), Maximum = decimal.MaxValue, DecimalPlaces = 2 };

        public GuiParameterNumericUpDown(ILocalizationManager localization, GuiParameterDescriptor parameterDescriptor) : base(localization, parameterDescriptor)
        {
            Controls.Add(numericUpDown1);
            Controls.Add(lblName);
            Size = new System.Drawing.Size(345, 25);
            // Null when the descriptor is of another type; the value is then neither read nor
            // written.
            mDescription = ParameterDescriptor as NumericUpDownGuiParameterDescriptor;
            SetNameAndToolTip();
            ReadCurrentValue();
            // Hooked after ReadCurrentValue, so loading the value does not mark the editor
            // Modified.
            numericUpDown1.ValueChanged += NumericUpDown_ValueChanged;
        }

        private void NumericUpDown_ValueChanged(object sender, EventArgs e)
        {
            ValueChangedEvent?.Invoke();
            Modified = true;
        }

        public override event Action ValueChangedEvent;

        protected override void SetNameAndToolTip()
        {
            lblName.Text = ParameterDescriptor.DisplayName;
            toolTip1.SetToolTip(lblName, ParameterDescriptor.TooltipText);
        }

        protected override void ReadCurrentValue()
        {
            if (mDescription != null)
            {
                // A negative value lies below Minimum, and NumericUpDown then throws
                // ArgumentOutOfRangeException.
                numericUpDown1.Value = mDescription.Value;
            }
        }

        public override void WriteCurrentValue()
        {
            if (mDescription != null && Modified)
            {
                mDescription.Value = numericUpDown1.Value;
            }
        }
    }
}
