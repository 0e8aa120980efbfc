using System;
using System.Runtime.Serialization;

namespace Ixmetia.ProtocolContract
{
    /// <summary>
    /// An error entry collected in Command.Errors. ErrorCode defaults to Unknown, the first member,
    /// when it is not set.
    /// </summary>
    [Serializable]
    [KnownType(typeof(ErrorCodes))]
    [DataContractAttribute()]
    public class Error
    {
        /// <summary>
        /// ErrorMessage
        /// </summary>
        [DataMember()]
        public string ErrorMessage;

        /// <summary>
        /// Error information. Type of error.
        /// </summary>
        [DataMember()]
        public ErrorCodes ErrorCode;

        /// <summary>
        /// Constructor
        /// </summary>
        public Error()
        {
        }

        /// <summary>
        /// Error information. Type of error.
        /// </summary>
        [DataContract()]
        [Serializable]
        public enum ErrorCodes
        {
            /// <summary>
            /// Members have no explicit values. Reordering them changes the numeric value of each
            /// code.
            /// </summary>
            [EnumMember()]
            Unknown,
            [EnumMember()]
            NoReponse,
            [EnumMember()]
            Timeout,
            [EnumMember()]
            NACK,
            [EnumMember()]
            NotSupported,
            [EnumMember()]
            BadCommand
        }
    }
}
