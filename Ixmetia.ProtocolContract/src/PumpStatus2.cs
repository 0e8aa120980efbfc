using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Ixmetia.ProtocolContract
{
    [Serializable]
    [DataContract]
    public class PumpStatus2 : Command
    {
        /// <summary>
        /// Values of PumpStateEntry.State; the numbers are this project's own assignment, no device
        /// data in the tree gives them.
        /// </summary>
        public enum PumpState
        {
            PMP_STATE_OFFLINE = 1,
            PMP_STATE_MANU_ON,
            PMP_STATE_MANU_OFF,
            PMP_STATE_FAULT,
            PMP_STATE_EXTF
        }

        [DataMember]
        public List<PumpStateEntry> PumpEntries;

        /// <summary>
        /// Maps an input number to its state. It starts empty and is never null after construction.
        /// </summary>
        [DataMember]
        public Dictionary<int, bool> DigitalInputs;

        /// <summary>
        /// Constructor
        /// </summary>
        public PumpStatus2()
        {
            PumpEntries = new List<PumpStateEntry>();
            DigitalInputs = new Dictionary<int, bool>();
        }
    }
}
