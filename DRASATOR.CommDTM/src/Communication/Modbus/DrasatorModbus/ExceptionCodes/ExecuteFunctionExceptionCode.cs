namespace DRASATOR.CommDTM.Communication.Modbus.DrasatorModbus.ExceptionCodes
{
    /// <summary>
    /// Exception codes for the <see cref="ExecuteFunction"/> Modbus command.
    /// </summary>
    public enum ExecuteFunctionExceptionCode
    {
        /// <summary>
        /// Codes 3, 6 and 7 are returned for the ExecuteFunction command.
        /// </summary>
        MalformedRequest = 3,
        UnknownFunctionId = 6,
        UnknownStage = 7,
        // Refusals the execute command maps (values after UnknownStage; not given in the tree).
        AccessRightsError = 8,
        AccessKeyInvalid = 9
    }
}
