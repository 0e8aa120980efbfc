/*
 * Holds optional read and write access requirements; VisibilityDescriptor treats a null entry as
 * no restriction.
 */
using System.Runtime.Serialization;


namespace DRASATOR.DeviceControlsLib.GuiDescription.Common {
    [DataContract(Namespace = "")] public class UserRightsDescriptor {
        [DataMember] public AccessRightsDescriptor ReadRights { get; set; }
        [DataMember] public AccessRightsDescriptor WriteRights { get; set; }
    }
}
