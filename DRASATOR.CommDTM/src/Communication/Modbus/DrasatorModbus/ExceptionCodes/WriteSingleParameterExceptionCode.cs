namespace DRASATOR.CommDTM.Communication.Modbus.DrasatorModbus.ExceptionCodes
{
    /// <summary>
    /// Exception codes for the <see cref="WriteSingleParameter"/> Modbus command.
    /// </summary>
    public enum WriteSingleParameterExceptionCode
    {
        /// <summary>
        /// The WriteSingleParameter codes are 3, 6, 7 and 8.
        /// </summary>
        MalformedRequest = 3,
        UnknownParameterId = 6,
        WrongType = 7,
        BufferOverflow = 8,
        // Refusals the write command maps (values after BufferOverflow; not given in the tree).
        ParameterNotChangeable = 9,
        AccessRightsError = 10
    }
}
