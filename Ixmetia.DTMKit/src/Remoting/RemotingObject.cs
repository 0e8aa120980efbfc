using System;
using System.Collections;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Http;
using System.Runtime.Serialization.Formatters;
using System.Runtime.InteropServices;

namespace Ixmetia.DTMKit.Remoting
{
	/// <summary>
	/// All DTM Kit objects that are required for Remoting should inherit from this class
	/// </summary>
	/// <exclude />
	[ComVisible(true)]
	public abstract class RemotingObject : MarshalByRefObject
	{
		// mRemoteChannel --> Remote channel with remote objects
		private static HttpChannel mRemoteChannel = null;

		public RemotingObject()
		{
		}

		/// <summary>
		/// Returns a lifetime service object to control the lifetime policy for this instance
		/// </summary>
		/// <returns></returns>
		public override object InitializeLifetimeService() 
		{
			// A null lease means remote references never expire. The object lives until it is
			// disconnected or the process ends.
			return null;
		}

		/// <exclude />
		protected void RegisterRemotingServer()
		{
			try 
			{
				// Only the first call registers the channel and publishes this instance under
				// "DTMKit.soap". Later calls do nothing.
				if (mRemoteChannel == null)
				{
					SoapServerFormatterSinkProvider lServerProv = new SoapServerFormatterSinkProvider();
					lServerProv.TypeFilterLevel = TypeFilterLevel.Low;

					IDictionary lProps = new Hashtable();
					// Port "0" lets the system choose a free port.
					lProps["port"]="0";
					mRemoteChannel = new HttpChannel(lProps, null, lServerProv);

					ChannelServices.RegisterChannel(mRemoteChannel);
					RemotingServices.Marshal(this, "DTMKit.soap");
				}
			}
			catch (Exception)
			{
			}
		}
	}
}
