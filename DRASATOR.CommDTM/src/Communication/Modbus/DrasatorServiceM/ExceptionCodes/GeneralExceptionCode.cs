namespace DRASATOR.CommDTM.Communication.Modbus.DrasatorServiceM.ExceptionCodes
{
    /// <summary>
    /// General exception codes for the DRASATOR-ServiceMessages-List-Modbus-Master DTM.
    /// </summary>
    public enum GeneralExceptionCode : byte
    {
        /// <summary>
        /// Unknown function code.
        /// </summary>
        FunctionCodeNotSupported = 0x01,
        /// <summary>
        /// Identifier-related codes start at 0x10, so values 0x07 to 0x0F are not used.
        /// </summary>
        ResponseTooBig = 0x02,
        MalformedRequest = 0x03,
        GeneralApplicationError = 0x04,
        Busy = 0x06,
        UnknownIdentifier = 0x10,
        WrongStructureTypeFormat = 0x11,
        BufferOverflow = 0x12,
        PermissionDenied = 0x13,
        SynchronizationMismatch = 0x14,
    }
}
