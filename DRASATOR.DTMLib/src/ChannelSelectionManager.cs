/*
 * Decides which of two communication channels, the high-level one and the pump-control one found
 * at the indexes given by Config, is active, and takes the program online and offline over it.
 * Going online pings the high-level channel first and the pump-control channel second. The first
 * channel that answers is kept in mDetectedChannel, the configured COM port is checked when that
 * channel's transport needs one, and the channel is then opened. The active channel is the one
 * holding child DTMs, or the detected channel when neither holds any, and each change of it raises
 * ActiveChannelChanged with its list index. Device family comes from the single child DTM in the
 * topology, or, online, from the detected device's identification.
 */
using DRASATOR.IDTMLib.DeviceInformation;
using System;
using System.Collections.Generic;
using Ixmetia.Common.Localization;
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.DTMKit.Engine;
using Ixmetia.DTMKit.Engine.Channel;
using Ixmetia.DTMKit.Trace;
using DRASATOR.IDTMLib;
using DRASATOR.DTMLib.DeviceTypes;

namespace DRASATOR.DTMLib
{
    public class ChannelSelectionManager : IChannelSelectionManager
    {
        DTMBObase mBO;
        ILocalizationManager mLocalization;
        IList<Channel> mChannelsList;
        ParameterDataSet mCommDTMDataSet;
        /// <summary>
        /// Parameter fetched by identifier 1 from the comm DTM's parameter manager; its display
        /// value is the COM port name. It stays null, like mCommDTMDataSet, when the kernel's
        /// parameters are not a Drivers.Parameters instance.
        /// </summary>
        Ixmetia.DTMKit.DeviceDescription.Parameter mComportParameter;
        /// <summary>
        /// Channel that answered the last ping when going online. Going offline clears it only once
        /// its IO job manager has closed or was already closed, so a failed close leaves it set for
        /// another attempt.
        /// </summary>
        CommunicationChannel mDetectedChannel;
        /// <summary>
        /// Last channel reported through ActiveChannelChanged, so the event is raised only when the
        /// channel really changes.
        /// </summary>
        CommunicationChannel mLastActiveChannel;
        KitLogger mIOLogger;
        Channels mChannels;
        /// <summary>
        /// Ping input supplied from outside and used only while IsAutomaticScanActive is true.
        /// </summary>
        IDTMLib.DeviceInformation.PingInformation mPingInformationOfExtensionPlugIn;
        /// <summary>
        /// Ping information passed by reference through the last detection;
        /// DetectedDeviceProtocolType reads the protocol type from it.
        /// </summary>
        IDTMLib.DeviceInformation.PingInformation _pingInformation;

        /// <summary>
        /// When true, pings reuse the plug-in's ping information, finding no device raises no
        /// error, and an unavailable COM port is only logged instead of shown in a warning dialog.
        /// </summary>
        public bool IsAutomaticScanActive { get; set; }

        public void SetPingInformationOfExtensionPlugIn(IDTMLib.DeviceInformation.PingInformation pingInformation)
        {
            mPingInformationOfExtensionPlugIn = pingInformation;
        }

        /// <summary>
        /// Set from the ping information only when neither channel answers a ping.
        /// </summary>
        private string mSearchConnectedTransporHandlerSummary = "";

        public ChannelSelectionManager(DTMBObase bo, Channels channels)
        {
            mBO = bo;
            mChannels = channels;
            mIOLogger = bo.Kernel.GetLogger(Config.IOResultsLoggerName);
            mLocalization = bo.Kernel.Localization;
            // Positions in this list are the channel indexes used throughout, including the value
            // sent with ActiveChannelChanged.
            mChannelsList = mChannels.List;
            Drivers.Parameters paramsetCommDTMOfQuanevel = mBO.Kernel.Configuration.Parameters as Drivers.Parameters;
            if (paramsetCommDTMOfQuanevel != null)
            {
                mCommDTMDataSet = paramsetCommDTMOfQuanevel.Manager.InstanceDataSet;
                uint comportIdent = 1;
                mComportParameter = paramsetCommDTMOfQuanevel.Manager.GetParameter(comportIdent);
            }
        }

        /// <summary>
        /// True only when the index is inside the list, the entry there is a CommunicationChannel,
        /// and its DtmChildList has at least one entry.
        /// </summary>
        private bool HasChannelChildDtms(int channelIndex)
        {
            if (channelIndex < mChannelsList.Count)
            {
                CommunicationChannel communicationChannel = mChannelsList[channelIndex] as CommunicationChannel;
                if (communicationChannel != null && communicationChannel.DtmChildList != null && communicationChannel.DtmChildList.Length > 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Prefers the channel that holds child DTMs. When neither holds any, it returns the
        /// detected channel and raises no event. Otherwise it reports the result, which may be
        /// null, through SetLastActiveChannel.
        /// </summary>
        public CommunicationChannel GetActiveChannel()
        {
            CommunicationChannel activeChannel = GetChannelWithChildDtm();
            if (activeChannel == null && mDetectedChannel != null)
            {
                return mDetectedChannel;
            }
            SetLastActiveChannel(activeChannel);
            return activeChannel;
        }

        /// <summary>
        /// The high-level channel is checked first, so it wins when both channels hold child DTMs.
        /// </summary>
        private CommunicationChannel GetChannelWithChildDtm()
        {
            if (HasChannelChildDtms(Config.HIGHLEVEL_CHANNEL_INDEX))
            {
                return (CommunicationChannel)mChannelsList[Config.HIGHLEVEL_CHANNEL_INDEX];
            }
            if (HasChannelChildDtms(Config.PUMP_CONTROL_CHANNEL_INDEX))
            {
                return (CommunicationChannel)mChannelsList[Config.PUMP_CONTROL_CHANNEL_INDEX];
            }
            return null;
        }

        /// <summary>
        /// Example: a change from null to the high-level channel raises the event with
        /// HIGHLEVEL_CHANNEL_INDEX, and a repeat call with the same channel raises nothing. A
        /// change to null raises it with -1.
        /// </summary>
        private void SetLastActiveChannel(CommunicationChannel activeChannel)
        {
            if (mLastActiveChannel != activeChannel)
            {
                int activeChannelIndex = GetChannelIndex(activeChannel);
                OnActiveChannelChanged(activeChannelIndex);
                mLastActiveChannel = activeChannel;
            }
        }

        /// <summary>
        /// Online, a channel is opened only if it needs no COM port or its port is available. A
        /// detected channel that is not the active one still opens, but an error about the wrong
        /// device family is reported first. Offline, the IO job manager is closed. Both paths end
        /// by notifying the kernel's functions and reporting mDetectedChannel as the active
        /// channel.
        /// </summary>
        public bool OnlineStateChanged(bool goingOnline, bool buildDeviceTable = true)
        {
            bool result = false;
            if (goingOnline)
            {
                mDetectedChannel = GetChannelWithConnectedDevice();
                string definedCOMPort = "";
                // A null detected channel needs no port, so this branch is also taken when nothing
                // answered. definedCOMPort is filled only when a port is needed.
                if ((IsComportNeeded(mDetectedChannel) && IsDefinedCOMPortAvailable(out definedCOMPort)) || !IsComportNeeded(mDetectedChannel))
                {
                    if (mDetectedChannel != null)
                    {
                        // GetActiveChannel may itself raise ActiveChannelChanged. It equals the
                        // detected channel when that channel holds the child DTMs, or when no
                        // channel holds any.
                        if (mDetectedChannel == GetActiveChannel())
                        {
                            mDetectedChannel.Init();
                            result = mDetectedChannel.Open(buildDeviceTable, false);
                        }
                        else
                        {
                            mBO.Kernel.OnError(mLocalization.GetResString(Config.DefaultResource + "ERR_TEXT_WRONG_DEVICE_FAMILY_CONNECTED"));
                            result = mDetectedChannel.Open(buildDeviceTable, true);
                        }
                    }
                    else if (IsAutomaticScanActive == false)
                    {
                        string comport = GetComPort();
                        mBO.Kernel.OnError(string.Format(mLocalization.GetResString(Config.DefaultResource + "ERR_TEXT_CONNECT_NO_DEVICE_ON_COMPORT"), comport));
                    }
                }
                else
                {
                    if (IsAutomaticScanActive)
                    {
                        mBO.Kernel.ErrorLogger.Error(string.Format(mLocalization.GetResString(Config.DefaultResource + "MSG_TEXT_DEFINED_COM_PORT_UNAVAILABLE"), definedCOMPort));
                    }
                    else
                    {
                        mBO.Kernel.OnQuanevelWarningDialog(string.Format(mLocalization.GetResString(Config.DefaultResource + "MSG_TEXT_DEFINED_COM_PORT_UNAVAILABLE"), definedCOMPort), mLocalization.GetResString(Config.DefaultResource + "MSG_TITLE_DEFINED_COM_PORT_UNAVAILABLE"));
                    }
                }
            }
            else
            {
                if (mDetectedChannel != null)
                {
                    if (mDetectedChannel.IOJobManager != null && !mDetectedChannel.IOJobManager.IsClosed)
                    {
                        result = mDetectedChannel.IOJobManager.Close();
                        if (result)
                        {
                            mDetectedChannel = null;
                        }
                    }
                    else
                    {
                        mDetectedChannel = null;
                        result = true;
                    }
                }
                else
                {
                    result = true;
                }
            }
            // After a successful offline switch, mDetectedChannel is null, so a previously
            // reported channel changes to -1 here.
            mBO.Kernel.Functions.Changed();
            SetLastActiveChannel(mDetectedChannel);
            return result;
        }

        private bool IsComportNeeded(CommunicationChannel communicationChannel)
        {
            // False for a null channel, so no COM port check happens when no device was detected.
            return communicationChannel != null && communicationChannel.IOJobManager.mIOTransportHandler.IsComportNeeded;
        }

        /// <summary>
        /// The port name is returned through the out parameter even when the port is unavailable,
        /// so callers can put it in their messages.
        /// </summary>
        private bool IsDefinedCOMPortAvailable(out string definedCOMPort)
        {
            definedCOMPort = GetComPort();
            if (Ixmetia.DTMKit.Drivers.RS232.CommBase.GetPortAvailableStatus(definedCOMPort, mIOLogger.Log4NetLogger) == Ixmetia.DTMKit.Drivers.RS232.CommBase.PortStatus.Available)
            {
                return true;
            }
            return false;
        }

        private string GetComPort()
        {
            // Reads the current value of the COM port parameter from the instance data set as its
            // display string.
            return mCommDTMDataSet.Read(mComportParameter).DisplayValue;
        }

        public event ActiveChannelChangedEventhandler ActiveChannelChanged;
        protected virtual void OnActiveChannelChanged(int activeChannelIndex)
        {
            // Copying the delegate first means an unsubscribe between the null check and the call
            // cannot lead to invoking null.
            var handler = ActiveChannelChanged;
            if (handler != null)
            {
                handler(this, new ActiveChannelChangedEventArgs(activeChannelIndex));
            }
        }

        /// <summary>
        /// Any exception while closing or pinging is logged and yields null, which
        /// OnlineStateChanged then treats as no device found.
        /// </summary>
        private CommunicationChannel DetectChannelWithConnectedDevice()
        {
            CommunicationChannel detectedChannel = null;
            try
            {
                mCommDTMDataSet.Read(mComportParameter);
                if (mDetectedChannel != null && mDetectedChannel.IOJobManager != null)
                {
                    // The previously detected channel is closed before the new pings start.
                    mDetectedChannel.IOJobManager.Close();
                }

                int activeChannelIndex = GetConnectedChannelIndex();
                if (activeChannelIndex != -1)
                {
                    detectedChannel = mChannelsList[activeChannelIndex] as CommunicationChannel;
                }
            }
            catch (Exception ex)
            {
                mBO.Kernel.ErrorLogger.Error("An error occurred while trying to detect a channel with a connected device! \n" + ex);
            }
            return detectedChannel;
        }

        public DeviceFamily GetDeviceFamilyOfChildDtm(out bool isPumpDriveInsourcing)
        {
            CommunicationChannel activeChannel = GetChannelWithChildDtm();
            return GetDeviceFamilyOfChannel(activeChannel, false, out isPumpDriveInsourcing);
        }

        public DeviceFamily GetDeviceFamilyOfDetectedChannel(out bool isPumpDriveInsourcing)
        {
            return GetDeviceFamilyOfChannel(mDetectedChannel, true, out isPumpDriveInsourcing);
        }

        /// <summary>
        /// The pump-control index gives LevelControl. The high-level index gives PumpDrive when
        /// IsPumpDriveDtm agrees and LevelControl otherwise. A null channel or any other index
        /// gives NoFamily.
        /// </summary>
        private DeviceFamily GetDeviceFamilyOfChannel(CommunicationChannel channel, bool detectOnline, out bool isPumpDriveInsourcing)
        {
            isPumpDriveInsourcing = false;
            if (channel != null)
            {
                int channelIndex = GetChannelIndex(channel);
                if (channelIndex == Config.PUMP_CONTROL_CHANNEL_INDEX)
                {
                    return DeviceFamily.LevelControl;
                }
                else if (channelIndex == Config.HIGHLEVEL_CHANNEL_INDEX)
                {
                    if (IsPumpDriveDtm(channel, detectOnline, out isPumpDriveInsourcing))
                    {
                        return DeviceFamily.PumpDrive;
                    }
                    else
                    {
                        return DeviceFamily.LevelControl;
                    }
                }
            }
            return DeviceFamily.NoFamily;
        }

        /// <summary>
        /// Online, the device id reported by the transport handler decides. A match with the fixed
        /// id means pump drive with insourcing, and -1 means pump drive without it. Offline, it is
        /// a pump drive when the single child DTM implements PumpDriveDtmIdentification.
        /// </summary>
        private bool IsPumpDriveDtm(CommunicationChannel channel, bool detectOnline, out bool isPumpDriveInsourcing)
        {
            if (detectOnline)
            {
                Communication.DeviceIdentificationInfo deviceIdentficationInfo = channel.IOJobManager.mIOTransportHandler.DeviceIdentificationInfo;
                isPumpDriveInsourcing = deviceIdentficationInfo.DeviceId == 131074;
                if (isPumpDriveInsourcing || deviceIdentficationInfo.DeviceId == -1)
                {
                    return true;
                }
            }
            else
            {
                IDTMLib.DtmInformation.PumpDriveDtmIdentification pumpDriveDtmIdentification = GetChildDtm() as IDTMLib.DtmInformation.PumpDriveDtmIdentification;
                if (pumpDriveDtmIdentification != null)
                {
                    isPumpDriveInsourcing = pumpDriveDtmIdentification.IsPumpDriveInsourcing();
                    return true;
                }
            }
            isPumpDriveInsourcing = false;
            return false;
        }

        /// <summary>
        /// Returns a DTM only when the root topology node has exactly one child. Zero children or
        /// several children give null, which makes IsPumpDriveDtm false.
        /// </summary>
        private Jigfdt.Fdt100.IDtm GetChildDtm()
        {
            DtmNode rootDtmNode = new TopologyManager(mBO).GetRootDtmNode();
            var childNodes = rootDtmNode.ChildNodes;
            if (childNodes.Length == 0)
            {
                return null;
            }
            else if (childNodes.Length == 1)
            {
                return childNodes[0].Dtm;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the index of the first channel that answers, checking high-level before
        /// pump-control, or -1 when none answers.
        /// </summary>
        private int GetConnectedChannelIndex()
        {
            if (IsAutomaticScanActive)
            {
                _pingInformation = mPingInformationOfExtensionPlugIn;
            }
            else
            {
                _pingInformation = new IDTMLib.DeviceInformation.PingInformation();
            }
            if (IsHighLevelChannelConnected(ref _pingInformation))
            {
                mIOLogger.Info("Device detected on high level channel");
                return Config.HIGHLEVEL_CHANNEL_INDEX;
            }
            else if (IsPumpControlChannelConnected(ref _pingInformation))
            {
                mIOLogger.Info("Device detected on standard pumpcontrol channel (low level channel)");
                return Config.PUMP_CONTROL_CHANNEL_INDEX;
            }
            mSearchConnectedTransporHandlerSummary = _pingInformation.SearchConnectedTransportHandlerSummary;
            return -1;
        }

        private bool IsHighLevelChannelConnected(ref IDTMLib.DeviceInformation.PingInformation pingInformation)
        {
            mIOLogger.Info("Start pinging high level channel...");
            bool isConnected = IsDeviceConnected(Config.HIGHLEVEL_CHANNEL_INDEX, ref pingInformation);
            mIOLogger.Info("...finished pinging high level channel");
            return isConnected;
        }

        private bool IsPumpControlChannelConnected(ref IDTMLib.DeviceInformation.PingInformation pingInformation)
        {
            mIOLogger.Info("Start pinging standard pumpcontrol channel...");
            bool isConnected = IsDeviceConnected(Config.PUMP_CONTROL_CHANNEL_INDEX, ref pingInformation);
            mIOLogger.Info("...finished pinging standard pumpcontrol channel");
            return isConnected;
        }

        /// <summary>
        /// Connected means the entry is a CommunicationChannel with an IO job manager that finds a
        /// connected transport handler. The handler may update the ping information passed by
        /// reference.
        /// </summary>
        private bool IsDeviceConnected(int indexActiveChannel, ref IDTMLib.DeviceInformation.PingInformation pingInformation)
        {
            CommunicationChannel channelToCheck = mChannelsList[indexActiveChannel] as CommunicationChannel;
            return channelToCheck != null && channelToCheck.IOJobManager != null && channelToCheck.IOJobManager.GetConnectedTransporthandler(ref pingInformation) != null;
        }

        private CommunicationChannel GetChannelWithConnectedDevice()
        {
            return DetectChannelWithConnectedDevice();
        }

        /// <summary>
        /// Gives -1 when there is no active channel.
        /// </summary>
        public int GetActiveChannelIndex()
        {
            CommunicationChannel activeChannel = GetActiveChannel();
            return GetChannelIndex(activeChannel);
        }

        /// <summary>
        /// Matches by reference and gives -1 for null or for a channel not in the list.
        /// </summary>
        private int GetChannelIndex(CommunicationChannel activeChannel)
        {
            if (activeChannel != null)
            {
                for (int i = 0; i < mChannelsList.Count; i++)
                {
                    CommunicationChannel currentChannel = mChannelsList[i] as CommunicationChannel;
                    if (currentChannel != null && currentChannel == activeChannel)
                    {
                        return i;
                    }
                }
            }
            return -1;
        }

        public bool GoOnline()
        {
            return OnlineStateChanged(true);
        }

        /// <summary>
        /// The device table flag only matters when opening, so false has no effect offline.
        /// </summary>
        public bool GoOffline()
        {
            return OnlineStateChanged(false, false);
        }

        /// <summary>
        /// Goes online without building the device table. Returns the detected channel on success
        /// and null otherwise.
        /// </summary>
        public IChannel PingDevices()
        {
            if (OnlineStateChanged(true, false))
            {
                return DetectedChannel;
            }
            return null;
        }

        public DeviceProtocolType DetectedDeviceProtocolType
        {
            get
            {
                // Unknown when nothing is detected; otherwise the type comes from the ping
                // information of the last detection.
                if (mDetectedChannel != null)
                {
                    return _pingInformation.DeviceProtocolType;
                }
                return DeviceProtocolType.Unknown;
            }
        }

        public bool IsChildDtmConnected
        {
            get { return mChannels.IsChildDtmOnline; }
        }

        public IChannel DetectedChannel
        {
            get { return mDetectedChannel; }
        }

        public DeviceFamily DetectedDeviceFamily
        {
            get
            {
                // The insourcing flag is not needed for the family and is dropped.
                bool unused;
                return GetDeviceFamilyOfDetectedChannel(out unused);
            }
        }
    }
}
