/*
 * Keeps the device's channels in a list and exposes them, COM-visible, through the FDT channel
 * collection interfaces. When a device type is set, OnSetDevice calls the OnBuildChannels hook,
 * which a subclass can use to fill the list through Add. FDT lookups come through get_Item, either
 * by channel reference string or by 1-based number. Communication state changes are passed on to
 * every channel.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Jigfdt.Fdt100;
using Ixmetia.DTMKit.FDT;
using Ixmetia.DTMKit.Engine.Channel;

namespace Ixmetia.DTMKit.Engine
{
    [ComVisible(true)]
    [Guid("E280A78E-ADE3-4368-B88C-EDA8ABBFBCA9")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ProgId("DTMKit.Channels")]
	public class Channels : Handler, IDtmChannel, IFdtChannelCollection, IEnumerable
	{
		/// <summary>
		/// Backing list in insertion order; Get, List, enumeration and the 1-based get_Item all
		/// index into it.
		/// </summary>
		System.Collections.Generic.List<Channel.Channel> mChannels;
		
		public Channels(DTMBObase bo):base(bo)
		{
			mChannels = new List<Engine.Channel.Channel>();
		}

		public override bool OnSetDevice(DTMDeviceType _devicetype)
		{
			OnBuildChannels();
			return true;
		}

        #region IFdtChannelCollection Member
        public int Count
        {
            get
            {
                return mChannels.Count;
            }
        }
        #endregion

		#region internal use
		public bool Add(Ixmetia.DTMKit.Engine.Channel.Channel chan)
		{
			mChannels.Add(chan);
			return true;
		}
		public Ixmetia.DTMKit.Engine.Channel.Channel Get(int index)
		{
			return mChannels[index];
		}
		/// <summary>
		/// Returns the live list, so changes made through it change this collection.
		/// </summary>
		public IList<Ixmetia.DTMKit.Engine.Channel.Channel> List
		{
		    get
		    {
		    	return mChannels;
		    }
		}
		/// <summary>
		/// True as soon as any channel that is a CommunicationChannel reports an online child DTM;
		/// other channel types are skipped.
		/// </summary>
		public bool IsChildDtmOnline
		{
			get
			{
				foreach(Channel.Channel chan in mChannels)
				{
					CommunicationChannel ch = chan as CommunicationChannel;
					if((ch != null) && (ch.IsChildDtmOnline))
					{
						return true;
					}
				}
				return false;
			}
		}
		protected virtual bool OnBuildChannels()
		{
			return true;
		}
		public override bool OnIFdtCommunicationChanged(bool onoff)
		{
			foreach(Channel.Channel chan in mChannels)
			{
				chan.OnIFdtCommunicationChanged(onoff);
			}
			return true;
		}
		#endregion

        #region IDtmChannel member

        IFdtChannelCollection IDtmChannel.GetChannels()
        {
            return this;
        }

        /// <summary>
        /// A string is matched against ChanRef with case-sensitive Equals, and null is returned
        /// when nothing matches. Anything else is cast to int and taken as 1-based, so 1 returns
        /// element 0. A failed cast or an out-of-range number throws, is logged and yields null.
        /// </summary>
        IFdtChannel IFdtChannelCollection.get_Item(ref object item)
        {
            try
            {
                if (item is string)
                {
                    string sChanRef = (string)item;
                    foreach (Channel.Channel chan in this)
                    {
                        if (chan.ChanRef.Equals(sChanRef))
                            return chan;
                    }
                    return null; 
                }
                else
                {
                    int iChanNr = (int)(item);
                    return Get(--iChanNr);
                }
            }
            catch (System.Exception ex)
            {
                string sErrDesc = string.Format("Error on trying to get IFdtChannel with index={0} from channels collection.", item);
                BO.Kernel.ErrorLogger.Error(sErrDesc, ex);
                return null;
            }
        }

        int IFdtChannelCollection.Count
        {
            get { return this.mChannels.Count; }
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
