/*
 * Points to one device parameter by internal id, optionally restricted to a device type through a
 * DeviceTypeDescriptor.
 */
using System.Runtime.Serialization;
using DRASATOR.DeviceControlsLib.GuiDescription.Common;

namespace DRASATOR.DeviceControlsLib.GuiDescription.AppView.Applet {
    [DataContract(Namespace = "")] public class DeviceParameterDescriptor {
        [DataMember] public int InternalId { get; set; }
        [DataMember] public DeviceTypeDescriptor AssociatedToDeviceType { get; set; }
    }
}
