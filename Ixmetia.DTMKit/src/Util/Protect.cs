/*
 * Scoped lock: constructing Protect enters the monitor and disposing it exits, so a using block
 * around Protector.Protect holds the lock for the block's body.
 */
using System;
using System.Collections;
using System.Threading;

namespace Ixmetia.DTMKit.Util
{
	public class Protect : IDisposable
	{
	    private object mMonitor;
	    private static Hashtable mOwnerThread = new Hashtable();
        internal Protect(object monitor)
		{
			mMonitor = monitor;
			Monitor.Enter(mMonitor);
		}
		
        void IDisposable.Dispose()
		{
			Monitor.Exit(mMonitor);
		}
	}

	public class Protector
	{
		private object mMonitor;

		public Protector()
		{
			mMonitor = new object();
		}

		public Protector(object o)
		{
			mMonitor = o;
		}

		public Protector(Protector other)
		{
			mMonitor = other.mMonitor;
		}

		/// <summary>
		/// Each read enters the monitor immediately, so the returned object must be disposed
		/// exactly once, on the same thread, to release it.
		/// </summary>
		public Protect Protect
		{
			get
			{
				return new Protect(mMonitor);
			}
		}
	}
}
