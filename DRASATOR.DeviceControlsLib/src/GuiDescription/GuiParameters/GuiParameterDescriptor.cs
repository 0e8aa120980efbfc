/*
 * Abstract base for parameter descriptors: subclasses supply the selected value as text, and the
 * base reads the display name and tooltip from its language description.
 */
using Ixmetia.GUILib.GuiDescription.Common;
using System.Runtime.Serialization;

namespace DRASATOR.DeviceControlsLib.GuiDescription.GuiParameters
{
    [DataContract(Namespace = "")]
    public abstract class GuiParameterDescriptor : Descriptor
    {
        public abstract string CurrentSelectedValue
        {
            get;
        }
        public string DisplayName
        {
            get { return LanguageDescription.Text.Value; }
        }
        public string TooltipText
        {
            get { return LanguageDescription.Help.Value; }
        }

        public bool Check(string value)
        {
            // Case-sensitive, culture-aware comparison that returns true only on a match.
            return string.Compare(CurrentSelectedValue, value) == 0 ? true : false;
        }
    }
}
