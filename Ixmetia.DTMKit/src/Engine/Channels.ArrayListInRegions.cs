/*
 * Holds a device's channels in a list and exposes them to FDT clients as a COM-visible channel
 * collection. Setting the device calls the virtual OnBuildChannels hook, which derived classes
 * override to fill the list through Add. Lookups through the FDT interface accept either a channel
 * reference string or a 1-based index. Communication state changes are forwarded to every channel.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using Jigfdt.Fdt100;

using Ixmetia.DTMKit.BusinessObject;
using Ixmetia.DTMKit.GUI;

using BO.Kernel;

using Ixmetia.DTMKit.FDT;
using System.Collections;


namespace Ixmetia.DTMKit.Engine
{
    /// <summary>
    /// AutoDual exposes a dual class interface, so changing public members or their order changes
    /// the COM layout clients bind to.
    /// </summary>
    [ProgId("DTMKit.Channels"),
    Guid("E280A78E-ADE3-4368-B88C-EDA8ABBFBCA9"),
    ClassInterface(ClassInterfaceType.AutoDual),
    ComVisible(true)]
    public class Channels : Handler, IDtmChannel, IFdtChannelCollection, IEnumerable
    {
        public Channels(DTMBObase bo)
            : base(bo)
        {
            this.mChannels = new System.Collections.ArrayList();
        }

        #region Handler

        /// <summary>
        /// The device type argument is ignored; every call runs the build hook and reports success.
        /// </summary>
        public override bool OnSetDevice(DTMDeviceType _devicetype)
        {
            OnBuildChannels();
            return true;
        }

        #endregion

        #region IDtmChannel

        IFdtChannelCollection IDtmChannel.GetChannels()
        {
            return this;
        }

        #endregion

        #region IFdtChannelCollection

        int IFdtChannelCollection.Count
        {
            get
            {
                return mChannels.Count;
            }
        }

        /// <summary>
        /// Any failure, such as a non-integer item or an index out of range, is logged and returns
        /// null instead of throwing to the COM caller.
        /// </summary>
        IFdtChannel IFdtChannelCollection.get_Item(ref object item)
        {
            try
            {
                if (item is string)
                {
                    // The first channel whose ChanRef equals the string wins; no match returns
                    // null.
                    foreach (Channel.Channel chanitem in this)
                    {
                        if (chanitem.ChanRef.Equals(item))
                            return chanitem;
                    }

                    return null;
                }

                // Unboxing needs a boxed int exactly; a boxed short or double throws and falls
                // into the catch below.
                int iIndex = (int)item;
                // FDT item 1 maps to list position 0.
                return Get(iIndex - 1); // fdt index start is 1
            }
            catch (Exception ex)
            {
                string str = string.Format("Error on trying to get IFdtChannel with index={0} from channels collection.", item);
                ErrorLogger.Error(str, ex);
                return null;
            }
        }

        IEnumerator IFdtChannelCollection.GetEnumerator()
        {
            return this.List.GetEnumerator();
        }

        #endregion

        #region IEnumerable

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.List.GetEnumerator();
        }

        #endregion

        #region Enumberable Method

        public int Count
        {
            get { return mChannels.Count; }
        }

        /// <summary>
        /// No duplicate check is made; the same channel can be added twice.
        /// </summary>
        public bool Add(Channel.Channel chan)
        {
            mChannels.Add(chan);
            return true;
        }

        public Channel.Channel Get(int index)
        {
            return (Channel.Channel)this.mChannels[index];
        }

        public IEnumerable List
        {
            get { return mChannels; }
        }

        public bool IsChildDtmOnline
        {
            get
            {
                // Only communication channels are checked; an empty list yields false.
                foreach (Channel.Channel chan in mChannels)
                {
                    Channel.CommunicationChannel commchan = chan as Channel.CommunicationChannel;
                    if (commchan != null && commchan.IsChildDtmOnline)
                        return true;
                }

                return false;
            }
        }

        /// <summary>
        /// 加载设备通道
        /// </summary>
        protected virtual bool OnBuildChannels()
        {
            // The base builds nothing, leaving the list unchanged.
            return true;
        }

        #endregion

        /// <summary>
        /// 通讯线路断开事件处理
        /// </summary>
        /// <param name="onoff"></param>
        /// <returns></returns>
        public override bool OnIFdtCommunicationChanged(bool onoff)
        {
            // Every entry is cast to Channel, so the list must hold only Channel objects.
            foreach (var item in this.mChannels)
            {
                //默认模拟通道时，也会产生联机、断开事件
                ((Channel.Channel)item).OnIFdtCommunicationChanged(onoff);
            }

            return true;
        }
    }
}
