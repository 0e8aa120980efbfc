/*
 * Event data for LoggingEventhandler, carrying an entry type, a message and an optional exception;
 * EntryType comes from AutomaticScanConfiguration.
 */
using System;
using static DRASATOR.ExtensionPlugIn.AutomaticScan.AutomaticScanConfiguration;

namespace DRASATOR.ExtensionPlugIn.AutomaticScan
{
    public class LoggingEventArgs : EventArgs
    {
        public LoggingEventArgs() : base()
        {
        }

        /// <summary>
        /// Leaves Exception null; all properties stay settable after construction.
        /// </summary>
        public LoggingEventArgs(EntryType entryType, string message) : this()
        {
            EntryType = entryType;
            Message = message;
        }

        public LoggingEventArgs(EntryType entryType, string message, Exception exception) : this()
        {
            EntryType = entryType;
            Message = message;
            Exception = exception;
        }

        public EntryType EntryType { get; set; }
        public string Message { get; set; }
        public Exception Exception { get; set; }
    }
}
