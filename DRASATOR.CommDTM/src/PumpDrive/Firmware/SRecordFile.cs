/*
 * Adapts the shared S-record loader to PumpDrive files by reporting 8 as the S0 record address
 * length.
 */
using DRASATOR.CommDTM.Firmware;

namespace DRASATOR.CommDTM.PumpDrive.Firmware
{
    public class SRecordFile : DRASATOR.CommDTM.Firmware.SRecordFile
    {
        public SRecordFile(string name) : base(name)
        {
        }

        protected override int AdressLengthS0Record
        {
            get
            {
                return (8);
            }
        }
    }
}
