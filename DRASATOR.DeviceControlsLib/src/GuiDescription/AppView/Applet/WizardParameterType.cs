/*
 * Data-contract enum that marks a wizard parameter as either a normal parameter or an enum
 * parameter.
 */
using System.Runtime.Serialization;

namespace DRASATOR.DeviceControlsLib.GuiDescription.AppView.Applet
{
    [DataContract]
    public enum WizardParameterType
    {
        [EnumMember]
        NormalParameter,
        [EnumMember]
        EnumParameter
    };
}
