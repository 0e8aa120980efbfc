namespace DRASATOR.CommDTM.PumpControl.Communication
{
    /// <summary>
    ///       Special CRC-API's
    ///       If the Layer supports a binary transmission mode with PCU the following CRC-calculation should be used for sending/ correcting the RSA-SecID-Calculation:
    ///       Calculate CRC over all bytes.
    ///       Refer the article "Calculating CRC-Checksums for SMS communication".
    ///       Note:
    ///       In the current C implementation there is one extra API for this (which is also used in the HMI):
    ///       unsigned short CalculateCommandCrc(unsigned char const* buffer, size_t numberOfBytes);
    /// </summary>
    public enum CRCTransmissionMode
    {
        /// <summary>
        /// Command transmission mode.
        /// </summary>
        COMMAND = 0x01,

        /// <summary>
        /// Binary transmission mode.
        /// </summary>
        BINARY_TRANSMISSION = 0x02
    }
}
