namespace DRASATOR.CommDTM.PumpControl.Communication.ModbusCommands
{
    /// <summary>
    /// Possible firmware download control commands.
    /// </summary>
    internal enum DownloadFirmwareCommandType : byte
    {
        /// <summary>
        /// These are byte markers for firmware download control.
        /// </summary>
        StopAllProcesses    = 0x55,
        BinaryData          = 0xA5,
        FlashReceivedData = 0xAA
    }
}
