/*
 * Device-type filter whose module, HMI and fieldbus module types are nullable, so each can be
 * omitted and then reads as null.
 */
using System.Runtime.Serialization;
using DRASATOR.IDTMLib;
using DRASATOR.IDTMLib.BinaryLoading;
using DRASATOR.IDTMLib.DeviceInformation;

namespace DRASATOR.DeviceControlsLib.GuiDescription.Common {
    [DataContract(Namespace = "")] public class DeviceTypeDescriptor {
        [DataMember] public ModuleType? ModuleType { get; set; }
        [DataMember] public HMIType? HmiType { get; set; }
        [DataMember] public FieldbusModuleType? FieldbusModuleType { get; set; }
    }
}
