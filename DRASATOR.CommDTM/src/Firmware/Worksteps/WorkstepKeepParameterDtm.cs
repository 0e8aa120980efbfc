/*
 * Two firmware worksteps that keep the device DTM's parameter values across a firmware update. The
 * start step adds a device DTM to the topology if none exists, connects it and uploads all its
 * parameters; on success it leaves that connection and the added DTM in place. The end step runs
 * only if the start step succeeded: it checks that the device is not in boot mode and has a valid
 * HMI DDF, reconnects, downloads the parameters and then disconnects. It removes the device DTM
 * only if the start step added it. Each step reports errors through the workflow and returns
 * false.
 */
using DRASATOR.DTMLib;
using DRASATOR.DTMLib.Firmware;
using DRASATOR.DTMLib.Communication;
using DRASATOR.CommDTM.Communication;

namespace DRASATOR.CommDTM.Firmware.Worksteps
{
    public class WorkstepKeepParameterValuesEnd : WorkstepKeepParameterValuesBase
    {
        /// <summary>
        /// The start step whose Succeeded and DeviceDtmAdded flags drive this step.
        /// </summary>
        private WorkstepKeepParameterValuesStart WorkstepKeepParameterValuesStart { get; set; }

        public WorkstepKeepParameterValuesEnd(FirmwareWorkflow workflow, DTMBOComm bo, WorkstepKeepParameterValuesStart workstepKeepParameterValuesStart, DRASATOR.CommDTM.Communication.Channel channel)
            : base ("Keep parameter values end", 2304, workflow, bo, channel)
        {
            if (workstepKeepParameterValuesStart == null)
                throw new System.ArgumentNullException("workstepKeepParameterValuesStart");
            WorkstepKeepParameterValuesStart = workstepKeepParameterValuesStart;
        }

        protected override bool OnExecute()
        {
            try
            {
                if (WorkstepKeepParameterValuesStart.Succeeded)
                {
                    // The parameter download will be executed on the pump-control-DTM. 
                    // For executing the parameter download, the device-DTM needs to be connected. 
                    bool isDeviceConnected = false;
                    // Starts from the current online state, so cleanup knows whether a connection
                    // is up if a later step throws.
                    bool isCommunicationOpen = mChannel.IsChildDtmOnline;
                    try
                    {
                        {
                            // Both flags are read before the disconnect below.
                            bool isBootmode = ((DeviceTable)mChannel.DeviceTable).CheckIsDeviceInBootmode();
                            bool isHmiDDFInvalid = ((DeviceTable)mChannel.DeviceTable).IsHmiDDFInvalid;

                            // Disconnects first, even when an error is about to be thrown, so
                            // cleanup sees whether communication is closed.
                            isCommunicationOpen = !DisconnectDeviceDtm();

                            if (isBootmode)
                                throw new System.Exception(Localization.GetResString(LevelControlLib.Config.DefaultResource + "ERR_FIRMWARE_DOWNLOAD_NOT_STARTED_BOOTLOADMODE"));

                            if (isHmiDDFInvalid)
                                throw new System.Exception(Localization.GetResString(LevelControlLib.Config.DefaultResource + "ERR_FIRMWARE_DOWNLOAD_NOT_STARTED_INVALID_DDF"));
                        }

                        isCommunicationOpen = ConnectDeviceDtm();

                        // Set after the connect call, whatever it returned; cleanup disconnects
                        // again only when both this flag and the open-communication flag hold.
                        isDeviceConnected = true;

                        DownloadAllParametersOfDeviceDtm();

                        return true;
                    }
                    finally
                    {
                        if (isCommunicationOpen && isDeviceConnected)
                        {
                            // Disconnect device DTM (communication)
                            isCommunicationOpen = !DisconnectDeviceDtm();
                        }

                        // Trace: after a successful download the disconnect returns true, the flag
                        // becomes false, and the device DTM (if the start step added it) and the
                        // comm DTM are released. If the disconnect fails, nothing is removed.
                        if (!isCommunicationOpen)
                        {
                            if (WorkstepKeepParameterValuesStart.DeviceDtmAdded)
                                RemoveDeviceDtm();
                            DisconnectCommDtm();
                        }
                    }
                }
                else
                    mWorkflow.OnInformation("Workstep won't be executed. Workstep, which prepares to keep the parameter values, failed.", false);
            }
            catch (System.Exception e)
            {
                // Any exception, including the boot-mode and invalid-DDF ones, is reported as an
                // error and the step returns false.
                mWorkflow.OnInformation(e.Message, true);
            }

            return false;
        }

        private bool DownloadAllParametersOfDeviceDtm()
        {
            // The callback must implement IExtensionPlugInCallback5, so this method either returns
            // true or throws.
            if (GetExtensionPlugInCallbackDeviceDtm() is DRASATOR.IDTMLib.DTMExtension.IExtensionPlugInCallback5 extensionPlugInCallback)
            {
                // If the download is successful, the method returns true, 
                // otherwise it throws an exception
                if (extensionPlugInCallback.DownloadSynchronously())
                    return true;

                throw new System.Exception(Localization.GetResString(LevelControlLib.Config.DefaultResource + "ERR_FIRMWARE_DOWNLOAD_FAILED"));
            }

            throw new System.Exception("Can't get 'IExtensionPlugInCallback5' of device dtm.");
        }
    }


    public class WorkstepKeepParameterValuesStart : WorkstepKeepParameterValuesBase
    {
        /// <summary>
        /// Read by the end step to decide whether to remove the device DTM.
        /// </summary>
        public bool DeviceDtmAdded { get; private set; }

        public WorkstepKeepParameterValuesStart(FirmwareWorkflow workflow, DTMBOComm bo, DRASATOR.CommDTM.Communication.Channel channel)
            : base("Keep parameter values start", 2048, workflow, bo, channel)
        {
            DeviceDtmAdded = false;
        }

        protected override bool OnExecute()
        {
            try
            {
                // Checked before anything is added or connected, so a device in boot mode leaves
                // the topology untouched.
                if (((DeviceTable)mChannel.DeviceTable).CheckIsDeviceInBootmode())
                    throw new System.Exception("Workstep couldn't be executed. Device is in bootload-mode.");

                // The parameter upload will be executed on the pump-control-DTM. 
                // For executing the parameter upload, the device-DTM needs to be connected. 
                bool isDeviceConnected = false;
                bool uploadSucceeded = false;
                try
                {
                    // Adds a device DTM only when this DTM has no child DTMs yet.
                    if (!IsDeviceDtmInstantiated())
                    {
                        // Add device DTM to the topology
                        DeviceDtmAdded = AddDeviceDtm();
                    }

                    // Connect device DTM
                    isDeviceConnected = ConnectDeviceDtm();

                    // Worksteps are not protected with a try-catch-block. Thats why it is necessary to implement it here.
                    uploadSucceeded = UploadAllParametersOfDeviceDtm();

                    return true;
                }
                finally
                {
                    // On success nothing is undone here; the end step disconnects and removes
                    // later.
                    if (!uploadSucceeded)
                    {
                        // The comm DTM is disconnected only when the device DTM was connected.
                        if (isDeviceConnected)
                        {
                            // Disconnect device DTM
                            DisconnectDeviceDtm();

                            DisconnectCommDtm();
                        }

                        if (DeviceDtmAdded)
                            RemoveDeviceDtm();
                    }
                }
            }
            catch (System.Exception e)
            {
                // Upload failures reach here after the finally block has cleaned up.
                mWorkflow.OnInformation(e.Message, true);
            }

            return false;
        }

        private bool IsDeviceDtmInstantiated()
        {
            // Get DTM-Tag-instances of existing device-DTMs
            var systemTags = mTopologyManager.GetSystemTagsChildDTMs(mBO.Kernel.Systemtag);

            // Null and an empty array both mean no device DTM exists.
            return systemTags != null && systemTags.Length > 0;
        }

        private bool UploadAllParametersOfDeviceDtm()
        {
            if (GetExtensionPlugInCallbackDeviceDtm() is DRASATOR.IDTMLib.DTMExtension.IExtensionPlugInCallback5 extensionPlugInCallback)
            {
                // If the upload is successful, the method returns true, 
                // otherwise it throws an exception
                if (extensionPlugInCallback.UploadSynchronously())
                    return true;

                throw new System.Exception(mBO.Kernel.Localization.GetResString(LevelControlLib.Config.DefaultResource + "ERR_FIRMWARE_UPLOAD_FAILED"));
            }

            throw new System.Exception("Can't get 'IExtensionPlugInCallback5' of device dtm.");
        }

        private bool AddDeviceDtm()
        {
            // Requires the channel to implement IAutomaticScan and BuildTopology to report
            // success; otherwise a localized error is thrown.
            if (mChannel is DRASATOR.IDTMLib.AutomaticScan.IAutomaticScan channelAutomaticScan && channelAutomaticScan.BuildTopology())
                return true;

            throw new System.Exception(Localization.GetResString(LevelControlLib.Config.DefaultResource + "ERR_FIRMWARE_ADD_DEVICE_DTM"));
        }
    }
}
