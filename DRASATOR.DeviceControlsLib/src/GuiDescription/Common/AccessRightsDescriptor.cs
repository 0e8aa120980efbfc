/*
 * Serializable data contract carrying one access level, an AccessRights value, in the empty XML
 * namespace.
 */
using Ixmetia.IDTMKitRemote;
using System.Runtime.Serialization;

namespace DRASATOR.DeviceControlsLib.GuiDescription.Common
{
    [DataContract(Namespace = "")]
    public class AccessRightsDescriptor
    {
        [DataMember]
        public AccessRights AccessLevel
        {
            get;
            set;
        }
    }
}
