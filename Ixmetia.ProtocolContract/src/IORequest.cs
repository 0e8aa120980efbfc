using System;
using System.Runtime.Serialization;

namespace Ixmetia.ProtocolContract
{
    /// <summary>
    /// enumeration defining, if a command is sent to or from a device
    /// </summary>
    [Serializable]
    [DataContract]
    public enum IORequest
    {
        /// <summary>
        /// FromDevice is 0 and therefore the default direction.
        /// </summary>
        [EnumMember]
        FromDevice,
        [EnumMember]
        ToDevice,
        /// <summary>For commands that go to no specific device (HighLevelCommandFactory).</summary>
        [EnumMember]
        Undefined
    }
}
