/*
 * Declares a class with no state or behavior beyond a parameterless constructor.
 */
using DRASATOR.CommDTM.PumpDrive.Firmware;

namespace DRASATOR.CommDTM.PumpControl.Firmware
{
    public class FWFile
    {
        public FWFile() { }
    }
}
