namespace Ixmetia.ProtocolContract
{
    /// <summary>
    /// Define what should happen when a command execution is finished.
    /// </summary>
    public interface ICommandFinished
    {
        /// <summary>
        /// Callback (will be called by HighLevelCommandExecuter).
        /// </summary>
        /// <param name="command">Current command object.</param>
        void Callback(Command command);
    }
}
