/*
 * Pairs a control name with its applet configuration; Level2Descriptor holds a list of these
 * entries.
 */
using System.Runtime.Serialization;

namespace DRASATOR.DeviceControlsLib.GuiDescription.AppView.Applet {
    [DataContract(Namespace = "")]
    public class AppletLevelDescriptor
    {
        [DataMember] public string ControlName { get; set; }
        [DataMember] public ConfigurationDescriptor ConfigurationDescription { get; set; }
	}
}
