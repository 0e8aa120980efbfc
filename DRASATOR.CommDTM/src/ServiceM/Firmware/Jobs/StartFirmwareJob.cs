namespace DRASATOR.CommDTM.ServiceM.Firmware.Jobs
{
    /// <summary>
    /// Firmware job used for the service/maintenance protocol (see e.g. PumpDrive2 software).
    /// </summary>
    /// <remarks>Starts the firmware-/license-update consisting of file transmission and firmware unpacking.</remarks>
    public class StartFirmwareJob : FirmwareJobServiceM
    {
        /// <summary>
        /// Opens the update. The ServiceM mapper sends it with a WriteAccessModeCommand.
        /// </summary>
        public StartFirmwareJob(string filename, string description, short fileNumber, byte[] data, DRASATOR.DTMLib.Communication.ProtocolTimings protocolTimings)
            : base(filename, description, fileNumber, data, protocolTimings)
        {
        }
    }
}
