namespace DRASATOR.CommDTM.ServiceM.Firmware.Jobs
{
    /// <summary>
    /// Firmware job used for the service/maintenance protocol (see e.g. PumpDrive2 software).
    /// </summary>
    /// <remarks>Completes the file transmission.</remarks>
    public class EndFirmwareJob : FirmwareJobServiceM
    {
       public EndFirmwareJob(string filename, string description, short fileNumber, byte[] data, DRASATOR.DTMLib.Communication.ProtocolTimings protocolTimings, bool rebuildDeviceTable)
            : base(filename, description, fileNumber, data, protocolTimings)
        {
            // The end job tells the caller whether the device table must be rebuilt after the
            // transfer.
            this.RebuildDevicetable = rebuildDeviceTable;
        }
    }
}
