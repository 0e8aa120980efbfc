namespace DRASATOR.CommDTM.PumpControl.Communication
{
    /// <summary>
    /// Defines, what kind of response was received.
    /// </summary>
    public enum ReceivedResponseType
    {
        /// <summary>
        /// These values start at 1, so 0 is not a valid response type.
        /// </summary>
        ACK = 0x01,
        NACK = 0x02,
        COMMAND = 0x03,
        ERROR = 0x04
    }
}
