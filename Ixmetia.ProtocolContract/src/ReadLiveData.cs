/*
 * Command whose reply carries live integer readings: a pump frequency, a setpoint and pulse counts
 * for three channels numbered 0 to 2.
 */
using System;

using System.Runtime.Serialization;

namespace Ixmetia.ProtocolContract
{
    [Serializable]
    [DataContract]
    public class ReadLiveData : Command
    {
        [DataMember]
        public int FrequencyPump;
        [DataMember]
        public int Setpoint;
        [DataMember]
        public int WsdChannel0Pulses;
        [DataMember]
        public int WsdChannel1Pulses;
        [DataMember]
        public int WsdChannel2Pulses;
    }
}
