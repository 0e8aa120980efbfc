using DRASATOR.PumpDriveLib.Devices.Firmware.BasicDTM;

namespace DRASATOR.PumpDriveLib.Devices.Firmware.DpmDTM
{
    /// <summary>
    /// Derives from <see cref="DRASATOR.PumpDriveLib.Devices.Firmware.BasicDTM.BasicDTMFirmware"/>.
    /// Specifies the firmware address ranges and more for DrivePumpModules.
    /// </summary>
    public class DpmDTMFirmware : BasicDTMFirmware
    {
        public DpmDTMFirmware()
        {
            // Same as BasicDTMFirmware except that it has no help file and no unit file.
            HasHelp = false;
            HasUnit = false;
        }
    }
}
