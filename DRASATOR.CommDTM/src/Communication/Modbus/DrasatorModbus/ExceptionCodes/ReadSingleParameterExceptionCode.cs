namespace DRASATOR.CommDTM.Communication.Modbus.DrasatorModbus.ExceptionCodes
{
    /// <summary>
    /// Exception codes for the <see cref="ReadSingleParameter"/> Modbus command.
    /// </summary>
    public enum ReadSingleParameterExceptionCode
    {
        /// <summary>
        /// The ReadSingleParameter codes are 2, 3 and 6.
        /// </summary>
        ResponseTooBig = 2,
        MalformedRequest = 3,
        UnknownParameterId = 6
    }
}
