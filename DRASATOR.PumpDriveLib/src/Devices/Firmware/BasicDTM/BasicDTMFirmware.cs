namespace DRASATOR.PumpDriveLib.Devices.Firmware.BasicDTM
{
    /// <summary>
    /// Derives from <see cref="DRASATOR.PumpDriveLib.Devices.Firmware.DTMFirmware"/>.
    /// Specifies the firmware address ranges and more for A-HMI and HMI.
    /// </summary>
    public class BasicDTMFirmware : DTMFirmware
    {
        public BasicDTMFirmware()
        {
            // Both ranges are byte addresses; FW1 covers 0xFD0000 to 0xFEFFFF, which is 128 KiB,
            // and FW2 covers 0xFF0000 to 0xFF7FFF, which is 32 KiB.
            FW1.From = 0x00FD0000;
            FW1.To = 0x00FEFFFF;
            FW1.IsByteAddress = true;
            FW2.From = 0x00FF0000;
            FW2.To = 0x00FF7FFF;
            FW2.IsByteAddress = true;
            FWExtension = ".mhx";
            HasHelp = true;
            HasUnit = true;
        }
    }
}
