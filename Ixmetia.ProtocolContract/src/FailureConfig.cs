/*
 * Serializable configuration record for one failure, carried in lists by MessageSettings; it is
 * plain data with no behaviour.
 */
using System;
using System.Runtime.Serialization;

namespace Ixmetia.ProtocolContract
{
    [Serializable]
    [DataContract()]
    public class FailureConfig
    {
        [DataMember()]
        public long Id;

        [DataMember()]
        public int Priority;

        [DataMember()]
        public bool Modified;

        /// <summary>
        /// Light defaults to None, the enum's first value, when a new instance is created.
        /// </summary>
        [DataMember()]
        public TrafficLight Light;

        [DataMember()]
        public bool FaultOnHold;

        [DataMember()]
        public ushort PumpsOn;

        [DataMember()]
        public ushort PumpsOff;

        /// <summary>
        /// Traffic light color s
        /// </summary>
        [Serializable]
        [DataContract()]
        public enum TrafficLight
        {
            /// <summary>
            /// None is value 0, so a default TrafficLight is None rather than a colour.
            /// </summary>
            [EnumMember()]
            None,

            [EnumMember()]
            Green,

            [EnumMember()]
            Orange,

            [EnumMember()]
            Red
        }
    }
}
