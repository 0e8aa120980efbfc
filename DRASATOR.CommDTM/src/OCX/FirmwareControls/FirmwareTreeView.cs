/*
 * Shows a firmware workflow as a tree of FirmwareTreeNodes, one per visible workstep, and keeps
 * check marks, workstep Active flags and parent and child checks in step. Build replaces the whole
 * tree; a root without children becomes a single placeholder node with no checkboxes or images.
 * Init hooks handlers that cancel every check, expand and collapse while the workflow runs, and
 * PrepareToRelease removes them together with the node subscriptions. Checking a node activates
 * its workstep, checks its parent and checks each child; unchecking clears the parent once nothing
 * below it is checked.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using DRASATOR.CommDTM.Firmware;
using Ixmetia.Common.Localization;

namespace DRASATOR.CommDTM.OCX.FirmwareControls
{
	public class FirmwareTreeView : TreeView
	{
        private System.ComponentModel.IContainer components;
		public ImageList imgListStates;
		private FirmwareWorkflow mWorkflow;
		/// <summary>
		/// Every node made by Build, root first and then depth-first in child order.
		/// </summary>
		private ArrayList mNodeList = new ArrayList();
		private ResourceManagerSetter resourceManagerSetter1;
		private readonly ILocalizationManager mLocalization;

		public FirmwareTreeView(ILocalizationManager localization)
		{
			mLocalization = localization ?? throw new ArgumentNullException(nameof(localization));
			InitializeComponent();

            ImageIndex = 0;
            CheckBoxes = false;
            ShowLines = true;
            ShowRootLines = false;
            ShowPlusMinus = false;
            Scrollable = true;
			// Placeholder until Build runs.
			FirmwareTreeNode node = new FirmwareTreeNode("Kein Workflow vorhanden!");
			Nodes.Add(node);
		}
        public void Init()
        {
            RegisterEvents();
        }
		/// <summary>
		/// Always returns true; the old nodes are cleared before the new tree is made, and
		/// checkboxes and state images are switched on only when the root has children.
		/// </summary>
		public bool Build(FirmwareWorkflow workflow)
		{
            mWorkflow = workflow;
			Nodes.Clear();
			mNodeList.Clear();

			FirmwareWorkstep rootFW = workflow.RootWorkstep as FirmwareWorkstep;

			if(workflow.RootWorkstep.Childs.Count > 0)
			{
				ImageList = imgListStates;
                CheckBoxes = true;
				FirmwareTreeNode rootNode = new FirmwareTreeNode(rootFW);
				Nodes.Add(rootNode);
				mNodeList.Add(rootNode); 
				foreach (FirmwareWorkstep ws in rootFW.Childs)
				{
					BuildChildNodes(rootNode, ws);
				}
			}
            else
            {
                ImageList = null;
                CheckBoxes = false;
                FirmwareTreeNode rootNode = new FirmwareTreeNode(rootFW);
                rootNode.Text = "Kein Workflow vorhanden!";
				Nodes.Add(rootNode);
				mNodeList.Add(rootNode); 
            }

			ExpandAll();
			return true;
		}

		public FirmwareTreeNode[] GetNodeList()
		{
			if(mNodeList.Count == 0)
			{
				return new FirmwareTreeNode[0];
			}
			else
			{
				return (FirmwareTreeNode[])mNodeList.ToArray(typeof(FirmwareTreeNode));
			}
		}

		/// <summary>
		/// An invisible workstep is skipped with its whole subtree: if a hidden step has two
		/// children, neither gets a node.
		/// </summary>
		private void BuildChildNodes(FirmwareTreeNode parentNode, FirmwareWorkstep workstep)
		{
			if(workstep.Visible)
			{
				FirmwareTreeNode addNode = new FirmwareTreeNode(workstep);
				parentNode.Nodes.Add(addNode);
				mNodeList.Add(addNode);
				if(workstep.Childs.Count > 0)
				{
					foreach(FirmwareWorkstep ws in workstep.Childs)
					{
						BuildChildNodes(addNode, ws);
					}
				}
			}
		}
		#region Search
		/// <summary>
		/// Walks one level per path part using PathSeparator, taking the first node whose text
		/// matches exactly, e.g. "Root\Step A" finds child "Step A" of top node "Root" with the
		/// default separator; a missing level or a non-FirmwareTreeNode result gives null.
		/// </summary>
		public FirmwareTreeNode SearchNode(string fullPath)
		{
			string[] fullPathParts = fullPath.Split(PathSeparator.ToCharArray());	
			TreeNode currentNode = null;
			int subNodeIdx = 0;
			TreeNodeCollection nodeList = Nodes;
			foreach (string levelText in fullPathParts)
			{
				subNodeIdx = SearchSubNode(nodeList, levelText);
				if(subNodeIdx == -1)
				{
					return null;
				}
				currentNode = nodeList[subNodeIdx];
				nodeList = currentNode.Nodes;
			}

			return currentNode as FirmwareTreeNode;
		}

		private int SearchSubNode(TreeNodeCollection nodeList, string levelText)
		{
			// Compares text case-sensitively and returns the first match's index, or -1.
			foreach (TreeNode node in nodeList)
			{
				if(node.Text.Equals(levelText))
				{
					return node.Index;
				}
			}
			return -1;
		}
		#endregion
        public void PrepareToRelease()
        {
            UnregisterEvents();
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region COMPONENT-DESIGNER-CODE
        private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FirmwareTreeView));
			this.imgListStates = new System.Windows.Forms.ImageList(this.components);
			this.resourceManagerSetter1 = new Ixmetia.Common.Localization.ResourceManagerSetter();
		// for localization
			resources = new Ixmetia.Common.Localization.LocalizationManagerResourceManager(mLocalization, typeof(FirmwareTreeView));
			this.SuspendLayout();
			// 
			// imgListStates
			// 
			this.imgListStates.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imgListStates.ImageStream")));
			this.imgListStates.TransparentColor = System.Drawing.Color.Transparent;
			this.imgListStates.Images.SetKeyName(0, "");
			this.imgListStates.Images.SetKeyName(1, "");
			this.imgListStates.Images.SetKeyName(2, "");
			this.imgListStates.Images.SetKeyName(3, "");
			this.ResumeLayout(false);
		}
        #endregion

		#region methods

        /// <summary>
        /// True when no node at any depth below parentNode is checked; parentNode's own check is
        /// ignored and a node without children gives true.
        /// </summary>
        public bool AllChildNodesUnchecked(FirmwareTreeNode parentNode)
        {
            if (parentNode.Nodes.Count > 0)
            {
                foreach (FirmwareTreeNode childNode in parentNode.Nodes)
                {
                    if (!ChildNodeUnchecked(childNode))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        private bool ChildNodeUnchecked(FirmwareTreeNode currentNode)
        {
			if(currentNode.Checked)
            {
                return false;
            }
            else
            {
                if (currentNode.Nodes.Count > 0)
                {
                    foreach (FirmwareTreeNode childNode in currentNode.Nodes)
                    {
                        if (!ChildNodeUnchecked(childNode))
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }
		#endregion
        #region manage events
        /// <summary>
        /// Keeps workstep flags and neighbouring checks in step; changing a parent or child Checked
        /// raises this handler again for that node, so the change walks through the tree.
        /// </summary>
        private void OnAfterCheck(object sender, TreeViewEventArgs e)
        {
            FirmwareTreeNode node = e.Node as FirmwareTreeNode;
            if (node != null)
            {
                // Unsubscribing around the Active write stops the workstep's activity event from
                // setting Checked on this node in the middle of its own handler.
                node.UnregisterEvents();
                node.Workstep.Active = node.Checked;
                node.RegisterEvents();
                if (node.Checked)
                {
                    node.ForeColor = Color.Black;
                }
                else
                {
                    node.ForeColor = Color.Gray;
                }
                FirmwareTreeNode parentNode = node.Parent as FirmwareTreeNode;
                if (parentNode != null)
                {
                    // Flagged so the parent's own handler does not push this value onto its other
                    // children, e.g. checking one leaf checks its parent without checking the
                    // leaf's siblings.
                    parentNode.CheckFromChild = true;
                    if (node.Checked)
                    {
                        parentNode.Checked = true;
                    }
                    else if (AllChildNodesUnchecked(parentNode))
                    {
                        parentNode.Checked = false;
                    }
                    parentNode.CheckFromChild = false;
                }
                // Children follow only when the user or code changed this node directly, not when
                // a child changed it.
                if (node.Nodes.Count > 0 && !node.CheckFromChild)
                {
                    foreach (FirmwareTreeNode childNode in node.Nodes)
                    {
                        childNode.CheckFromChild = false;
                        childNode.Checked = node.Checked;
                    }
                }
                node.CheckFromChild = false;
            }
        }
        private void OnBeforeCheck(object sender, TreeViewCancelEventArgs e)
        {
            // Blocks any check change while the workflow runs; expand and collapse below are
            // blocked the same way.
            if (mWorkflow != null && mWorkflow.IsRunning)
                e.Cancel = true;
        }
        private void OnBeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
            if (mWorkflow != null && mWorkflow.IsRunning)
                e.Cancel = true;
        }
        private void OnBeforeCollapse(object sender, TreeViewCancelEventArgs e)
        {
            if (mWorkflow != null && mWorkflow.IsRunning)
                e.Cancel = true;
        }
        public void PerformClick()
        {
            // Raises the Click event as if the user had clicked the tree.
            OnClick(new EventArgs());
        }

        /// <summary>
        /// Recursive, so every descendant loses its workstep subscriptions, but not the node passed
        /// in.
        /// </summary>
        private void UnregisterChildNodes(FirmwareTreeNode node)
        {
            if (node.Nodes.Count > 0)
            {
                foreach (FirmwareTreeNode childNode in node.Nodes)
                {
                    childNode.UnregisterEvents();
                    UnregisterChildNodes(childNode);
                }
            }
        }
        #endregion
        private void UnregisterEvents()
        {
            // Assumes the first top node is a FirmwareTreeNode; only its descendants are
            // unsubscribed, not that node itself.
            UnregisterChildNodes((FirmwareTreeNode)Nodes[0]);
            BeforeExpand -= OnBeforeExpand;
            BeforeCollapse -= OnBeforeCollapse;
            AfterCheck -= OnAfterCheck;
            BeforeCheck -= OnBeforeCheck;
        }
        /// <summary>
        /// Called from Init, which must run once for the running-workflow locks and the check
        /// propagation to work.
        /// </summary>
        private void RegisterEvents()
        {
            BeforeExpand += OnBeforeExpand;
            BeforeCollapse += OnBeforeCollapse;
            BeforeCheck += OnBeforeCheck;
            AfterCheck += OnAfterCheck;
        }
    }
}
