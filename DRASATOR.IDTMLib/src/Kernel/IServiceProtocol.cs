namespace DRASATOR.IDTMLib.Kernel
{
    /// <summary>Provides the typical ServiceProtocol command facilities.</summary>
    public interface IServiceProtocol
    {
        /// <summary>Execute a read or write command.</summary>
        /// <param name="frame">Service frame.</param>
        /// <param name="response">Received response.</param>
        /// <param name="nackErrorCodes">NACK error codes in case of error.</param>
        /// <returns>Communication interface error code.</returns>
        RemoteErrorCodes IO(string frame, out string response, out int nackErrorCodes);
        /// <summary>Execute a read or write command.</summary>
        /// <param name="frame">Service frame.</param>
        /// <param name="response">Received response.</param>
        /// <param name="nackErrorCodes">NACK error codes in case of error.</param>
        /// <param name="responseExpected">If false waiting for response is cancelled (even if I am the master), by default true.</param>
        /// <returns>Communication interface error code.</returns>
        RemoteErrorCodes IO(string frame, out string response, out int nackErrorCodes, bool responseExpected);
    }
}
