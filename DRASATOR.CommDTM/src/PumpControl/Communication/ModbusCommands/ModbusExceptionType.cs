namespace DRASATOR.CommDTM.PumpControl.Communication.ModbusCommands
{
    /// <summary>
    /// Possible Modbus commands exception responses.
    /// </summary>
    public enum ModbusExceptionType : byte
    {
        /// <summary>
        /// Dummy value. No errors known.
        /// </summary>
        None                                = 0x00,

        /// <summary>
        /// Illegal profile function code or no profile function code received.
        /// </summary>
        IllegalFunction                     = 0x01,

        /// <summary>
        /// The address specified in the initiated command does not belong to the modbus device.
        /// </summary>
        IllegalDataAddress                  = 0x02,

        /// <summary>
        /// The data value(s) specified in the initiated command is/are invalid.
        /// Illegal protocol values or out of bounds parameters.
        /// </summary>
        IllegalDataValue                    = 0x03,

        /// <summary>
        /// Unknown error occurred while processing the request.
        /// </summary>
        SlaveDeviceFailure                  = 0x04,

        /// <summary>
        /// Device asynchronously carrying out long-time command. Client should periodically ask for status.
        /// </summary>
        Acknowledge                         = 0x05,

        /// <summary>
        /// Revoking confirm (commands list is full).
        /// </summary>
        SlaveDeviceBusy                     = 0x06,

        /// <summary>
        /// Something is wrong. ProfiBus driver may check the set parameters.
        /// </summary>
        MemoryParityError                   = 0x08,

        /// <summary>
        /// Port is configured but not activated.
        /// </summary>
        GatewayPathUnavailable              = 0x0A,

        /// <summary>
        /// Target device failed to respond.
        /// </summary>
        GatewayTargetDeviceFailedToRespond  = 0x0B,

        /// <summary>
        /// Unknown is 0xFF and is kept for a code that matches no member. Codes 0x07 and 0x09 are
        /// not defined.
        /// </summary>
        Unknown = 0xFF
    }
}
