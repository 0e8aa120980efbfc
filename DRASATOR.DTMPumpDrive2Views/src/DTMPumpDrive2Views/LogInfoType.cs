/*
 * Classifies a log entry's kind, from informational up to error.
 */
namespace DRASATOR.DTMPumpDrive2Views
{
    public enum LogInfoType
    {
        Info = 1,
        Warning = 2,
        Exception = 3,
        Error = 4,
    }
}
