/*
 * One pump's row in PumpStatus2.PumpEntries; State is a plain int, and PumpStatus2.PumpState names
 * values from 1, so 0 is unnamed.
 */
using System;

using System.Runtime.Serialization;

namespace Ixmetia.ProtocolContract
{
    [Serializable]
    [DataContract]
    public class PumpStateEntry
    {
        [DataMember]
        public int Load;
        [DataMember]
        public int OperationSeconds;
        [DataMember]
        public int Failures;
        [DataMember]
        public int Starts;
        [DataMember]
        public int State;
    }
}
