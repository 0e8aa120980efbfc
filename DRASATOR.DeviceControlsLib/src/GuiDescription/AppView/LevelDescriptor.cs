/*
 * Base for level-1 and level-2 descriptors that adds an optional VisibilityDescriptor with online,
 * offline, dependency and user-rights checks.
 */
using System.Runtime.Serialization;
using DRASATOR.DeviceControlsLib.GuiDescription.Common;
using Ixmetia.GUILib.GuiDescription.Common;

namespace DRASATOR.DeviceControlsLib.GuiDescription.AppView {
    [DataContract(Namespace = "")] public class LevelDescriptor : Descriptor
    {
        [DataMember] public VisibilityDescriptor VisibilityDescription { get; set; }
	}
}
