/*
 * Drive on or off state, with minus one for unknown.
 */
namespace DRASATOR.CommDTM.PumpDrive.Firmware
{   
    public enum DriveStatusEnum : int 
    {
        ON = 1,
        OFF = 0,
        UNKNOWN = -1
    }
}
