using System;

namespace Ixmetia.ProtocolContract
{
    /// <summary>
    /// extended interface for the execution of high-level-commands
    /// </summary>
    public interface IHighLevelCommandExecuter2 : IHighlevelCommandExecuter
    {
        /// <summary>
        /// execute high-level-command asynchron (registration for event CommandFinished required)
        /// </summary>
        /// <param name="command">High-level-command</param>
        bool ExecuteAsynchron(Command command);

        /// <summary>
        /// Event to let the WPF front-end now, that a command execution has finished.
        /// 
        /// Event is euther raised by a asynchronous command send by execute asynchron or if a WPF command could not be executed.
        /// </summary>
        event EventHandler<HighLevelCommandExecuterEventArgs> CommandFinished;
    }
}
