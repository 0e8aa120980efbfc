/*
 * Ordered log detail levels, from All at zero to None at five.
 */
namespace DRASATOR.DTMPumpDrive2Views
{
    public enum LogLevelType
    {
        All = 0,
        Level1 = 1,
        Level2 = 2,
        Level3 = 3,
        Level4 = 4,
        None = 5,
    }
}
