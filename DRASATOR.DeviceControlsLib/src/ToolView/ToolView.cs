/*
 * Abstract WinForms user control that shows a device's parameter groups as a navigation tree held
 * in two TreeViews. The full tree gets every group level, and the three-level tree gets one group
 * level per CreateGroupNodes call; AdjustTreeView shows one of them. The constructor requires a
 * DTMLib DTMBO whose Kernel is the engine Kernel, and puts a root node named after the device into
 * each tree. Subclasses supply the container nodes and their ids. The AfterSelect handlers
 * redirect root and container selections and record every other selection in mCurrentSelectedNode,
 * which is used to reselect the matching node when the view switches trees.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.DTMKit.FDT;
using DRASATOR.DTMLib.Engine;
using DRASATOR.DTMLib;
using Ixmetia.DTMKit;
using Config = DRASATOR.DTMLib.Config;

namespace DRASATOR.DeviceControlsLib.ToolView
{
    /// <summary>
    /// Implements a navigation UI -> nodes for the parameter groups of the device.
    /// </summary>
    public abstract class ToolView : UserControl, IDtm2Component
    {
        /// <summary>
        /// Set in the constructor by casting; the kernel supplies the user rights for visibility
        /// checks and the error logger for GetFirstMainGroupNode.
        /// </summary>
        protected DRASATOR.DTMLib.DTMBO mBO;
        protected DRASATOR.DTMLib.Engine.Kernel mKernel;

        protected ViewManager mViewManager;
        /// <summary>
        /// Both trees sit in panel2, and AdjustTreeView makes exactly one of them visible.
        /// </summary>
        public System.Windows.Forms.TreeView mTreeView;
        protected System.Windows.Forms.TreeView mTreeView3Level;
        /// <summary>
        /// Last node selected in either tree that was neither a root nor a container;
        /// SelectMappedNode looks for its counterpart.
        /// </summary>
        public System.Windows.Forms.TreeNode mCurrentSelectedNode;
        protected ParameterDataSet mEditDataSet;
        private System.Windows.Forms.Panel mPanelStateControl;
        private Panel panel2;

        /// <summary>
        /// Passed as both online flags to Parameter.CheckVisibility, so it decides which groups
        /// CreateGroupNodes adds.
        /// </summary>
        private bool mIsDTMOnline;
        private System.ComponentModel.IContainer components;

        public bool IsDTMOnline
        {
            get { return mIsDTMOnline; }
            set { mIsDTMOnline = value; }
        }
        /// <summary>
        /// Constructor.
        /// </summary>
        public ToolView(ViewManager viewManager, Ixmetia.DTMKit.DTMBO bo, ParameterDataSet editDataSet)
        {
            InitializeComponent();

            // bo must be a DRASATOR.DTMLib.DTMBO and its Kernel the engine Kernel; otherwise the
            // cast yields null and the next line throws.
            mBO = bo as DRASATOR.DTMLib.DTMBO;
            mKernel = mBO.Kernel as DRASATOR.DTMLib.Engine.Kernel;
			// Only the initial state comes from the kernel; later changes arrive through
			// OnlineStateChanged.
			if (mKernel.State == DTMState.Online)
			{
				IsDTMOnline = true;
			}

            // Basic Initialization
            mTreeView.Nodes.Clear();
            mTreeView3Level.Nodes.Clear();

            // CreateRootNode reads mBO, so it must run after the cast. The root is inserted at
            // index 0, and the handlers rely on Nodes[0] being that root.
            CreateRootNode(mTreeView);
            CreateRootNode(mTreeView3Level);

            // The full tree keeps its selection highlighted when it loses focus; the three-level
            // tree does not.
            mTreeView.HideSelection = false;
            mTreeView3Level.HideSelection = true;
            mTreeView.BackColor = Config.DRASATORBlue;
            mTreeView.AfterSelect += new TreeViewEventHandler(TreeView_AfterSelect);
            mTreeView3Level.BackColor = Config.DRASATORBlue;
            mTreeView3Level.AfterSelect += TreeView3Level_AfterSelect;

            mViewManager = viewManager;
            // CheckDependency passes mEditDataSet to IsAvailable, so it has to be set before
            // CreateGroupNodes runs.
            mEditDataSet = editDataSet;
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ToolView));
            this.mTreeView = new System.Windows.Forms.TreeView();
            this.mPanelStateControl = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.mTreeView3Level = new System.Windows.Forms.TreeView();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // mTreeView
            // 
            this.mTreeView.BackColor = global::System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.mTreeView, "mTreeView");
            this.mTreeView.Name = "mTreeView";
            // 
            // mPanelStateControl
            // 
            resources.ApplyResources(this.mPanelStateControl, "mPanelStateControl");
            this.mPanelStateControl.Name = "mPanelStateControl";
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.mTreeView3Level);
            this.panel2.Controls.Add(this.mTreeView);
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // mTreeView3Level
            // 
            this.mTreeView3Level.BackColor = global::System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.mTreeView3Level, "mTreeView3Level");
            this.mTreeView3Level.Name = "mTreeView3Level";
            // 
            // ToolView
            // 
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.mPanelStateControl);
            this.Name = "ToolView";
            resources.ApplyResources(this, "$this");
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);

        }


        /// <summary>
        /// Create device container parent node.
        /// </summary>
        /// <param name="view"></param>
        public void CreateRootNode(TreeView view)
        {
            // The root node gets no Tag; only container and group nodes carry ids.
            TreeNode deviceNode = new TreeNode();
            deviceNode.Text = mBO.DeviceName;
            view.Nodes.Insert(0, deviceNode);
        }

        private void SelectMappedNode(TreeView treeView, bool allLevelsSupport)
        {
            if (mCurrentSelectedNode != null)
            {
                // The container id is read from the original selection, before it is mapped to an
                // ancestor below.
                int currentDevId = GetContainerIdFromNode(mCurrentSelectedNode);

                if (!allLevelsSupport)
                {
                    string untilLevel3String = Convert.ToString(mCurrentSelectedNode.Tag);
                    // A tag such as "1.2.3" is cut to its first character, "1", and the ancestor
                    // tagged "1" is then looked up. Tags shorter than three characters stay whole,
                    // so the node matches itself.
                    if (untilLevel3String.Length >= 3)
                    {
                        untilLevel3String = untilLevel3String.Substring(0, 1);
                    }

                    // Walks up the ancestors until a tag equals that id; returns null if none
                    // matches, and then nothing is selected.
                    TreeNode level3Node = MapSelectedNodeToLevel3Node(mCurrentSelectedNode, untilLevel3String);
                    if (level3Node == null)
                    {
                        return;
                    }

                    mCurrentSelectedNode = level3Node;
                }

                // Only the direct children of the matching container are compared, by Text. If
                // none matches, the tree's selection is left as it was.
                foreach (TreeNode deviceContainerNode in GetContainerNodes(treeView))
                {
                    if (Convert.ToInt32(deviceContainerNode.Tag) == currentDevId)
                    {
                        foreach (TreeNode node in deviceContainerNode.Nodes)
                        {
                            if (node.Text == mCurrentSelectedNode.Text)
                            {
                                // Clearing first means assigning the node is a change of
                                // selection, so AfterSelect fires and OnNodeSelected runs even if
                                // that node was already selected.
                                treeView.SelectedNode = null;
                                treeView.SelectedNode = node;
                                // This break leaves only the inner loop; other containers with the
                                // same id are still searched.
                                break;
                            }
                        }
                    }
                }
            }
        }


        private static TreeNode MapSelectedNodeToLevel3Node(TreeNode node, string groupIdToSelect)
        {
            // Checks the node itself, then its parent, then recurses upward; reaching a node with
            // no parent gives null.
            if (groupIdToSelect == Convert.ToString(node.Tag))
            {
                return node;
            }

            if (node.Parent != null)
            {
                if (groupIdToSelect == Convert.ToString(node.Parent.Tag))
                {
                    return node.Parent;
                }

                return MapSelectedNodeToLevel3Node(node.Parent, groupIdToSelect);
            }

            return null;
        }

        /// <summary>
        /// Checks if the currently selected node is a device container and set the first visible group child as selected.
        /// </summary>
        /// <param name="view">The current tree view</param>
        /// <param name="selectedNodeArgs"></param>
        /// <returns></returns>
        protected virtual bool DeviceContainerSelected(TreeView view, TreeViewEventArgs selectedNodeArgs)
        {
            bool containerIsSelected = false;

            // Containers are the direct children of the root. Selecting one moves the selection to
            // its first child, which raises AfterSelect again for that child. Returning true keeps
            // the caller from recording the container.
            foreach (TreeNode deviceContainerNode in view.Nodes[0].Nodes)
            {
                if (selectedNodeArgs.Node == deviceContainerNode)
                {
                    view.SelectedNode = deviceContainerNode.Nodes[0];
                    containerIsSelected = true;
                    break;
                }
            }

            return containerIsSelected;
        }

        /// <summary>
        /// Check if there is at least one valid parameter within this group (recursively).
        /// </summary>
        /// <param name="group"></param>
        /// <returns></returns>
        private bool CheckContent(ParameterGroup group)
        {
            // Short-circuits: a group counts as soon as one of its own parameters passes,
            // otherwise if any descendant group does.
            return CheckParameters(group)
                || CheckChildGroups(group);
        }

        private bool CheckParameters(ParameterGroup group)
        {
            foreach (Parameter param in group.Parameters)
            {
                if (CheckVisibility(param)
                    && CheckDependency(param))
                {
                    return true;
                }
            }

            return false;
        }

        private bool CheckChildGroups(ParameterGroup group)
        {
            foreach (ParameterGroup childGroup in group.Groups)
            {
                if (CheckContent(childGroup))
                {
                    return true;
                }
            }

            return false;
        }

        private bool CheckVisibility(Ixmetia.DTMKit.DeviceDescription.Parameter p)
        {
            // The online flag fills both online arguments, together with the current user's
            // rights.
            return p.CheckVisibility(IsDTMOnline, IsDTMOnline, mKernel.UserInformation.Rights, true);
        }

        private bool CheckDependency(Ixmetia.DTMKit.DeviceDescription.Parameter p)
        {
            return p.IsAvailable(mEditDataSet);
        }

        protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
			    components.Dispose();
			}
			base.Dispose(disposing);
		}

        /// <summary>
        /// Adds one node per child group that has visible, available content; a group that fails is
        /// skipped together with all its subgroups. For identifier "1.2" and label "Output", the
        /// text and Name are "1.2 Output" and the Tag is "1.2". Deeper levels are added only when
        /// allLevelsSupport is true.
        /// </summary>
        public void CreateGroupNodes(TreeNode parentNode, ParameterGroup gr, bool allLevelsSupport)
        {
            foreach (ParameterGroup childGroup in gr.Groups)
            {
                if (CheckContent(childGroup))
                {
                    string labelText = childGroup.Identifier.Text.Value + " " + childGroup.Label.Text.Value;
                    TreeNode childNode = parentNode.Nodes.Add(labelText);
                    childNode.Tag = childGroup.Identifier.Text.Value;
                    childNode.Name = labelText;

                    // Allow only three tree levels in the tree 3 levels tree view.
                    if (allLevelsSupport && childGroup.Groups.Count > 0)
                    {
                        CreateGroupNodes(childNode, childGroup, allLevelsSupport);
                    }
                }
            }
        }

        /// <summary>
        /// Sets properties for all nodes under 'parentNode'.
        /// Used to change appearance for group nodes.
        /// </summary>
        /// <param name="parentNode"></param>
        public void SetFontColorOfAllChildNodes(TreeNode parentNode)
        {
            // Recurses through the whole subtree, so every descendant ends up white.
            parentNode.ForeColor = System.Drawing.Color.White;

            foreach (TreeNode childNode in parentNode.Nodes)
            {
                childNode.ForeColor = System.Drawing.Color.White;

                if (childNode.Nodes.Count > 0)
                {
                    SetFontColorOfAllChildNodes(childNode);
                }
            }
        }

        public void AdjustTreeView(bool allLevelsSupport)
        {
            // The matching node is selected before the tree is made visible, and the other tree is
            // hidden.
            if (allLevelsSupport)
            {
                SelectMappedNode(mTreeView, allLevelsSupport);
                mTreeView.Visible = true;
                mTreeView3Level.Visible = false;
            }
            else
            {
                SelectMappedNode(mTreeView3Level, allLevelsSupport);
                mTreeView3Level.Visible = true;
                mTreeView.Visible = false;
            }
        }


        #region Tree view event handling


        private void TreeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // Root selection is redirected to the first main group. Container selection is
            // redirected inside DeviceContainerSelected. Any other node is recorded and handed to
            // OnNodeSelected, with true meaning the full tree.
            if (e.Node == mTreeView.Nodes[0])
            {
                HandleRootNodeSelected(mTreeView, e);
            }
            else if (!DeviceContainerSelected(mTreeView, e))
            {
                mCurrentSelectedNode = e.Node;
                OnNodeSelected(e.Node, true);
            }
        }

        private void TreeView3Level_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // Same flow as the full tree, but OnNodeSelected gets false.
            if (e.Node == mTreeView3Level.Nodes[0])
            {
                HandleRootNodeSelected(mTreeView3Level, e);
            }
            else if (!DeviceContainerSelected(mTreeView3Level, e))
            {
                mCurrentSelectedNode = e.Node;
                OnNodeSelected(e.Node, false);
            }
        }

        private void HandleRootNodeSelected(TreeView tree, TreeViewEventArgs eventArgs)
        {
            TreeNode rootNode = eventArgs.Node;
            // The assignment raises AfterSelect again for the found node; if none is found, null
            // is assigned.
            tree.SelectedNode = GetFirstMainGroupNode(rootNode);
        }

        private TreeNode GetFirstMainGroupNode(TreeNode node)
        {
            // Only the first child is examined at each level. If its tag starts with "1", it is
            // returned; otherwise the search descends into it. Example: root, then container "5",
            // then first child "1.1", returns "1.1". A leaf ends the search with the error below.
            foreach (TreeNode childNode in node.Nodes)
            {
                // main groups start with id '1'
                if (Convert.ToString(childNode.Tag).StartsWith("1"))
                {
                    return childNode;
                }

                return GetFirstMainGroupNode(childNode);
            }

            string errorMessage = "Could not select the first main group because the tool view has no node that starts with id '1'";
            mKernel.ErrorLogger.Error(errorMessage);
            return null;
        }

        /// <summary>
        /// Supplies the nodes that SelectMappedNode treats as containers; their Tags must convert
        /// to int.
        /// </summary>
        protected abstract TreeNodeCollection GetContainerNodes(TreeView treeView);

        /// <summary>
        /// Hook called for every recorded selection; the base does nothing.
        /// </summary>
        protected virtual void OnNodeSelected(TreeNode selectedNode, bool isTreeViewAllLevelsSupport)
        {
        }
        /// <summary>
        /// Must return the same id that the matching container's Tag converts to.
        /// </summary>
        protected abstract int GetContainerIdFromNode(TreeNode node);
        #endregion

        #region IDTM2COmponent Member


        /// <summary>
        /// InitDTM2 throws, so initialization has to go through the constructor.
        /// </summary>
        void IDtm2Component.InitDtm2(IParameterDataSetBase dataSet, DTMBObase bo) => InitDTM2(dataSet as ParameterDataSet, bo);
        private void InitDTM2(ParameterDataSet dataSet, DTMBObase BO)
        {
            throw new Exception("The method or operation is not implemented.");
        }


        void IDtm2Component.OnlineStateChanged(bool isOnline)
        {
            // Only stores the flag; existing nodes are not rechecked until CreateGroupNodes runs
            // again.
            this.IsDTMOnline = isOnline;
        }

        void IDtm2Component.PrepareToReleaseDTM2()
        {
            // Removal works with a new delegate because delegates compare by target and method.
            // Only the full tree's handler is detached here.
            mTreeView.AfterSelect -= new System.Windows.Forms.TreeViewEventHandler(TreeView_AfterSelect);
        }

        #endregion
        #region IDtm2Component Member

        public List<IDtm2Component> Childs
        {
            // Reading Childs always throws NotSupportedException.
            get { throw new NotSupportedException(); }
        }

        public void SelectFirstDeviceContainer()
        {
            if (mTreeView3Level != null)
            {
                // Selecting the root makes its AfterSelect handler move the selection on to the
                // first main group node.
                mTreeView3Level.SelectedNode = mTreeView3Level.Nodes[0];
            }
        }

        #endregion
    }
}
