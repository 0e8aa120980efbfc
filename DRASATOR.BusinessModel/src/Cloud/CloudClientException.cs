/*
 * Declares an Exception subclass with no members of its own, offering the usual message and
 * inner-exception constructors.
 */
using System;

namespace DRASATOR.BusinessModel.Cloud
{
    [Serializable]
    public class CloudClientException : Exception
    {
        public CloudClientException() { }
        public CloudClientException(string message) : base(message) { }
        public CloudClientException(string message, Exception inner) : base(message, inner) { }
        /// <summary>
        /// Rebuilds an instance from SerializationInfo during deserialization by handing info and
        /// context to the base Exception.
        /// </summary>
        protected CloudClientException(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
            : base(info, context) { }
    }
}
