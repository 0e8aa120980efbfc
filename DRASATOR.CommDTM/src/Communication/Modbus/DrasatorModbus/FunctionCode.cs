namespace DRASATOR.CommDTM.Communication.Modbus.DrasatorModbus
{
    /// <summary>
    /// Function codes of the DRASATOR-Modbus.
    /// Data type values are not shown in the Modbus Interface specification.
    /// </summary>
    public enum FunctionCode : byte
    {
        /// <summary>
        /// Reads a single accessible parameter value.
        /// </summary>
        ReadSingleParameter = 0x41,

        /// <summary>
        /// Writes a parameter value.
        /// </summary>
        WriteSingleParameter = 0x42,

        /// <summary>
        /// Executes a function in the selected process control unit.
        /// </summary>
        ExecuteFunction = 0x44,

        /// <summary>
        /// This function code has multiple functionalities depending on the subfunction code field.
        /// </summary>
        AcknowledgeSingleOrAllAndDeleteAllMessagesReadWriteDateTime = 0x64,

        /// <summary>
        /// This function code has multiple functionalities depending on the subfunction code field.
        /// </summary>
        ReadPendingOrHistoricalMessages = 0x65,

        /// <summary>
        /// Writes a file block to the control.
        /// </summary>
        WriteFile = 0x48,

        /// <summary>
        /// This function can be used to send a message, which is not parsed on the PCU (e.g. for tunneling).
        /// </summary>
        UnprocessedTunneling = 0x6E
    }
}
