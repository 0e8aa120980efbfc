/*
 * Packages a log message with the scan action it concerns and that action's state as read-only
 * event arguments, set once by the only constructor and exposed unchanged by the getters.
 */
using System;

namespace DRASATOR.ExtensionPlugIn.AutomaticScan
{
    public class LoggingEventArgs : EventArgs
    {
        /// <summary>
        /// Each default is replaced in the constructor, so these values are never observed.
        /// </summary>
        private string mLogMessage = "";
        private ScanAction mScanAction = ScanAction.NoAction;
        private ScanActionState mScanActionState = ScanActionState.Undone;

        public LoggingEventArgs(ScanAction scanAction, ScanActionState scanActionState, string logMessage)
        {
            mScanAction = scanAction;
            mScanActionState = scanActionState;
            mLogMessage = logMessage;
        }

        public string LogMessage
        {
            get { return mLogMessage; }
        }

        public ScanAction ScanAction
        {
            get { return mScanAction; }
        }

        public ScanActionState ScanActionState
        {
            get { return mScanActionState; }
        }
    }
}
