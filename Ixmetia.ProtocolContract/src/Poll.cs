/*
 * Command with no data of its own beyond the base Command fields.
 */
using System;
using System.Runtime.Serialization;

namespace Ixmetia.ProtocolContract
{
    [Serializable]
    [DataContract]
    public class Poll : Command
    {
        public Poll()
            : base()
        { }
    }
}
