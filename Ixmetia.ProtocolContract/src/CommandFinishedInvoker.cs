using System;

namespace Ixmetia.ProtocolContract
{
    /// <summary>
    /// Adapts a typed Action&lt;T&gt; to the untyped ICommandFinished callback. This lets a handler
    /// take the concrete command type.
    /// </summary>
    public class CommandFinishedInvoker<T> : ICommandFinished where T : Command
    {
        System.Action<T> mCallback;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="callback">Action&lt;T&gt; method that should be call on event
        /// <see cref="IHighLevelCommandExecuter2.CommandFinished"/></param>
        public CommandFinishedInvoker(System.Action<T> callback)
        {
            this.mCallback = callback;
        }

        /// <summary>
        /// Callback
        /// </summary>
        /// <param name="command">Command object the called method will accept as parameter</param>
        void ICommandFinished.Callback(Command command)
        {
            // The "as" cast gives null when the finished command is not a T. In that case the
            // callback is still invoked, with null.
            this.mCallback(command as T);
        }
    }
}
