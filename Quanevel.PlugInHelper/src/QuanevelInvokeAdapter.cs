using PWID.Interfaces;
using System;
using System.ComponentModel;

namespace Quanevel.PlugInHelper
{
    /// <summary>
    /// Encapsulates the IQuaneVelGUThreadInvoker interface through the standard ISynchronizeInvoke interface.
    /// Used for QuaneVel
    /// </summary>
    public class QuanevelInvokeAdapter : ISynchronizeInvoke
    {
        /// <summary>
        /// The invoker is set once in the constructor and is never null afterwards.
        /// </summary>
        private IQuaneVelGUIThreadInvoker mInvoker;

		/// <summary>
		/// Initializes a new instance of the <see cref="QuanevelInvokeAdapter"/> class.
		/// </summary>
		/// <param name="invoker">The invoker.</param>
		/// <exception cref="System.ArgumentNullException">invoker</exception>
		public QuanevelInvokeAdapter( IQuaneVelGUIThreadInvoker invoker )
        {
            // Rejecting null here means the members below can use mInvoker without checking it.
            mInvoker = invoker ?? throw new ArgumentNullException( "invoker" );
        }

        /// <inheritdoc />
		public bool InvokeRequired
        {
            get
            {
                // The answer comes directly from the frame's invoker, so it reflects the frame's
                // GUI thread and not the thread on which this adapter was created.
                return mInvoker.InvokeRequired;
            }
        }

        /// <inheritdoc />
		public IAsyncResult BeginInvoke( Delegate method, object[] args )
        {
            // The IAsyncResult from the frame's invoker is returned unchanged to the caller.
            return mInvoker.BeginInvoke( method, args );
        }

        /// <inheritdoc />
        public object EndInvoke( IAsyncResult result )
        {
            // The argument is ignored and the result is always null, so any return value of a
            // method queued with BeginInvoke cannot be obtained here.
            return null;
        }

        /// <inheritdoc />
        public object Invoke( Delegate method, object[] args )
        {
            // The call blocks until the frame's invoker returns, and its return value is passed
            // back unchanged.
            return mInvoker.Invoke( method, args );
        }

    }
}
