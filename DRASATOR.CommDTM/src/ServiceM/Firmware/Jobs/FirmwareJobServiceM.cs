/*
 * Base class for the ServiceM protocol jobs. It stores the file number, the payload bytes and the
 * protocol timings, and passes the filename and description to the common firmware job together
 * with fixed base arguments. Of the properties declared here, only NackErrorCode can be set after
 * construction.
 */
using DTMLibFirmware = DRASATOR.DTMLib.Firmware;
using DRASATOR.DTMLib.Communication;

namespace DRASATOR.CommDTM.ServiceM.Firmware.Jobs
{
    /// <summary>
    /// Firmware job used for the service/maintenance protocol (see e.g. PumpDrive2 software).
    /// </summary>
    public abstract class FirmwareJobServiceM : DTMLibFirmware.FirmwareJob
    {
        public byte[] Data { get; private set; }
        public short FileNumber { get; private set; }

		public ProtocolTimings ProtocolTimings { get; private set; }
        public NACKErrorCode NackErrorCode { get; set; }

        protected FirmwareJobServiceM(string filename, string description, short fileNumber, byte[] data, ProtocolTimings protocolTimings)
            : base(filename, description, 0, new SerialNumber())
        {
            this.FileNumber = fileNumber;
            this.Data = data;
            this.ProtocolTimings = protocolTimings;
        }
    }
}
