/*
 * Directed command carrying one DateTime; Direction says whether it goes to or comes from the
 * device.
 */
using System;

using System.Runtime.Serialization;

namespace Ixmetia.ProtocolContract
{
    [Serializable]
    [DataContract()]
    public class RTC : CommandDirected
    {
        [DataMember()]
        public DateTime DateTime;
    }
}
