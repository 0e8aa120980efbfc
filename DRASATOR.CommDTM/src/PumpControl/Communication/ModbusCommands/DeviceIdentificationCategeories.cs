namespace DRASATOR.CommDTM.PumpControl.Communication.ModbusCommands
{
    /// <summary>
    /// Object ids of the Modbus device identification (0x2B/0x0E) read by GetSvnModbusCommand:
    /// the standard objects ProductName (0x04) and MajorMinorRevision (0x02), and the device's
    /// private object for the bootloader revision (this project's own assignment).
    /// </summary>
    public enum DeviceIdentificationCategeories : byte
    {
        MajorMinorRevision = 0x02,
        VendorProductName = 0x04,
        BootloaderMajorMinorRevision = 0x86
    }
}
