using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using Jigfdt.Fdt100;

using Ixmetia.DTMKit.Engine.Channel;
using Ixmetia.DTMKit.FDT;

namespace Ixmetia.DTMKit.Engine
{
	/// <exclude />
	[ComVisible(true)]
	[Guid("E280A78E-ADE3-4368-B88C-EDA8ABBFBCA9")]
	[ClassInterface(ClassInterfaceType.AutoDual)]
	[ProgId("DTMKit.Channels")]
	public class Channels : Handler, IDtmChannel, IFdtChannelCollection, IEnumerable
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="Channels"/> class.
		/// </summary>
		/// <param name="bo">The bo.</param>
		public Channels(DTMBObase bo)
			: base(bo)
		{
			mChannels = new ArrayList();
		}

		/// <summary>
		/// Called when base DTM's mode changes.
		/// </summary>
		/// <param name="_devicetype">The device type.</param>
		public override bool OnSetDevice(DTMDeviceType _devicetype)
		{
			// Every device type change triggers a rebuild, but existing entries are not cleared
			// here, and the base hook adds nothing.
			OnBuildChannels();

			return true;
		}

		/// <summary>
		/// Gets the count.
		/// </summary>
		/// <value>
		/// The count.
		/// </value>
		public int Count
		{
			get
			{
				return mChannels.Count;
			}
		}

		/// <summary>
		/// Add a channel.
		/// </summary>
		/// <param name="chan">Channel.</param>
		public bool Add(Channel.Channel chan)
		{

			// Duplicates are not rejected, and the result is always true.
			mChannels.Add(chan);

			return true;
		}

		/// <summary>
		/// Get a specific channel.
		/// </summary>
		/// <param name="index">Index of the channel.</param>
		/// <returns>Channel.</returns>
		public Channel.Channel Get(int index)
		{
			// Index is 0-based; outside 0..Count-1 this throws ArgumentOutOfRangeException.
			return (Channel.Channel)mChannels[index];
		}

		/// <summary>
		/// Gets the list of all channels.
		/// </summary>
		/// <value>
		/// The list.
		/// </value>
		public IEnumerable List
		{
			get
			{
				// Hands out the backing list itself, not a copy.
				return mChannels;
			}
		}

		/// <summary>
		/// Gets a value indicating whether [is child DTM online].
		/// </summary>
		/// <value>
		///   <c>true</c> if [is child DTM online]; otherwise, <c>false</c>.
		/// </value>
		public bool IsChildDtmOnline
		{
			get
			{
				// Channels that are not communication channels are skipped. True as soon as any
				// one reports an online child DTM.
				foreach (Channel.Channel chann in mChannels)
				{
					CommunicationChannel commchann = chann as CommunicationChannel;
					if (commchann != null)
					{
						if (commchann.IsChildDtmOnline)
						{
							return true;
						}
					}
				}

				return false;
			}
		}

		/// <summary>
		/// Called when the DTM needs to build a list of channels.
		/// NOTE: Communication channels should override this
		/// </summary>
		protected virtual bool OnBuildChannels()
		{
			return true;
		}

		/// <summary>
		/// Toggles the communication mode.
		/// </summary>
		/// <param name="onoff">On/Off.</param>
		/// <returns></returns>
		public override bool OnIFdtCommunicationChanged(bool onoff)
		{
			foreach (Channel.Channel chann in mChannels)
			{
				chann.OnIFdtCommunicationChanged(onoff);
			}

			return true;
		}

		IFdtChannelCollection IDtmChannel.GetChannels()
		{
			return this;
		}

		#region Implementation of IFdtChannelCollection

		IFdtChannel IFdtChannelCollection.get_Item(ref object item)
		{
			try
			{
				string Id = item as string;
				// A string item is matched against ChanRef only. If nothing matches, null is
				// returned without falling through to the index path.
				if (Id != null)
				{
					foreach (Channel.Channel channel in this)
					{
						if (channel.ChanRef.Equals(Id))
						{
							return channel;
						}
					}
					return null;
				}

				// Numeric items are 1-based, so item 1 maps to Get(0). A boxed non-int value fails
				// the unboxing cast and ends in the catch below.
				int index = (int)item;
				return Get(index - 1);
			}
			catch (System.Exception ex)
			{
				// Any failure, including an out-of-range index, is logged and yields null instead
				// of reaching the caller.
				string error = string.Format("Error on trying to get IFdtChannel with index={0} from channels collection.", item);
				BO.Kernel.ErrorLogger.Error(error, ex);
				return null;
			}
		}

		int IFdtChannelCollection.Count
		{
			get
			{
				return mChannels.Count;
			}
		}

		IEnumerator IFdtChannelCollection.GetEnumerator()
		{
			return this.List.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.List.GetEnumerator();
		}
		#endregion
	}
}
