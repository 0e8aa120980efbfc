/*
 * Command whose reply mirrors a device front panel: the active failures, the traffic-light colour,
 * the LED colour and blink mode of each of two pumps, and a critical-level indication. Only the
 * failure list is created in the constructor; the enum fields keep their zero values until set.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace Ixmetia.ProtocolContract
{
    [Serializable]
    [DataContract()]
    public class HMISimulator : Command
    {
        /// <summary>
        /// states of traffic light, LED's and failures
        /// </summary>
        [DataMember]
        public List<Failure> ActiveFailures;

        /// <summary>
        /// This is the nested HMISimulator.TrafficLight, not FailureConfig.TrafficLight, which has
        /// a None value and Orange instead of Yellow.
        /// </summary>
        [DataMember]
        public TrafficLight TrafficLightColor;
        [DataMember]
        public PumpLED Pump1LEDColor;
        [DataMember]
        public PumpLED Pump2LEDColor;

        [DataMember]
        public State Pump1BlinkState;
        [DataMember]
        public State Pump2BlinkState;
        [DataMember]
        public State CriticalLevelState;

        public HMISimulator()
        {
            ActiveFailures = new List<Failure>();
        }


        [Serializable]
        [DataContract]
        public enum TrafficLight
        {
            /// <summary>
            /// Green is 0, so an unset TrafficLightColor reads as Green.
            /// </summary>
            [EnumMember]
            Green = 0,
            [EnumMember]
            Yellow = 1,
            [EnumMember]
            Red = 2
        }
        [Serializable]
        [DataContract]
        public enum PumpLED
        {
            /// <summary>
            /// Off is 0, so an unset pump LED reads as Off.
            /// </summary>
            [EnumMember]
            Off = 0,
            [EnumMember]
            Green = 1,
            [EnumMember]
            Red = 2,
            [EnumMember]
            Yellow = 3
        }
        [Serializable]
        [DataContract]
        public enum State
        {
            /// <summary>
            /// StaticOn is 0 and is the default for all three State fields.
            /// </summary>
            [EnumMember]
            StaticOn = 0,
            [EnumMember]
            Blink = 1
        }
    }
}
