using System;

namespace DRASATOR.DTMLib.Communication
{
    /// <summary>
    /// Event arguments of the BeforeExecutingIORequest event
    /// </summary>
    public class BeforeExecutingIORequestEventArgs : EventArgs
    {
        /// <summary>
        /// The bytes which will be sent.
        /// </summary>
        public byte[] BytesToSend { get; private set; }

        /// <summary>
        /// The constructor for this eventargs.
        /// </summary>
        /// <param name="bytesToSend">The bytes which shall be sent.</param>
        public BeforeExecutingIORequestEventArgs(byte[] bytesToSend)
        {
            // The array is stored by reference, so handlers see the same bytes the caller passes
            // in.
            this.BytesToSend = bytesToSend;
        }
    }
}
