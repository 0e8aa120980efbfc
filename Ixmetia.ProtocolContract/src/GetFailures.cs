/*
 * Command whose reply returns the device's failures, split into an active list and a saved list.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Ixmetia.ProtocolContract
{
    [Serializable]
    [DataContract()]
    public class GetFailures : Command
    {
        [DataMember()]
        public bool FullStatus;

        [DataMember()]
        public List<Failure> ActiveFailures;

        [DataMember()]
        public List<Failure> SavedFailures;

        /// <summary>
        /// Constructor
        /// </summary>
        public GetFailures()
        {
            // Both lists start empty so results can be appended without null checks.
            ActiveFailures = new List<Failure>();
            SavedFailures = new List<Failure>();
            // FullStatus starts true, so a new request asks for full status unless the caller
            // clears it.
            FullStatus = true;
        }
    }
}
