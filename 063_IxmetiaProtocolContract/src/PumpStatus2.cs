using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Ixmetia.ProtocolContract
{
    [Serializable]
    [DataContract]
    public class PumpStatus2 : Command
    {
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
