/*
 * Data-contract enum of the serializable wizard page kinds: a flash control or a trend control.
 */
using System.Runtime.Serialization;

namespace DRASATOR.DeviceControlsLib.GuiDescription.AppView.Applet
{
    /// <summary>
    /// The WizardPage type
    /// </summary>
    [DataContract]
    public enum WizardPageType
    {
        [EnumMember]
        FlashControl,
        [EnumMember]
        TrendControl
    };
}
