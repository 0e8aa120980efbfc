namespace DRASATOR.DTMLib.Communication
{
    /// <summary>
    /// Enumeration of available CRC calculation methods for protocol
    /// </summary>
    public enum CRCEnum
    {
        /// <summary>
        /// The CRC is not calculated [crc = 0x0]
        /// </summary>
        CRC_None = 0,
        /// <summary>
        /// The CRC is calculated based on old CRC calculation
        /// </summary>
        CRC_DRASATOR,
        /// <summary>
        /// The CRC is calculated based on new CRC calculation method
        /// </summary>
        CRC_New,
        /// <summary>CRC-CCITT (polynomial 0x1021, start 0xFFFF), high byte first.</summary>
        CCITT,
        /// <summary>Modbus RTU CRC (polynomial 0xA001 reflected, start 0xFFFF), low byte first.</summary>
        Modbus
    }
}
