/*
 * Wraps one access level in a data contract so it can be serialized.
 */
using System.Runtime.Serialization;
using Ixmetia.IDTMKitRemote;

namespace Ixmetia.GUILib.Common
{
    [DataContract(Namespace = "")]
    public class AccessRightsDescriptor
    {
        [DataMember]
        public AccessRights AccessLevel { get; set; }
    }
}
