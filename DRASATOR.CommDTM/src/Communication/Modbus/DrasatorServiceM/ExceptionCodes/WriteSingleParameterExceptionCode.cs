namespace DRASATOR.CommDTM.Communication.Modbus.DrasatorServiceM.ExceptionCodes
{
    /// <summary>
    /// Exception codes for the <see cref="WriteSingleParameter"/> Modbus command.
    /// </summary>
    public enum WriteSingleParameterExceptionCode
    {
        /// <summary>
        /// The values match GeneralExceptionCode for the codes it shares.
        /// </summary>
        FunctionCodeNotSupported = 1,
        MalformedRequest = 3,
        GeneralApplicationError = 4,
        Busy = 6,
        UnknownParameterId = 0x10,
        WrongStructureTypeFormat = 0x11,
        BufferOverflow = 0x12,
    }
}
