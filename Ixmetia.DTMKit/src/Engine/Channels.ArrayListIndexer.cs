/*
 * Holds a DTM's channels in an ArrayList and exposes them through both a typed API and the COM
 * channel-collection interfaces. Setting the device type calls OnBuildChannels, which a subclass
 * overrides to fill the list through Add. Communication changes are passed on to every channel.
 * COM lookups accept either a channel reference name or a 1-based index.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Jigfdt.Fdt100;
using Ixmetia.DTMKit.FDT;
using Ixmetia.DTMKit.Engine.Channel;
using Ixmetia.DTMKit.Controls.Parameter;
using Channel = Ixmetia.DTMKit.Engine.Channel.Channel;
using Ixmetia.ProtocolContract;
using Ixmetia.IDTMKit;
using Ixmetia.DTMKit.Communication;
using Ixmetia.DTMKit.DeviceDescription;
using System.Collections;




namespace Ixmetia.DTMKit.Engine
{
	[ComVisible(true)]
	[ProgId("DTMKit.Channels")]
	[Guid("E280A78E-ADE3-4368-B88C-EDA8ABBFBCA9")]
	[ClassInterface(ClassInterfaceType.AutoDual)]
	public class Channels: Handler,IDtmChannel, IFdtChannelCollection, System.Collections.IEnumerable
	{
		public Channels(DTMBObase bo): base ( bo )
		{
			// The list starts empty and is filled only through Add.
			mChannels = new ArrayList();
		}
		#region Funktionen
		public override bool OnSetDevice(DTMDeviceType _devicetype)
		{
			// This returns true even when the build reports failure.
			OnBuildChannels();
			return true;
		}
		#endregion

		#region Eigenschaften
		public int Count
		{
			get
			{
				return mChannels.Count;
			}
		}

		/// <summary>
		/// Duplicates and null are accepted, and the result is always true.
		/// </summary>
		public bool Add( Channel chan )
		{
			mChannels.Add( chan );
			return true;
		}

		/// <summary>
		/// The index is 0-based. An index outside the list throws instead of returning null.
		/// </summary>
		public Channel Get( int index )
		{
			return (Channel) mChannels[ index ];
		}

		public System.Collections.IEnumerable List
		{
			get
			{
				return mChannels;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this instance is child DTM online.
		/// </summary>
		/// <value>
		/// <c>true</c> if this instance is child DTM online; otherwise, <c>false</c>.
		/// </value>
		public bool IsChildDtmOnline
		{
			// This returns true as soon as one CommunicationChannel child is online. Channels of
			// other types are skipped, and an empty list gives false.
			get
			{
				foreach (Channel chan in mChannels)
				{
					var comChannel = chan as CommunicationChannel;
					if (comChannel != null)
					{
						if (comChannel.IsChildDtmOnline)
						{
							return true;
						}
					}
				}
				return false;
			}
		}

		#endregion
        #region virtuelle Funktionen

		protected virtual bool OnBuildChannels()
		{
			return true;
		}

		/// <summary>
		/// Channels are notified in the order they were added.
		/// </summary>
		public override bool OnIFdtCommunicationChanged( bool onoff)
		{
			foreach (Channel chan in mChannels)
			{
				chan.OnIFdtCommunicationChanged(onoff);
			}
			return true;
		}

		#endregion

		#region COM interfaces implementation

		[ComVisible(false)]
		IFdtChannelCollection IDtmChannel.GetChannels()
		{
			// The same object serves as the channel collection, so it shares the list.
			return this;
		}


		[ComVisible(false)]
		IFdtChannel IFdtChannelCollection.this[Object item]
		{
			get
			{
				try
				{
					// A string is matched against each channel's ChanRef, and the first match
					// wins.
					string name = item as string;
					if (name != null)
					{
						// get by name
						foreach (Channel chan in this)
						{
							if (chan.ChanRef.Equals(name))
								return chan;
						}
						return null;
					}

					// get by index
					int i = (int)item;
					return Get(--i);
				}
				catch { }
				return null;
			}

		}
		[ComVisible(false)]
		int IFdtChannelCollection.Count
		{
			get
			{
				return mChannels.Count;
			}
		}

		[ComVisible(false)]
		IEnumerator IFdtChannelCollection.GetEnumerator()
		{
			return List.GetEnumerator();
		}

		#endregion


		#region IEnumerable Members

		/// <summary>
		/// Enumerating yields the channels in the order they were added.
		/// </summary>
		public System.Collections.IEnumerator GetEnumerator()
		{
			return this.List.GetEnumerator();
		}

		#endregion
	} // Channels
}
