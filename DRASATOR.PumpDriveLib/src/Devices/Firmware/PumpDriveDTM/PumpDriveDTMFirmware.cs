namespace DRASATOR.PumpDriveLib.Devices.Firmware.PumpDriveDTM
{
    /// <summary>
    /// Derives from <see cref="DRASATOR.PumpDriveLib.Devices.Firmware.DTMFirmware"/>.
    /// Specifies the firmware address ranges and more for pump drives.
    /// </summary>
    public class PumpDriveDTMFirmware : DTMFirmware
    {
        public PumpDriveDTMFirmware()
        {
            // Both ranges use register addressing; FW1 covers 0x0000 to 0x7DFF, which is 32256
            // registers.
            FW1.From = 0x00000000;
            FW1.To = 0x00007DFF;
            FW1.IsByteAddress = false;
            FW2.From = 0x002010C8;
            FW2.To = 0x00201FDF;
            FW2.IsByteAddress = false;
            // The help and unit flags are false, so only the firmware file applies to drives.
            FWExtension = ".S";
            HasHelp = false;
            HasUnit = false;
        }
    }
}
