namespace DRASATOR.CommDTM.Communication.Modbus.DrasatorModbus.ExceptionCodes
{
    /// <summary>
    /// General exception codes for the Modbus interface of the DRASATOR DTM.
    /// </summary>
    public enum GeneralExceptionCode : byte
    {
        /// <summary>
        /// Unknown function code or sub function code.
        /// </summary>
        FunctionOrSubCodeNotSupported = 0x01,
        /// <summary>
        /// These values are byte-sized, and 255 is kept for a code not otherwise known.
        /// </summary>
        MalformedRequest = 0x03,
        GeneralApplicationError = 4,
        Busy = 5,
        Unknown = 255
    }
}
