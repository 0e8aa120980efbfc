/*
 * Labels a HART command as a read or a write, counting from one.
 */
namespace DRASATOR.HartLib.DeviceDescription
{
    public enum HartCommandType
    {
        Read = 1,
        Write = 2,
    }
}
