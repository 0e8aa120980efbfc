namespace DRASATOR.CommDTM.Communication.Modbus.DrasatorServiceM.ExceptionCodes
{
    /// <summary>
    /// Exception codes for the <see cref="ExecuteFunction"/> Modbus command.
    /// </summary>
    public enum ExecuteFunctionExceptionCode
    {
        /// <summary>
        /// The numbering differs from DrasatorModbus, for example Busy is 6 here and 5 there.
        /// </summary>
        FunctionCodeNotSupported = 1,
        MalformedRequest = 3,
        GeneralApplicationError = 4,
        Busy = 6,
        UnknownFunctionId = 16,
        UnknownStage = 17,
        // Refusals of a function by the device state (values after UnknownStage; no device
        // documentation in the tree gives them).
        FunctionReadOnly = 18,
        SafetyFunctionErrorState = 19,
        MessageFunctionErrorState = 20,
    }
}
