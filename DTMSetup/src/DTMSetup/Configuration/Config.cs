/*
 * Keeps one static append-mode writer on SetupLogger.txt in the current working directory.
 * LoggerWrite does nothing until LoggerOpen has run, and LoggerClose ends the writer. Each method
 * swallows its own exceptions, so a logging failure cannot stop the setup.
 */
using System.IO;
using DTMSetup.InformationLogger;

namespace DTMSetup.Configuration
{
    public class Config
    {
        /// <summary>
        /// 0x409 is 1033, the code the help text names as the English default.
        /// </summary>
        public static int DefaultLanguageCode { get { return 0x409; /*english*/ } }

        public static void LoggerOpen()
        {
            try {
                // Repeated calls reuse the open writer instead of opening the file a second time.
                if (mLoggerStream == null) {
                    mLoggerStream = new StreamWriter("SetupLogger.txt", true);
                }
            } catch {
            }
        }

        public static void LoggerClose()
        {
            try {
                if (mLoggerStream != null) {
                    mLoggerStream.Close();
                }
            } catch {
            }
        }

        public static void LoggerWrite(LoggerType type, string message)
        {
            try {
                if (mLoggerStream != null) {
                    System.DateTime now = System.DateTime.Now;
                    string time = now.ToString("yyyy-dd-MM hh:mm:ss.fff");
                    mLoggerStream.WriteLine(time + "  [" + System.Convert.ToString(type) + "] Message: " + message);
                }
            } catch {
            }
        }

        private static StreamWriter mLoggerStream;
    }
}
