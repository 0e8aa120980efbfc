namespace DRASATOR.CommDTM.Communication.Modbus.DrasatorServiceM.ExceptionCodes
{
    /// <summary>
    /// Exception codes for the <see cref="ReadSingleParameter"/> Modbus command.
    /// </summary>
    public enum ReadSingleParameterExceptionCode
    {
        /// <summary>
        /// UnknownParameterId is 0x10 here, but 6 in the DrasatorModbus enum with the same name.
        /// </summary>
        FunctionCodeNotSupported = 1,
        ResponseTooBig = 2,
        MalformedRequest = 3,
        GeneralApplicationError = 4,
        Busy = 6,
        UnknownParameterId = 0x10
    }
}
