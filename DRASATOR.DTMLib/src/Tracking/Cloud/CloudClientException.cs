/*
 * A serializable exception type for cloud client errors, with the usual message and
 * inner-exception constructors.
 */
using System;

namespace DRASATOR.DTMLib.Tracking.Cloud
{
    [System.Serializable]
    public class CloudClientException : Exception
    {
        public CloudClientException() { }
        public CloudClientException(string message) : base(message) { }
        public CloudClientException(string message, Exception inner) : base(message, inner) { }
        /// <summary>
        /// Rebuilds an instance from serialized data when it is deserialized.
        /// </summary>
        protected CloudClientException(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
    }
}
