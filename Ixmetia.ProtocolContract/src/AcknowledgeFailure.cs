using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Ixmetia.ProtocolContract
{
    [Serializable]
    [DataContract()]
    public class AcknowledgeFailure : Command
    {
        /// <summary>
        /// True if all failures should be acknowledged without setting them
        /// </summary>
        [DataMember()]
        public bool AllFailures;

        /// <summary>
        /// List of failures to be acknowledged.
        /// </summary>
        [DataMember()]
        public List<Failure> Failures;

        /// <summary>
        /// Constructor.
        /// </summary>
        public AcknowledgeFailure()
        {
            // AllFailures starts false, so only the entries in Failures are affected unless the
            // caller sets it.
            Failures = new List<Failure>();
            AllFailures = false;
        }
    }
}
