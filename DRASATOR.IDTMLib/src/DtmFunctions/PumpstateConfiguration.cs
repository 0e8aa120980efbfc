/*
 * Data-contract settings for pump states: a response offset for pump failures and int-keyed texts
 * for digital inputs, which start as an empty dictionary.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace DRASATOR.IDTMLib.DtmFunctions
{
    [DataContract]
    public class PumpstateConfiguration
    {
        [DataMember]
        public int ResponseOffsetPumpFailures;
        [DataMember]
        public Dictionary<int, string> DigitalInputTextParameter;

        public PumpstateConfiguration()
        {
            DigitalInputTextParameter = new Dictionary<int, string>();
        }
    }
}
