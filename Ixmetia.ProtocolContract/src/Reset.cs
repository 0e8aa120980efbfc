/*
 * Command with no fields of its own beyond those inherited from Command.
 */
using System;

using System.Runtime.Serialization;

namespace Ixmetia.ProtocolContract
{
    [Serializable]
    [DataContract()]
    public class Reset : Command
    {
        public Reset()
            : base()
        { }
    }
}
