/*
 * Serializable kind of a Parameter; Parameter is value 0 and so the default.
 */
using System;
using System.Runtime.Serialization;

namespace Ixmetia.ProtocolContract
{
    [Serializable]
    [DataContract]
    public enum ParameterTypeUsedInProtocol
    {
        [EnumMember]
        Parameter,
        [EnumMember]
        StringParameter,
        [EnumMember]
        Function,
    }
}
