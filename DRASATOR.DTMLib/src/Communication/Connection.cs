/*
 * Adds a settable Pending flag to the base channel connection; the constructor only passes its
 * three arguments to the base.
 */
using Jigfdt.Fdt100;
using Ixmetia.DTMKit.Engine.Channel;

namespace DRASATOR.DTMLib.Communication
{
	public class Connection: Ixmetia.DTMKit.Engine.Channel.Connection
	{
        private bool pending;
		public Connection(IFdtCommunicationEvents cb, string invokeId, string uuid)
			: base(cb, invokeId, uuid)
		{
			
		}

        public bool Pending
        {
            get { return pending; }
            set { pending = value; }
        }
	}

}
