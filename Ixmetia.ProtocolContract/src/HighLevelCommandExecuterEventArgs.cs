/*
 * Event data for IHighLevelCommandExecuter2.CommandFinished: the finished command and an error
 * string, both fixed at construction because the setters are private.
 */
using System;

namespace Ixmetia.ProtocolContract
{
    public class HighLevelCommandExecuterEventArgs : EventArgs
    {
        public HighLevelCommandExecuterEventArgs(Command highLevelCommandResult, string error)
        {
            this.HighLevelCommandResult = highLevelCommandResult;
            this.Error = error;
        }


        public Command HighLevelCommandResult
        {
            get;
            private set;
        }

        public string Error
        {
            get;
            private set;
        }
    }
}
