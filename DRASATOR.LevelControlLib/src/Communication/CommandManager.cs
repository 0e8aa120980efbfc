/*
 * Registry of protocol commands keyed by integer function code. Each command added gets its code
 * and a logging delegate bound to OnLogging, so its log calls arrive as this manager's Logging
 * event with the manager as sender. Unknown codes return null.
 */
using System.Collections;

namespace DRASATOR.LevelControlLib.Communication
{
    public class CommandManager
    {
        #region private member
        LogMethodDelegate mLogMethodDelegate;
        private Hashtable mProtocolCommands = new Hashtable();
        #endregion

        #region Construction
        public CommandManager()
        {
            mLogMethodDelegate = new LogMethodDelegate(OnLogging);
        }
        #endregion

        #region Public Methods (except Event Handler)
        /// <summary>
        /// The first command registered for a code wins; a duplicate returns false and that second
        /// command gets no code or delegate.
        /// </summary>
        public bool AddCommand(int functionCode, ProtocolCommand command)
        {
            if (!mProtocolCommands.ContainsKey(functionCode))
            {
                command.SetFunctionCodeServiceProtocol(functionCode);
                command.AssignLoggingDelegate(mLogMethodDelegate);
                mProtocolCommands.Add(functionCode, command);
                return true;
            }
            else
            {
                return false;
            }
        }
        public ProtocolCommand GetCommand(int functionCode)
        {
            if (mProtocolCommands.ContainsKey(functionCode))
            {
                return (ProtocolCommand)mProtocolCommands[functionCode];
            }
            else
            {
                return null;
            }
        }

        #endregion

        #region Events
        public event LoggingEventhandler Logging;

        protected virtual void OnLogging(LoggingCommandEventArgs e)
        {
            // Copying to a local first means a handler removed between the null check and the call
            // cannot cause a null invocation.
            LoggingEventhandler handler = Logging;
            if (handler != null)
            {
                handler(this, e);
            }
        }
        #endregion
    }
}
