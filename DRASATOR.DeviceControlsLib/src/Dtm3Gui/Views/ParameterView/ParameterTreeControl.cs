/*
 * Builds and drives a WinForms tree of parameter groups for one device. InitDTM2 must run first,
 * because it stores the business object, kernel and edit data set that the later methods read. It
 * then fills a root node named after the device with one node per device container and, beneath
 * each, the nested groups that pass the dependency and visibility checks. When the first
 * container's first sub-device uses the standard pump control HMI, container nodes are left out:
 * their groups hang directly below the root, and the root carries the container id in its Tag.
 * Selecting a node forwards the container id and group identifier to the parameter list control
 * passed to Init, and ReplaceDeviceContainerNode rebuilds one container's subtree while keeping
 * expanded nodes and the selection, matched by node name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DRASATOR.DTMLib;
using DRASATOR.DTMLib.DeviceTypes;
using DRASATOR.DTMLib.Engine;
using DRASATOR.IDTMLib.GUI2ParameterView;
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.DTMKit.FDT;
using DTMBO = DRASATOR.DTMLib.DTMBO;
using Config = DRASATOR.DTMLib.Config;

namespace DRASATOR.DeviceControlsLib.Dtm3Gui.Views.ParameterView {
    public class ParameterTreeControl : UserControl, IDtm2Component, IParameterTreeControl {
        private DTMBO mBO;
        private Kernel mKernel;
        private TreeView mTreeView;
        /// <summary>
        /// Data set that group and parameter dependency checks are evaluated against; it must be
        /// set before group nodes are built.
        /// </summary>
        private ParameterDataSet mEditDataSet;
        private Panel mPanelMain;
        /// <summary>
        /// Read by CheckVisibility only while nodes are built, so a later change affects only nodes
        /// created afterwards.
        /// </summary>
        private bool mIsDTMOnline;        
        private IContainer components;
        /// <summary>
        /// Stays null until Init is called, and while it is null ShowGroupInParameterListControl
        /// forwards nothing.
        /// </summary>
        private IKSBGUI2ParameterView mParameterListControl;
        /// <summary>
        /// Root node labelled with the device name; in hidden-container mode its Tag holds the
        /// container id.
        /// </summary>
        private TreeNode mRootNode;
        private bool mHideDeviceContainerNode; //needed for standard pump control devices; for backwards compatibilty

        public ParameterTreeControl() {
            InitializeComponent();
            // Starts as an empty list and nothing in this class adds to it.
            Childs = new List<IDtm2Component>();
        }

        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ParameterTreeControl));
            this.mTreeView = new System.Windows.Forms.TreeView();
            this.mPanelMain = new System.Windows.Forms.Panel();
            this.mPanelMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // mTreeView
            // 
            this.mTreeView.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.mTreeView, "mTreeView");
            this.mTreeView.Name = "mTreeView";
            // 
            // mPanelMain
            // 
            this.mPanelMain.Controls.Add(this.mTreeView);
            resources.ApplyResources(this.mPanelMain, "mPanelMain");
            this.mPanelMain.Name = "mPanelMain";
            // 
            // ParameterTreeControl
            // 
            this.Controls.Add(this.mPanelMain);
            this.Name = "ParameterTreeControl";
            resources.ApplyResources(this, "$this");
            this.mPanelMain.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Reads mBO, so it must run after InitDTM2 has stored the business object; inserting at
        /// index 0 puts the root first.
        /// </summary>
        public TreeNode CreateRootNode(TreeView view){
            TreeNode rootNode = new TreeNode();
            rootNode.Text = mBO.DeviceName;
            view.Nodes.Insert(0, rootNode);
            return rootNode;
        }

        /// <summary>
        /// A group has content only if its own dependency holds and at least one direct parameter
        /// is both visible and available, or some subgroup recursively has content. A failed group
        /// dependency rejects the whole branch without looking at its children. Example: a group
        /// with no visible parameters but one subgroup holding a visible, available parameter
        /// returns true.
        /// </summary>
        private bool CheckContent(ParameterGroup group) {
            if (CheckGroupDependency(group)) {
                foreach (Parameter parameter in group.Parameters) {
                    if (CheckVisibility(parameter) && CheckParameterDependency(parameter)) {
                        return true;
                    }
                }
                foreach (ParameterGroup subgroup in group.Groups) {
                    if (CheckContent(subgroup)) {
                        return true;
                    }
                }
            }
            return false;
        }

        private bool CheckGroupDependency(ParameterGroup group) {
            return group.Dependency.CompareDependencyValue(mEditDataSet);
        }

        private bool CheckVisibility(Parameter p) {
            // Passes the online flag as both of the first two arguments, together with the current
            // user's rights.
            return p.CheckVisibility(mIsDTMOnline, mIsDTMOnline, mKernel.UserInformation.Rights, true);
        }

        private bool CheckParameterDependency(Parameter p) {
            return p.IsAvailable(mEditDataSet);
        }

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// New nodes start with the default color, so this is rerun after every build or rebuild to
        /// recolor the node and all descendants.
        /// </summary>
        public void SetFontColorOfAllChildNodes(TreeNode parentNode) {
            parentNode.ForeColor = Color.White;
            foreach (TreeNode node in parentNode.Nodes) {
                node.ForeColor = Color.White;
                if (node.Nodes.Count > 0) {
                    SetFontColorOfAllChildNodes(node);
                }
            }
        }

        /// <summary>
        /// Walks up until the node's parent is the root, then takes the container id. Example
        /// without hiding: root → container (Tag 4) → "1" → "1-2"; selecting "1-2" recurses to the
        /// container and returns 4. With hiding: root (Tag 4) → "1" → "1-2" stops at "1" and
        /// returns the root Tag, 4.
        /// </summary>
        private int GetContainerIdFromNode(TreeNode node) {
            if (node.Parent.Parent != null) {
                return GetContainerIdFromNode(node.Parent);
            }
            if (!mHideDeviceContainerNode) {
                return Convert.ToInt32(node.Tag);
            }
            return Convert.ToInt32(node.Parent.Tag);
        }

        #region Events
        /// <summary>
        /// Root and container nodes are not groups, so selecting them moves the selection down to a
        /// group node. That raises AfterSelect again and reaches the last branch.
        /// </summary>
        private void TreeView_AfterSelect(object sender, TreeViewEventArgs e) {
            if (e.Node == mRootNode) {
                SelectFirstGroupOfFirsDeviceContainer();
            } else if (IsDeviceContainerSelected(e.Node)) {
                // Requires the container to have at least one group node.
                mTreeView.SelectedNode = e.Node.Nodes[0];
            } else {
                ShowGroupInParameterListControl(e.Node);
            }
        }

        private void SelectFirstGroupOfFirsDeviceContainer() {
            TreeNode firstDeviceContainerNode = mRootNode.Nodes[0];
            // In hidden mode the root's first child is already a group; otherwise it is a
            // container, and its first group is selected. Requires the root to have at least one
            // child.
            mTreeView.SelectedNode = mHideDeviceContainerNode ? firstDeviceContainerNode : firstDeviceContainerNode.Nodes[0];
        }

        /// <summary>
        /// Always false in hidden mode, since no container nodes exist then; otherwise true only
        /// for direct children of the root.
        /// </summary>
        private bool IsDeviceContainerSelected(TreeNode selectedNode) {
            bool isDeviceContainerSelected = false;
            if (!mHideDeviceContainerNode) {
                foreach (TreeNode deviceContainerNode in mRootNode.Nodes) {
                    if (selectedNode == deviceContainerNode) {
                        isDeviceContainerSelected = true;
                        break;
                    }
                }
            }
            return isDeviceContainerSelected;
        }

        private TreeNode GetFirstMainGroupNode(TreeNode node) {
            foreach (TreeNode childNode in node.Nodes) {
                if (Convert.ToString(childNode.Tag).StartsWith(1.ToString())) {
                    return childNode;
                }
                return GetFirstMainGroupNode(childNode);
            }
            string error = "Could not select the first main group because the tool view has no node that starts with id '1'";
            mKernel.ErrorLogger.Error(error);            
            return null;
        }

        private void ShowGroupInParameterListControl(TreeNode selectedNode) {
            int containerId = GetContainerIdFromNode(selectedNode);
            if (mParameterListControl != null){
                // For a top-level node (the root in hidden mode, a container otherwise) the fixed
                // group identifier "1-1" is sent; any other node sends its Tag, the group
                // identifier set in CreateGroupNodes.
                if (mHideDeviceContainerNode ? selectedNode.Parent == null : selectedNode.Parent.Parent == null) {
                    mParameterListControl.SelectGroup(containerId, string.Format("{0}-{1}", 1, 1));
                } else {
                    mParameterListControl.SelectGroup(containerId, selectedNode.Tag.ToString());
                }
            }
        }
        #endregion

        #region Implementation of IDtm2Component
        /// <summary>
        /// The data set is cast with as, so a data set of another type is stored as null in
        /// mEditDataSet.
        /// </summary>
        void IDtm2Component.InitDtm2(IParameterDataSetBase dataSet, DTMBObase bo) => InitDTM2(dataSet as ParameterDataSet, bo);
        private void InitDTM2(ParameterDataSet dataSet, DTMBObase bo) {
            mBO = bo as DTMBO;
            mKernel = mBO.Kernel as Kernel;
            // Only ever sets the flag to true; when the kernel is not online the previous value is
            // kept.
            if (mKernel.State == DTMState.Online) {
                mIsDTMOnline = true;
            }            
            // Order matters: the root needs mBO, mEditDataSet must be set before CheckContent runs
            // during node creation, and the hide mode must be known before containers are added.
            mTreeView.Nodes.Clear();
            mRootNode = CreateRootNode(mTreeView);
            mTreeView.HideSelection = false;
            mTreeView.BackColor = Config.DRASATORBlue;
            // Attached before the first selection, so the initial group selection is already
            // forwarded to the list control.
            mTreeView.AfterSelect += TreeView_AfterSelect;
            mEditDataSet = dataSet;
            mHideDeviceContainerNode = IsStandardPumpControlHMI();
            CreateDeviceContainerNodes();
            SetFontColorOfAllChildNodes(mRootNode);
            SelectFirstGroupOfFirsDeviceContainer();
        }

        /// <summary>
        /// Builds one node per container by looking its id up again through the overload below.
        /// </summary>
        private void CreateDeviceContainerNodes() {
            foreach (DeviceContainer deviceContainer in mKernel.DeviceContainers) {
                TreeNode node = CreateDeviceContainerNodes(deviceContainer.Id);
                AddDeviceContainerNode(node);
            }
        }

        /// <summary>
        /// Returns null when no container has the id, and callers then add or replace nothing. The
        /// node's Name is the container name, which ReplaceDeviceContainerNode uses to find it
        /// again.
        /// </summary>
        private TreeNode CreateDeviceContainerNodes(int deviceContainerId) {
            foreach (DeviceContainer deviceContainer in mKernel.DeviceContainers) {
                if (deviceContainer.Id == deviceContainerId) {
                    TreeNode node = new TreeNode();
                    node.Text = node.Name = deviceContainer.Name;
                    node.Tag = deviceContainer.Id;
                    CreateGroupNodes(node, deviceContainer.CombinedViewOnSubDevices.Group);
                    return node;
                }
            }
            return null;
        }

        /// <summary>
        /// Decides the layout from the first container's first sub-device only; indexing [0]
        /// requires both lists to be non-empty.
        /// </summary>
        private bool IsStandardPumpControlHMI() {
            DeviceContainer container = mKernel.DeviceContainers[0];
            if (container != null) {
                DRASATORSubDevice firstSubDevice = container.ContainedSubDevices[0];
                if (firstSubDevice != null) {
                    if (firstSubDevice.HmiType == DRASATOR.IDTMLib.BinaryLoading.HMIType.StandardPumpControlHmi) {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// In hidden mode the container node itself is dropped: its Tag moves to the root for
        /// GetContainerIdFromNode, and its group nodes become root children. Each container handled
        /// this way overwrites the root Tag.
        /// </summary>
        private void AddDeviceContainerNode(TreeNode deviceContainerNode) {
            if (deviceContainerNode != null) {
                if (mHideDeviceContainerNode) {
                    mRootNode.Tag = deviceContainerNode.Tag;
                    foreach (TreeNode node in deviceContainerNode.Nodes) {
                        mRootNode.Nodes.Add(node);
                    }
                } else {
                    mRootNode.Nodes.Add(deviceContainerNode);
                }
            }
        }

        /// <summary>
        /// Example: identifier "2-3" and label "Motor" give the text and Name "2-3 Motor" and the
        /// Tag "2-3". Only groups passing CheckContent are added, together with their qualifying
        /// subgroups.
        /// </summary>
        private void CreateGroupNodes(TreeNode parentNode, ParameterGroup group) {
            foreach (ParameterGroup g in group.Groups) {
                if (CheckContent(g)) {
                    string nodeText = g.Identifier.Text.Value + " " + g.Label.Text.Value;
                    TreeNode node = parentNode.Nodes.Add(nodeText);
                    node.Tag = g.Identifier.Text.Value;
                    node.Name = nodeText;
                    if (g.Groups.Count > 0) {
                        CreateGroupNodes(node, g);
                    }
                }
            }
        }

        /// <summary>
        /// Swaps only the children of the existing node, so the container node keeps its position
        /// in the tree.
        /// </summary>
        public void ReplaceDeviceContainerNode(int deviceContainerId) {
            TreeNode newNode = CreateDeviceContainerNodes(deviceContainerId);
            if (newNode != null) {                
                // With containers hidden, the group nodes hang directly below the root.
                TreeNode oldNode = mHideDeviceContainerNode ? mRootNode : mTreeView.Nodes.Find(newNode.Name, true)[0];
                // Selection and expanded state are captured by node Name before clearing, because
                // the rebuilt nodes are new objects.
                TreeNode lastSelectedNode = mTreeView.SelectedNode;
                List<string> lastOpenNodes = new List<string>();
                InitExpandedNodeList(oldNode, lastOpenNodes);
                oldNode.Nodes.Clear();
                foreach (TreeNode node in newNode.Nodes) {
                    oldNode.Nodes.Add(node);
                }
                SetFontColorOfAllChildNodes(oldNode);
                RestoreLastExpandedNodes(oldNode, lastOpenNodes);
                // Detached while the old selection is restored, so reselecting neither triggers
                // the root and container redirection nor resends the group to the list control.
                mTreeView.AfterSelect -= TreeView_AfterSelect;
                RestoreLastSelectedNode(oldNode, lastSelectedNode);
                mTreeView.AfterSelect += TreeView_AfterSelect;
            }
        }

        /// <summary>
        /// Collects the Names of expanded nodes depth first, including parentNode itself.
        /// </summary>
        private static void InitExpandedNodeList(TreeNode parentNode, List<string> list) {
            if (parentNode.IsExpanded) {
                list.Add(parentNode.Name);
            }
            foreach (TreeNode node in parentNode.Nodes){
                InitExpandedNodeList(node, list);
            }
        }

        /// <summary>
        /// Find searches all descendants of parentNode; a name is expanded again only when exactly
        /// one node carries it.
        /// </summary>
        private static void RestoreLastExpandedNodes(TreeNode parentNode, List<string> list) {
            foreach (string nodeName in list){                
                TreeNode[] nodeArray = parentNode.Nodes.Find(nodeName, true);
                if (nodeArray.Length == 1) {
                    nodeArray[0].Expand();
                }
            }
        }

        /// <summary>
        /// Compares Names rather than node references, because the old node objects were removed.
        /// With duplicate names, the last match visited stays selected.
        /// </summary>
        private void RestoreLastSelectedNode(TreeNode parentNode, TreeNode nodeToSelect){
            if (parentNode.Name == nodeToSelect.Name) {
                mTreeView.SelectedNode = parentNode;
            } else {
                foreach (TreeNode node in parentNode.Nodes) {
                    RestoreLastSelectedNode(node, nodeToSelect);
                }
            }
        }

        /// <summary>
        /// Only stores the flag; existing nodes are not rebuilt, so visibility changes appear at
        /// the next InitDTM2 or ReplaceDeviceContainerNode.
        /// </summary>
        void IDtm2Component.OnlineStateChanged(bool isOnline) {
            mIsDTMOnline = isOnline;
        }

        /// <summary>
        /// Detaches the selection handler so that no further selection reaches the list control
        /// during release.
        /// </summary>
        void IDtm2Component.PrepareToReleaseDTM2() {
            mTreeView.AfterSelect -= TreeView_AfterSelect;
        }

        public List<IDtm2Component> Childs { get; private set; }
        #endregion //Implementation of IDtm2Component

        /// <summary>
        /// Can be called before or after InitDTM2; until it is called, selections are not
        /// forwarded.
        /// </summary>
        public void Init(IKSBGUI2ParameterView parameterListControl) {
            mParameterListControl = parameterListControl;
        }
    }
}
