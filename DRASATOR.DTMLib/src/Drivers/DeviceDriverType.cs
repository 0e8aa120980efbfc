/*
 * Driver kinds with explicit values. NONE = 0 is the default value.
 */
namespace DRASATOR.DTMLib.Drivers
{
    public enum DeviceDriverType
    {
        NONE = 0,
        RS232 = 1,
        NAMEDPIPE = 2,
        OPC = 3,
        EASYKIT = 4
    }
}
