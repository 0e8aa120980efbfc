/*
 * Exception for installer failures that carries a numeric ErrorCode alongside the message.
 * ProgressViewModel's error handler shows that code in hexadecimal.
 */
using System;
using System.Runtime.Serialization;

namespace DRASATOR.Servicetool.Setup.Installer
{
    [Serializable]
    public class InstallerException : Exception
    {
        public InstallerException()
        {
        }

        public InstallerException(string message, int errorCode)
            : base(message)
        {
            ErrorCode = errorCode;
        }

        public InstallerException(string message, int errorCode, Exception innerException)
            : base(message, innerException)
        {
            this.ErrorCode = errorCode;
        }

        /// <summary>
        /// Only the base data is restored from info, so ErrorCode is 0 after deserialization, as it
        /// also is with the parameterless constructor.
        /// </summary>
        protected InstallerException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public int ErrorCode { get; }
    }
}
