namespace Ixmetia.ProtocolContract
{
    /// <summary>
    /// interface for the execution of high-level-commands
    /// </summary>
    public interface IHighlevelCommandExecuter
    {
        /// <summary>
        /// execute high-level-command synchron
        /// </summary>
        /// <param name="command">high-level-command as serialized string</param>
        /// <returns>response of device to the high-level-command as serialized string</returns>
        string Execute(string command);
    }
}
