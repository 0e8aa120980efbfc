/*
 * Base for queued device jobs; Done receives the reply, and WaitAfter defaults to zero.
 */
using System;

using Ixmetia.DTMKit.XML;

namespace Ixmetia.DTMKit.Engine.Channel
{
	public abstract class DeviceJob
	{
	    public TimeSpan WaitAfter = new TimeSpan(0);

        protected DeviceJob()
		{
		}

		public abstract void Done(string reply);
	}
}
