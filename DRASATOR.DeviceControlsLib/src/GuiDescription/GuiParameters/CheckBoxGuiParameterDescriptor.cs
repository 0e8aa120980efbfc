/*
 * Describes a check-box parameter whose selected value is its boolean as text, "True" or "False",
 * so Check("True") matches but Check("true") does not.
 */
using System.Runtime.Serialization;

namespace DRASATOR.DeviceControlsLib.GuiDescription.GuiParameters
{
    [DataContract(Namespace = "")]
    [ControlType(FullQualifiedName = "DRASATOR.DeviceControlsLib.Dtm3Gui.SettingsControl.GuiParameterCheckBox, DRASATOR.DeviceControlsLib")]
    public class CheckBoxGuiParameterDescriptor : GuiParameterDescriptor
    {
        [DataMember]
        public bool Value { get; set; }
        public override string CurrentSelectedValue
        {
            get { return Value.ToString(); }
        }
    }
}
