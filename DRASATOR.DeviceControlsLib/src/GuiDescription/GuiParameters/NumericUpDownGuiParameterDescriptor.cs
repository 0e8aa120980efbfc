/*
 * Describes a numeric up-down parameter whose selected value is its decimal as text from ToString,
 * which uses the current culture, so 1.5 may read "1,5".
 */
using System.Runtime.Serialization;
namespace DRASATOR.DeviceControlsLib.GuiDescription.GuiParameters
{
    [DataContract(Namespace = "")]
    [ControlType(FullQualifiedName = "DRASATOR.DeviceControlsLib.Dtm3Gui.SettingsControl.GuiParameterNumericUpDown, DRASATOR.DeviceControlsLib")]
    public class NumericUpDownGuiParameterDescriptor : GuiParameterDescriptor
    {
        [DataMember]
        public decimal Value { get; set; }
        public override string CurrentSelectedValue
        {
            get { return Value.ToString(); }
        }

    }
}
