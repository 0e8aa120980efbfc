/*
 * Contract for going online and offline, pinging devices to obtain a channel, and reporting the
 * detected protocol, family, channel and child DTM connection.
 */
using DRASATOR.DTMLib.DeviceTypes;
using DRASATOR.IDTMLib.DeviceInformation;

namespace DRASATOR.DTMLib
{
    public interface IChannelSelectionManager
    {
        bool GoOnline();
        bool GoOffline();
        IChannel PingDevices();

        DeviceProtocolType DetectedDeviceProtocolType { get; }

        bool IsChildDtmConnected { get; }

        IChannel DetectedChannel { get; }

        DeviceFamily DetectedDeviceFamily { get; }
    }
}
