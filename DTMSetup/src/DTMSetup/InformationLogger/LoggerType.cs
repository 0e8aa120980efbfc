/*
 * Severity tags printed into each log line by Config.LoggerWrite.
 */
namespace DTMSetup.InformationLogger
{
    public enum LoggerType {
        INFO,
        ERROR,
        FATAL
    };

}
