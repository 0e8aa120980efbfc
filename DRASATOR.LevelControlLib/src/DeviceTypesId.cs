/*
 * Numeric identifiers for device types. The concrete types use fixed hexadecimal IDs, and three
 * sentinel values mark a device in bootloader mode, an unknown device and a new device type.
 */
namespace DRASATOR.LevelControlLib
{
    /// <summary>
    /// Represents the devices using its ID
    /// </summary>
    public enum DeviceTypesId
    {
        LevelControl            = 0x00010001, // 65537
        BoosterControlBasic     = 0x00010002, // 65538
        BoosterControlAdvanced  = 0x00010003, // 65539
        MFPump                  = 0x00040001,
        HebeanlageAdvanced      = 0x00010006,
        LevelControlHMI         = 0x00010005,
        HebeanlageAdvancedHMI   = 0x00010007,
        Pumpensensor            = 0x00030001,
        LevelControlBasic2      = 0x00010008,
        DeviceInBootloaderMode  = int.MaxValue,
        Unknown                 = -1, // unknown 
        NewDeviceType           = -2,
    }
}
