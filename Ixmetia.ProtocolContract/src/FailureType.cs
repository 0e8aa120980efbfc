using System;
using System.Runtime.Serialization;

namespace Ixmetia.ProtocolContract
{
    /// <summary>
    /// Type of failure: only a warning or threatening error
    /// </summary>
    [DataContract()]
    [Serializable]
    public enum FailureType
    {
        /// <summary>
        /// Members have no explicit values, so their order sets the numbers.
        /// </summary>
        [EnumMember()]
        Error,
        [EnumMember()]
        Warning,
        [EnumMember()]
        Info
    }
}
