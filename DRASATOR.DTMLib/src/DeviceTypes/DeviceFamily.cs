/*
 * Implicit values PumpDrive 0, LevelControl 1, NoFamily 2. IUserRights takes this type.
 */
namespace DRASATOR.DTMLib.DeviceTypes
{
    public enum DeviceFamily
    {
        PumpDrive,
        LevelControl,
        NoFamily
    }
}
