/*
 * Extends the kit's topology manager with topology-building helpers bound to the business object's
 * kernel and its channels. BuildTopology runs a scan through the active channel. Unless an
 * automatic scan already controls the online state, it switches the channel selection offline,
 * online and offline again around that scan. HackedBuildTopology creates a child DTM of a fixed
 * device type at address 0 and releases it at once. GetActiveChannelOfCommDtm reads the active
 * channel from the root DTM's own channels.
 */
using DRASATOR.IDTMLib.AutomaticScan;
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.Engine;
using Ixmetia.DTMKit.FDT;
using System;

namespace DRASATOR.DTMLib
{
    public class TopologyManager : Ixmetia.DTMKit.Engine.TopologyManager
    {
        private DTMBObase mBO;
        private Channels mChannels;

        public TopologyManager(DTMBObase bo)
            : base(bo)
        {
            mBO = bo;
            // The cast yields null when the configuration's channels are of another type, and
            // BuildTopology needs this field non-null.
            mChannels = bo.Kernel.Configuration.Channels as Channels;
        }

        /// <summary>
        /// Describes the child created by HackedBuildTopology: one bus category that is required
        /// and not provided, one language id and fixed version data.
        /// </summary>
        private DTMDeviceType GetDeviceType()
        {
            DTMDeviceType dtmdevicetype = new DTMDeviceType();

            dtmdevicetype.BusCategories = new BusCategory[1];
            dtmdevicetype.BusCategories[0] = new BusCategory();
            dtmdevicetype.BusCategories[0].name = "DRASATOR Serviceprotocol";
            dtmdevicetype.BusCategories[0].guid = new Guid("1ef31673-9cf6-467b-b909-94bb306b4874");
            dtmdevicetype.BusCategories[0].required = true;
            dtmdevicetype.BusCategories[0].provided = false;
            dtmdevicetype.LanguageIDs = new int[] { 1131 };
            dtmdevicetype.VersionInformation = new VersionInformation();
            dtmdevicetype.VersionInformation.name = "DRASATOR PumpDrive Eco 2.0 DTM";
            dtmdevicetype.VersionInformation.vendor = "DRASATOR";
            dtmdevicetype.VersionInformation.Date = new DateTime(2015, 3, 18);
            dtmdevicetype.VersionInformation.version = "0.0.0.1";

            return dtmdevicetype;
        }

        public bool HackedBuildTopology()
        {
            DTMDeviceType dtmType = GetDeviceType();
            int address = 0;
            string tag;
            // A non-null result means the child was created, and its tag then releases that DTM
            // again at once. The method returns true whether or not creation succeeded.
            if (mBO.Kernel.TopologyManager.CreateChild(dtmType, address, out tag) != null)
            {
                mBO.Kernel.TopologyManager.ReleaseDtmForSystemTag(tag);
            }

            return true;
        }

        /// <summary>
        /// The channel the comm DTM at the root of the topology uses now; null when the root is no
        /// comm DTM of this library.
        /// </summary>
        public CommunicationChannel GetActiveChannelOfCommDtm()
        {
            // A null at any step (no root node, a root that is not an IDtmChannel, or channels of
            // another type) carries through the null-conditional operators to a null result.
            var channels = (GetRootDtmNode()?.Dtm as Jigfdt.Fdt100.IDtmChannel)?.GetChannels() as Channels;
            return channels?.ChannelSelectionManager.GetActiveChannel();
        }

        public bool BuildTopology()
        {
            bool onlineScanOK = false;
            // The selection is first forced offline, so the next call goes online from the offline
            // state. If going online fails, the method returns false without scanning.
            if (!mChannels.ChannelSelectionManager.IsAutomaticScanActive)
            {
                mChannels.ChannelSelectionManager.OnlineStateChanged(false, true);
                if (!mChannels.ChannelSelectionManager.OnlineStateChanged(true, true))
                {
                    return false;
                }
            }

            // onlineScanOK stays false when there is no active channel or it does not implement
            // IAutomaticScan, so the method then reports failure.
            CommunicationChannel activeChannel = mChannels.ChannelSelectionManager.GetActiveChannel();
            if (activeChannel != null)
            {
                IAutomaticScan iscan = activeChannel as IAutomaticScan;
                if (iscan != null)
                {
                    onlineScanOK = iscan.BuildTopology();
                }
            }

            if (!mChannels.ChannelSelectionManager.IsAutomaticScanActive)
            {
                // The offline call is evaluated first, so it runs even after a failed scan. Both
                // must succeed: a successful scan with a failed offline switch gives false.
                return mChannels.ChannelSelectionManager.OnlineStateChanged(false, true) && onlineScanOK;
            }
            else
            {
                return onlineScanOK;
            }

        }
    }
}
