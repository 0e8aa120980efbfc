/*
 * Command carrying a single Register parameter and nothing else beyond the base Command fields.
 */
using System;

using System.Runtime.Serialization;

namespace Ixmetia.ProtocolContract
{
    [Serializable]
    [DataContract]
    public class ClearHistory : Command
    {
        [DataMember]
        public Parameter Register;

        public ClearHistory(): base()
        { }
    }
}
