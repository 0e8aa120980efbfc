namespace DRASATOR.CommDTM.PumpControl.Communication.ModbusCommands
{
    /// <summary>
    /// Command IDs for the Modbus command <see cref="CoilModbusSubCommand.SendCoilModbusCommand"/>
    /// which is in the class <see cref="CoilModbusSubCommand"/>.
    /// </summary>
    public enum ModbusCoilCommandId : ushort
    {
        /// <summary>
        /// The values give the command id sent in the coil command.
        /// </summary>
        Reset                   = 1,    // Reset
        AcknowledgeAllFailures  = 2,    // Quit
        SaveParameters          = 3,    // Store Parameter
        ClearHistory            = 4     // Clear History
    }
}
