/*
 * Abstract command base that adds an IORequest Direction, saying whether data goes to or comes
 * from the device.
 */
using System;

using System.Runtime.Serialization;


namespace Ixmetia.ProtocolContract
{
    [Serializable]
    [DataContract()]
    [KnownType(typeof(IORequest))]
    public abstract class CommandDirected : Command
    {
        [DataMember()]
        public IORequest Direction;
    }
}
