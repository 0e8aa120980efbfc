/*
 * Gives a firmware update workflow access to the surrounding DTM environment: the topology of
 * child device DTMs, their extension callbacks, the channel selection manager for online state and
 * the detected device, and user rights. A factory overload pulls these four services from a
 * business object's kernel, and the private constructor rejects any of them being null. The
 * topology methods walk only the root node's direct children. They combine per-child results with
 * AND, so one failure makes the whole result false while the remaining children are still
 * processed.
 */
using DRASATOR.IDTMLib.DTMExtension;
using DRASATOR.IDTMLib.DeviceInformation;
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.Engine;
using Ixmetia.IDTMKit.DtmFunctions;
using Ixmetia.IDTMKitRemote;

namespace DRASATOR.CommDTM.ServiceM.Firmware
{
    public class FirmwareUpdateServices : IFirmwareUpdateServices
    {
        readonly ITopologyManager mTopologyManager;
        readonly IGetExtensionPlugInCallback mGetExtensionPlugInCallbackInterface;
        readonly DRASATOR.DTMLib.IChannelSelectionManager mChannelSelectionManager;
        readonly DRASATOR.DTMLib.Login.IUserRights mUserRights;

        public static IFirmwareUpdateServices CreateFirmwareUpdateServices(ITopologyManager topologyManager, IGetExtensionPlugInCallback getExtensionPlugInCallbackInterface, DRASATOR.DTMLib.IChannelSelectionManager channelSelectionManager, DRASATOR.DTMLib.Login.IUserRights userRights)
        {
            return new FirmwareUpdateServices(topologyManager, getExtensionPlugInCallbackInterface, channelSelectionManager, userRights);
        }

        /// <summary>
        /// This overload assumes the kernel is a DRASATOR.DTMLib.Engine.Kernel. With another kernel
        /// type the 'as' casts give null and the private constructor throws ArgumentNullException.
        /// The hard cast on Channels throws InvalidCastException instead.
        /// </summary>
        public static IFirmwareUpdateServices CreateFirmwareUpdateServices(Ixmetia.DTMKit.DTMBObase bo)
        {
            ITopologyManager topologyManager = bo.Kernel.TopologyManager;
            IGetExtensionPlugInCallback getExtensionPlugInCallbackInterface = (bo.Kernel as DRASATOR.DTMLib.Engine.Kernel).GetExtensionPlugInCallback;
            DRASATOR.DTMLib.IChannelSelectionManager channelSelectionManager = ((DRASATOR.DTMLib.Channels)bo.Kernel.Channels).ChannelSelectionManager;
            DRASATOR.DTMLib.Login.IUserRights userRights = (bo.Kernel as DRASATOR.DTMLib.Engine.Kernel).DongleUserRights;


            return CreateFirmwareUpdateServices(topologyManager, getExtensionPlugInCallbackInterface, channelSelectionManager, userRights); ;
        }

        private FirmwareUpdateServices(ITopologyManager topologyManager, IGetExtensionPlugInCallback getExtensionPlugInCallbackInterface, DRASATOR.DTMLib.IChannelSelectionManager channelSelectionManager, DRASATOR.DTMLib.Login.IUserRights userRights)
        {
            mTopologyManager = topologyManager ?? throw new System.ArgumentNullException("topologyManager", "Topology Manager not available.");
            mGetExtensionPlugInCallbackInterface = getExtensionPlugInCallbackInterface ?? throw new System.ArgumentNullException("getExtensionPlugInCallbackInterface", "Extension PlugIn interface not available.");
            mChannelSelectionManager = channelSelectionManager ?? throw new System.ArgumentNullException("channelSelectionManager", "Channel Selection Manager not available.");
            mUserRights = userRights ?? throw new System.ArgumentNullException("userRights", "User Rights not available.");
        }

        public bool CloseAllDeviceDtmFunctions()
        {
            var retVal = true;

            var rootDtmNode = mTopologyManager.GetRootDtmNode();
            // With no child nodes the method returns true without closing anything.
            if (rootDtmNode.ChildNodes.Length != 0)
            {
                foreach (var childNode in rootDtmNode.ChildNodes)
                {
                    var pi = childNode.Dtm as IDtmFunctions;
                    // A child whose DTM does not support DTM functions counts as a failure, but
                    // the loop still continues with the other children.
                    if (pi == null)
                    {
                        retVal = false;
                        continue;
                    }

                    foreach (var dtmFunction in pi.GetAllOpenDtmFunctions())
                    {
                        // The &= operator on bools always evaluates its right side, so every open
                        // function is closed even after an earlier close has failed.
                        retVal &= dtmFunction.CloseDtmFunction();
                    }
                }
            }

            return retVal;
        }

        public bool DeviceDtmExists()
        {
            var rootDtmNode = mTopologyManager.GetRootDtmNode();
            // Returns true as soon as the root has at least one direct child node.
            return (rootDtmNode.ChildNodes.Length != 0);
        }

        public bool DisconnectDeviceDtm()
        {
            var rootDtmNode = mTopologyManager.GetRootDtmNode();

            bool result = true;
            foreach (var childNode in rootDtmNode.ChildNodes)
            {
                // Each child is disconnected through its own extension plug-in callback; with no
                // children the result stays true.
                var callbackInterface = mGetExtensionPlugInCallbackInterface.GetExtensionPlugInCallback(childNode.Dtm);
                result &= callbackInterface.Disconnect();
            }

            return result;
        }

        public bool GoOffline()
        {
            return mChannelSelectionManager.GoOffline();
        }

        public bool GoOnline()
        {
            return mChannelSelectionManager.GoOnline();
        }

        public bool IsDeviceDtmConnected()
        {
            return mChannelSelectionManager.IsChildDtmConnected;
        }

        public bool IsDtmForConnectedDeviceInstalled()
        {
            // Without a detected channel no device can be identified, so the answer is false.
            if (mChannelSelectionManager.DetectedChannel == null) return false;

            var channel = (IChannelCommDtm)mChannelSelectionManager.DetectedChannel;
            var deviceId = GetDeviceId(channel);

            // When a device id is found from a main-device table or an HMI, the configuration
            // manager decides; otherwise the answer depends only on whether the pump-drive install
            // directory is set.
            if (deviceId.HasValue)
            {
                return channel.ConfigurationManager.CheckIsDtmInstalled(deviceId.Value, "");
            }
            else
            {
                return !string.IsNullOrEmpty(DRASATOR.DTMLib.PumpDriveConfig.InstallDirectory);
            }
        }

        public AccessRights GetAccessRights()
        {
            return mUserRights.GetDrasatorAccessLevel(mChannelSelectionManager.DetectedDeviceFamily);
        }

        private int? GetDeviceId(IChannelCommDtm channel)
        {
            var devices = channel.GetDeviceTable();
            if (devices is IDevicesMain)
            {
                return ((IDevicesMain)devices).GetDeviceId();
            }
            else if (devices.HmiExists)
            {
                // For a table that is not a main-device table but has an HMI, the first entry in
                // Devices is cast to an HMI device and its id is used.
                return ((IDeviceHmi4)devices.Devices[0]).DeviceId;
            }

            return null;
        }

        public bool IsFirmwareSelectionAllowed()
        {
           var deviceFamily = mChannelSelectionManager.DetectedDeviceFamily;

            // Pump-drive devices never allow firmware selection, whatever the user rights.
            if(deviceFamily == DRASATOR.DTMLib.DeviceTypes.DeviceFamily.PumpDrive)
            {
                return false;
            }
            
            return mUserRights.FirmwareFileSelection(deviceFamily);
        }
    }
}
