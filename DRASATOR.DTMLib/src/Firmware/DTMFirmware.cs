/*
 * Holds no state or behaviour; DTMFirmwareStandard derives from it.
 */
namespace DRASATOR.DTMLib.Firmware
{
    public abstract class DTMFirmware
    {
        public DTMFirmware()
        {
        }
    }
}
