using System;

namespace Ixmetia.ProtocolContract
{
    /// <summary>
    /// Extension to the Interface IHighlevelCommandExecuter providing typed Execute methods
    /// </summary>
    public class Helper
    {
        /// <summary>
        /// Executes a high-level-command
        /// </summary>
        /// <typeparam name="TCmd">Type of command derived from Command</typeparam>
        /// <param name="channel">Executer the serialized command is sent to</param>
        /// <param name="cmd">Command to execute on device</param>
        /// <returns>same type of command</returns>
        public static TCmd Execute<TCmd>(IHighlevelCommandExecuter channel, TCmd cmd) where TCmd : Command
        {
            // The command travels as XML text. The channel only ever sees strings.
            var commandCode = Serializer.Serialize(cmd);
            // Deserialize returns null for an empty, rejected or malformed reply, so result can be
            // null.
            Command result = Serializer.Deserialize(channel.Execute(commandCode));
            // A hard cast, which throws InvalidCastException when the reply is a different command
            // type. A null result passes through as null.
            return (TCmd)result;
        }
    }
}
