using DRASATOR.PumpDriveLib.Devices.Firmware.BasicDTM;

namespace DRASATOR.PumpDriveLib.Devices.Firmware.PumpDriveLonDTM
{
    /// <summary>
    /// Derives from <see cref="DRASATOR.PumpDriveLib.Devices.Firmware.BasicDTM.BasicDTMFirmware"/>.
    /// Specifies the firmware address ranges and more for LON devices.
    /// </summary>
    public class PumpDriveLonDTMFirmware : BasicDTMFirmware
    {
        public PumpDriveLonDTMFirmware()
        {
            // Keeps the BasicDTMFirmware address ranges and the ".mhx" extension, but turns off
            // help and unit files.
            HasHelp = false;
            HasUnit = false;
        }
    }
}
