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
        // The standard Modbus codes for an unknown address and for a gateway that did not pass
        // the request on or got no answer (as in ModbusExceptionType).
        IllegalDataAddress = 0x02,
        GatewayCommandNotProcessed = 0x0A,
        GeneralPollingError = 0x0B,
        /// <summary>
        /// These values are byte-sized, and 255 is kept for a code not otherwise known.
        /// </summary>
        MalformedRequest = 0x03,
        GeneralApplicationError = 4,
        Busy = 5,
        Unknown = 255
    }
}
