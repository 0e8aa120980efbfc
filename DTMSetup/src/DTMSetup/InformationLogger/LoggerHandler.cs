/*
 * Wrappers that tag a message ERROR or INFO and hand it to Config.LoggerWrite.
 */
using DTMSetup.Configuration;

namespace DTMSetup.InformationLogger {
    public class LoggerHandler {
        public static void Error(string errorMessage)
        {
            Config.LoggerWrite(LoggerType.ERROR, errorMessage);
        }

        public static void Info(string infoMessage)
        {
            Config.LoggerWrite(LoggerType.INFO, infoMessage);
        }
    }
}
