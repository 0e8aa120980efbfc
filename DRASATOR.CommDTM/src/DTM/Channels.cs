/*
 * Sets up this communication DTM's two channels and exposes automatic-scan and channel-service
 * entry points that all go through one channel selection manager. OnBuildChannels adds the
 * pump-drive channel, then the pump-control channel, and only afterwards creates the selection
 * manager, so anything that reads mChannelSelectionManager relies on the channels having been
 * built. OnSetDevice lets the base apply the device type before every channel builds its transport
 * handler group and parameters. Scan state, device connection, firmware manager and device table
 * are all answered by the channel the manager has selected or detected.
 */
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.Engine;
using Ixmetia.DTMKit.Engine.Channel;
using DRASATOR.CommDTM.PumpDrive.Communication;
using DRASATOR.CommDTM.PumpControl.Communication;
using DRASATOR.IDTMLib.Channels;
using Ixmetia.IDTMKitRemote.Kernel;
using System.Runtime.InteropServices;
using DRASATOR.IDTMLib.DeviceInformation;
using DRASATOR.CommDTM.ServiceM.Firmware;

namespace DRASATOR.CommDTM.DTM
{
    [ComVisible(true)]
    public class Channels : DTMLib.Channels, DRASATOR.IDTMLib.AutomaticScan.IAutomaticScan3, DRASATOR.IDTMLib.DeviceInformation.IChannelServices
    {
        public Channels(DTMBObase bo)
            : base(bo)
        {
        }

        /// <summary>
        /// The base result is returned unchanged; transport handler parameters are created even
        /// when the base reports failure.
        /// </summary>
        public override bool OnSetDevice(Ixmetia.DTMKit.FDT.DTMDeviceType _devicetype)
        {
            bool success = base.OnSetDevice(_devicetype);
            CreateTransportHandlerParameters();
            return success;
        }

        private void CreateTransportHandlerParameters()
        {
            // Each channel in the list must be a DTMLib CommunicationChannel, or the cast throws.
            foreach (Ixmetia.DTMKit.Engine.Channel.Channel channel in List)
                ((DRASATOR.DTMLib.CommunicationChannel)channel).CreateTransportHandlerGroupAndParameters();
        }

        protected override bool OnBuildChannels()
        {
            // The order of the Add calls fixes the channels' positions in the list: the pump-drive
            // channel goes in first, the pump-control channel second.
            var highLevelChannel = new PumpDrive.Communication.Channel((DRASATOR.DTMLib.Engine.Kernel)this.BO.Kernel, this);
            highLevelChannel.ChanRef = ChannelConfig.HighLevelChannelName;
            Add(highLevelChannel);

            var lowLevelChannel = new PumpControl.Communication.Channel(this.BO.Kernel, this);
            lowLevelChannel.ChanRef = ChannelConfig.LowLevelChannelName;
            Add(lowLevelChannel);

            // Created last, after both channels are in the list it works over.
            mChannelSelectionManager = new DTMLib.ChannelSelectionManager(BO, this);
            return true;
        }

        public override bool OnIFdtCommunicationChanged(bool onoff)
        {
            // Needs OnBuildChannels to have run, because the manager is not null-checked here.
            return mChannelSelectionManager.OnlineStateChanged(onoff, true);
        }

        #region DRASATOR.IDTMLib.AutomaticScan.IAutomaticScan3 Members
        bool DRASATOR.IDTMLib.AutomaticScan.IAutomaticScan.BuildTopology()
        {
            return ((DTMLib.TopologyManager)BO.Kernel.TopologyManager).BuildTopology();
        }

        bool DRASATOR.IDTMLib.AutomaticScan.IAutomaticScan.DeviceConnected
        {
            get
            {
                // Before the channels are built there is no manager, so the device counts as not
                // connected.
                if (mChannelSelectionManager != null)
                {
                    // The result is also false when the active channel is not a CommDTM
                    // Communication.Channel or has no device table yet.
                    var detectedChannel = mChannelSelectionManager.GetActiveChannel() as DRASATOR.CommDTM.Communication.Channel;
                    if (detectedChannel != null && detectedChannel.DeviceTable != null)
                        return detectedChannel.DeviceTable.DeviceConnected;
                }

                return false;
            }
        }

        bool mIsAutomaticScanActive = false;
        bool DRASATOR.IDTMLib.AutomaticScan.IAutomaticScan2.IsAutomaticScanActive
        {
            get { return mIsAutomaticScanActive; }
            set
            {
                mIsAutomaticScanActive = value;
                // A value set before OnBuildChannels is kept only here; the manager created later
                // does not receive it.
                if (mChannelSelectionManager != null)
                    mChannelSelectionManager.IsAutomaticScanActive = value;
            }
        }

        void DRASATOR.IDTMLib.AutomaticScan.IAutomaticScan2.SetPingInformation(PingInformation pingInformation)
        {
            if (mChannelSelectionManager != null)
                mChannelSelectionManager.SetPingInformationOfExtensionPlugIn(pingInformation);
        }

        string DRASATOR.IDTMLib.AutomaticScan.IAutomaticScan3.COMPort
        {
            get
            {
                // This is the same parameter that DTM.GetComPort reads.
                return ((IBO)BO).Parameters.GetParameter(0, 1).ProjectValue;
            }
            set
            {
                var comportParameter = ((IBO)BO).Parameters.GetParameter(0, 1);
                // Assigns only when the value actually changes.
                if (value != comportParameter.ProjectValue)
                    comportParameter.ProjectValue = value;
            }
        }

        #endregion

        #region DRASATOR.IDTMLib.DeviceInformation.IChannelServices Members

        object DRASATOR.IDTMLib.DeviceInformation.IChannelServices.GetFirmwareManager()
        {
            // The detected channel must implement IChannelCommDtm; the result is null while
            // nothing has been detected.
            if (mChannelSelectionManager.DetectedChannel != null)
                return ((IChannelCommDtm)mChannelSelectionManager.DetectedChannel).GetFirmwareManager();

            return null;
        }

        IDevices IChannelServices.GetDeviceTable()
        {
            if (mChannelSelectionManager.DetectedChannel != null)
                return mChannelSelectionManager.DetectedChannel.GetDeviceTable();
            return null;
        }

        #endregion
    }
}
