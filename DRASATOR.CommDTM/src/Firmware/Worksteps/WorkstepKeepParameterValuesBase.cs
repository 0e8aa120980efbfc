/*
 * A base for worksteps that handle the device DTM under the comm DTM in the topology. They run
 * synchronously, are active and are hidden. The device DTM is always the first child of the
 * topology's root node, and helpers remove it, fetch it, or connect and disconnect it through its
 * extension plug-in callback. The comm DTM is disconnected through the kernel's own callback. The
 * connect and disconnect helpers return true on success and otherwise throw Exception, so callers
 * must catch. Cancelling the step cancels the whole workflow.
 */
using System;
using Jigfdt.Fdt100;
using DRASATOR.DTMLib;
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.Firmware;
using DRASATOR.CommDTM.Communication;
using Ixmetia.DTMKit.Engine;
using DRASATOR.IDTMLib.DTMExtension;
using TopologyManager = DRASATOR.DTMLib.TopologyManager;
using Channel = DRASATOR.CommDTM.Communication.Channel;

namespace DRASATOR.CommDTM.Firmware.Worksteps
{
    public class WorkstepKeepParameterValuesBase : FirmwareWorkstep
    {

        protected WorkstepKeepParameterValuesBase(string label, int workstepID,
            FirmwareWorkflow workflow, DTMBOComm bo, Channel  channel)
            : base(bo.Kernel.Localization, label, workstepID, workflow)
        {
            IsAsynchron = false;
            Active = true;
            Visible = false;

            // The kernel's topology manager must be the DTMLib TopologyManager, or this cast
            // throws InvalidCastException.
            mTopologyManager = (TopologyManager)bo.Kernel.TopologyManager;
            mChannel = channel; 
            mBO = bo;

        }

        /// <summary>
        /// Removes only the first child of the root node, found by its system tag, and returns
        /// false whether or not anything was removed.
        /// </summary>
        protected bool RemoveDeviceDtm()
        {
            DtmNode dtmNode = mTopologyManager.GetRootDtmNode();
            if (dtmNode.ChildNodes.Length != 0)
            {
                DtmNode nodeToDelete = dtmNode.ChildNodes[0];
                mTopologyManager.RemoveChild(nodeToDelete.SystemTag);
            }
            return false;
        }

        /// <summary>
        /// Returns null when the root node has no children.
        /// </summary>
        protected IDtm GetDeviceDtm()
        {
            DtmNode rootDtmNode = mTopologyManager.GetRootDtmNode();
            if (rootDtmNode.ChildNodes.Length != 0)
            {
                return rootDtmNode.ChildNodes[0].Dtm;
            }
            return null;
        }
        protected IExtensionPlugInCallback GetExtensionPlugInCallbackDeviceDtm()
        {
            IDtm deviceDtm = GetDeviceDtm();
            if (deviceDtm != null)
            {
                // The kernel must be a KernelCommDtm for this cast. Without a device DTM the
                // result is null, which the connect and disconnect helpers turn into an exception.
                return ((LevelControlLib.Engine.KernelCommDtm)mBO.Kernel).GetExtensionPlugInCallback.GetExtensionPlugInCallback(deviceDtm);
            }
            return null;
        }
        /// <summary>
        /// Never returns false: success gives true, and a failed disconnect or a missing callback
        /// throws.
        /// </summary>
        protected bool DisconnectDeviceDtm()
        {
            IExtensionPlugInCallback callback = GetExtensionPlugInCallbackDeviceDtm();
            if (callback != null)
            {
                if (callback.Disconnect())
                {
                    return true;
                }
                else
                {
                    throw new Exception("Device-Dtm couldn't be disconnected.");
                }
            }
            else
            {
                throw new Exception("Can't get 'IExtensionPlugInCallback' of device dtm.");
            }
        }

        protected bool DisconnectCommDtm()
        {
            // Unlike the device helpers, this callback comes from the comm DTM's own kernel, not
            // from the topology.
            IExtensionPlugInCallback callback = ((DRASATOR.DTMLib.Engine.Kernel)mBO.Kernel).ExtensionPlugInCallback;
            if (callback != null)
            {
                if (callback.Disconnect())
                {
                    return true;
                }
                else
                {
                    throw new Exception("Comm-Dtm couldn't be disconnected.");
                }
            }
            else
            {
                throw new Exception("Can't get 'IExtensionPlugInCallback' of comm dtm.");
            }
        }

        protected bool ConnectDeviceDtm()
        {
            IExtensionPlugInCallback callback = GetExtensionPlugInCallbackDeviceDtm();
            if (callback != null)
            {
                if (callback.Connect())
                {
                    return true;
                }
                else
                {
                    throw new Exception("Device-Dtm couldn't be connected.");
                }
            }
            else
            {
                throw new Exception("Can't get 'IExtensionPlugInCallback' of device dtm.");
            }
        }

        /// <summary>
        /// Cancelling this step cancels the whole workflow and always reports success.
        /// </summary>
        protected override bool OnCancel()
        {
            CancelWorkflow();
            return true;
        }


        protected TopologyManager mTopologyManager;
        protected DTMBOComm mBO;
        protected Channel mChannel;
    }

}
