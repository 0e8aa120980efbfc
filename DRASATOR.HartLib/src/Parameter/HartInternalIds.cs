/*
 * Maps the DeviceTag parameter to an unsigned 32-bit internal identifier.
 */
namespace DRASATOR.HartLib.Parameter
{
    public enum HartInternalIds : uint
    {
        DeviceTag = 0x00040103,
    }
}
