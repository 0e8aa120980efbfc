/*
 * Step outcome codes with explicit values, where OK is zero.
 */
namespace DRASATOR.DlStKit.IBaseLib.Steps
{
    public enum StepResult
    {
        OK = 0,
        Error = 1,
        Warning = 2,
        Skipped = 3,
        Invalid = 4,
        Paused = 5,
        Pending = 6,
        Unknown = 7
    }
}
