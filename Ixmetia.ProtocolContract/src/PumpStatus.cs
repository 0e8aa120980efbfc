/*
 * Command whose pump data is held as five separate Parameter objects, rather than as per-pump
 * entries as in PumpStatus2.
 */
using System;
using System.Runtime.Serialization;

namespace Ixmetia.ProtocolContract
{
    [Serializable]
    [DataContract()]
    public class PumpStatus : Command
    {
        [DataMember]
        public Parameter NumberOfPumps;
        [DataMember]
        public Parameter Load;
        [DataMember]
        public Parameter RunningHours;
        [DataMember]
        public Parameter DigitalInputs;
        [DataMember]
        public Parameter Starts;
    }
}
