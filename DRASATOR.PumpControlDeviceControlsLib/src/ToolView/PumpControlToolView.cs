/*
 * Tool tree for the pump DTM, built from the kernel's first device container. Both trees carry the
 * container id in their root tag and hold the container's group nodes below it. When a node is
 * selected, the container id is found by walking up to the root. Every registered parameter view
 * is then told which group to select: by the node's sibling index for the 3-level tree, or by the
 * node's tag string when all levels are supported. The main GUI is told to activate that
 * container.
 */
using System.Windows.Forms;
using DRASATOR.DTMLib;
using DRASATOR.DTMLib.Parameter;
using DRASATOR.DTMLib.DeviceTypes;
using DRASATOR.IDTMLib;
using DRASATOR.IDTMLib.AbstractMainGUI;
using DRASATOR.IDTMLib.GUI2ParameterView;
using DRASATOR.DeviceControlsLib;
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.Localisation;
using Ixmetia.DTMKit.DeviceDescription;

namespace DRASATOR.PumpControlDeviceControlsLib.ToolView
{
    public class PumpControlToolView : DRASATOR.DeviceControlsLib.ToolView.ToolView
    {
        public DeviceContainer mDeviceContainer;

        public PumpControlToolView(ViewManager viewManager, DTMLib.DTMBO bo, ParameterDataSet editDataSet)
            : base(viewManager, bo, editDataSet)
        {
            // Only the first device container is used; the trees never show other containers.
            mDeviceContainer = mKernel.DeviceContainers[0];
            // The root nodes' tags hold the container id (GetContainerIdFromNode).
            mTreeView.Nodes[0].Tag = mTreeView3Level.Nodes[0].Tag = mDeviceContainer.Id;

            CreateGroupNodes(mTreeView.Nodes[0], mDeviceContainer.CombinedViewOnSubDevices.Group, true);
            CreateGroupNodes(mTreeView3Level.Nodes[0], mDeviceContainer.CombinedViewOnSubDevices.Group, false);

            SetFontColorOfAllChildNodes(mTreeView.Nodes[0]);
            SetFontColorOfAllChildNodes(mTreeView3Level.Nodes[0]);
        }

        protected override void OnNodeSelected(TreeNode selectedNode, bool isTreeViewAllLevelSupported)
        {
            int containerId = GetContainerIdFromNode(selectedNode);
            foreach (IDtm2Component c in mViewManager.InstantiatedControls)
            {
                if (isTreeViewAllLevelSupported == false)
                {
                    IKSBParameterView parameterView = c as IKSBParameterView;
                    if (parameterView != null)
                    {
                        // Index is the node's position among its siblings, not a group id.
                        parameterView.SelectGroup(containerId, selectedNode.Index);
                    }
                }
                else
                {
                    IKSBGUI2ParameterView parameterView = c as IKSBGUI2ParameterView;
                    if (parameterView != null)
                    {
                        parameterView.SelectGroup(containerId, selectedNode.Tag.ToString());
                    }
                }

                IKSBAbstractMainGUI mainGui = c as IKSBAbstractMainGUI;
                if (mainGui != null)
                {
                    mainGui.SelectActiveDeviceContainer(containerId);
                }
            }
        }

        protected override TreeNodeCollection GetContainerNodes(TreeView treeView)
        {
            return treeView.Nodes;
        }

        protected override bool DeviceContainerSelected(TreeView view, TreeViewEventArgs selectedNodeArgs)
        {
            // Always false: selecting a node never counts as selecting a device container.
            return false;
        }

        /// <summary>
        /// Walks up to the root and converts the root's tag; for example, a grandchild of the root
        /// yields the root's container id.
        /// </summary>
        protected override int GetContainerIdFromNode(TreeNode node)
        {
            if (node.Parent != null)
            {
                return GetContainerIdFromNode(node.Parent);
            }
            return System.Convert.ToInt32(node.Tag);
        }
    }
}
