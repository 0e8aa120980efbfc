namespace DRASATOR.CommDTM.ServiceM.Firmware.Jobs
{
    /// <summary>
    /// Firmware job used for the service/maintenance protocol (see e.g. PumpDrive2 software).
    /// </summary>
    /// <remarks>This is the main data container job. It's necessary to divide the whole package into a defined number of parts and to send them by this job.</remarks>
    public class DataFirmwareJob : FirmwareJobServiceM
    {
        /// <summary>
        /// These flags mark where this chunk sits in the sequence of chunks for one file.
        /// </summary>
        public bool IsFirstPackage { get; private set; }
        public bool IsLastPackage { get; private set; }

        public DataFirmwareJob(string filename, string description, short fileNumber, byte[] data, bool isFirstPackage, bool isLastPackage, DRASATOR.DTMLib.Communication.ProtocolTimings protocolTimings)
            : base(filename, description, fileNumber, data, protocolTimings)
        {
            this.IsFirstPackage = isFirstPackage;
            this.IsLastPackage = isLastPackage;
        }
    }
}
