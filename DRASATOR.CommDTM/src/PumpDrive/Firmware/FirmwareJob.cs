/*
 * Carries one PumpDrive fieldbus request through the firmware job queue. The factories fill
 * FunctionCode and the Data frame, the job manager checks Reply unless Noresponse is set, and some
 * factory jobs raise RebuildMappingTable.
 */
using DRASATOR.CommDTM.PumpDrive.Firmware;
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.Firmware;
using DRASATOR.PumpDriveLib.Devices.Fieldbus;

namespace DRASATOR.CommDTM.PumpDrive.Firmware
{
    /// <summary>
    /// FirmwareJob for PumpDrive
    /// </summary>
    public class FirmwareJob : DTMLib.Firmware.FirmwareJob
    {
        public FunctionCodes FunctionCode;
        public byte[] Data;
        public byte[] Reply;
        public bool Noresponse;
        public bool RebuildMappingTable;

        public FirmwareJob(string fnm, string description, int address, SerialNumber serialNumber, FunctionCodes fc, byte[] data)
            : base(fnm, description, address, serialNumber)
        {
            Data = data;
            FunctionCode = fc;
        }
    }
}
