/*
 * Builds a tree with one top-level node per device instance, and beneath each one nodes for the
 * nested parameter list view models that are visible. Each parameter node is remembered with its
 * full sibling list (hidden ones included) and with the collection it belongs in. When a list's
 * Visible flag changes, the node is removed, or reinserted at the position counted from its
 * visible siblings. Selecting a node pushes its view model into ParameterUIViewModel and tracks
 * the owning device node. Changes to DeviceDetection relabel and reorder the device nodes on the
 * GUI thread, and going online rebuilds them when the device count changed.
 */
using DRASATOR.BusinessModel;
using DRASATOR.BusinessModel.Parameter;
using DRASATOR.BusinessModel.ViewModels;
using DRASATOR.DeviceDescription;
using DRASATOR.GUILib.Search;
using Ixmetia.Common.Dispatching;
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.DeviceDescription;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Ixmetia.Common.Localization;

namespace DRASATOR.GUILib.TreeView
{
    /// <summary>
    /// Carries the device instance whose top-level node the user selected.
    /// </summary>
    public class DeviceInstanceTreeNodeChangedEventArgs : EventArgs
    {
        public DeviceInstanceTreeNodeChangedEventArgs(DeviceInstance deviceInstance)
        {
            DeviceInstance = deviceInstance;
        }

        public DRASATOR.BusinessModel.DeviceInstance DeviceInstance { get; private set; }
    }

    public class TreeViewControl : UserControl, IDtm2Component, INotifyPropertyChanged
    {
        private readonly IParameterManager mParameterManager;
        private readonly ParameterUIViewModel mParameterUIViewModel;
        /// <summary>
        /// Maps each parameter node to the ordered list of all its logical siblings, hidden ones
        /// included; that order gives the reinsertion index.
        /// </summary>
        private readonly Dictionary<EnhancedTreeNode, List<EnhancedTreeNode>> mSiblingNodesByIndexNode;
        /// <summary>
        /// Maps each parameter node to the collection it lives in while visible, even when it is
        /// currently detached from it.
        /// </summary>
        private readonly Dictionary<EnhancedTreeNode, TreeNodeCollection> mSiblingNodesByInsertionNode;
        /// <summary>
        /// Top-level device nodes in the same order as mTreeView.Nodes, so an index in one matches
        /// an index in the other.
        /// </summary>
        private readonly List<EnhancedTreeNode> mDeviceInstanceTreeNodes;
        private readonly IDispatcher mGUIDispatcher;
        private EnhancedTreeNode mCurrentDeviceInstanceTreeNode;
        private IContainer components;
        private System.Windows.Forms.TreeView mTreeView;
        private BindingSource bindingTreeViewNode;

        public TreeViewControl(IParameterManager parameterManager, ParameterUIViewModel parameterUIViewModel, Color backColor, IDispatcher guiDispatcher)
        {
            if (parameterUIViewModel == null)
            {
                throw new ArgumentNullException("parameterUIViewModel");
            }

            // InitializeComponent must run first, because BuildTreeView needs mTreeView.
            InitializeComponent();

            //IDtm
            Childs = new List<IDtm2Component>();

            mSiblingNodesByIndexNode = new Dictionary<EnhancedTreeNode, List<EnhancedTreeNode>>();
            mSiblingNodesByInsertionNode = new Dictionary<EnhancedTreeNode, TreeNodeCollection>();
            mDeviceInstanceTreeNodes = new List<EnhancedTreeNode>();

            mParameterManager = parameterManager;
            mParameterUIViewModel = parameterUIViewModel;
            mGUIDispatcher = guiDispatcher;

            // Runs last, because setting SelectedNode fires AfterSelectEventHandler, which already
            // uses the view model and the parameter manager.
            BuildTreeView(backColor);
        }

        public event EventHandler<DeviceInstanceTreeNodeChangedEventArgs> DeviceInstanceTreeNodeChanged;
        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            var handlers = PropertyChanged;
            if (handlers != null)
            {
                handlers.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Raises PropertyChanged only when a different device node becomes current.
        /// </summary>
        public EnhancedTreeNode CurrentDeviceInstanceTreeNode
        {
            get
            {
                return mCurrentDeviceInstanceTreeNode;
            }
            private set
            {
                if (value != mCurrentDeviceInstanceTreeNode)
                {
                    mCurrentDeviceInstanceTreeNode = value;
                    OnPropertyChanged("CurrentDeviceInstanceTreeNode");
                }
            }
        }

        private void BuildTreeView(Color backColor)
        {
            mTreeView.Nodes.Clear();
            mTreeView.HideSelection = false;
            mTreeView.BackColor = backColor;

            foreach (var deviceInstance in mParameterManager.DeviceInstances)
            {
                //manages siblings in treeview hierarchy foro index calculation (this is important because root menu parameters may be "Not Visible")
                var siblingNodesForIndex = new List<EnhancedTreeNode>();

                var deviceInstanceTreeNode = new EnhancedTreeNode(deviceInstance, mGUIDispatcher);
                mTreeView.Nodes.Add(deviceInstanceTreeNode);
                mDeviceInstanceTreeNodes.Add(deviceInstanceTreeNode);

                //device instance events
                deviceInstance.PropertyChanged += DeviceInstancePropertyChangedEventHandler;

                // Each device instance must have an entry in RootViewModelsByDeviceInstance, or
                // the indexer fails. All root lists of one device share one sibling list, so their
                // order across the device is kept.
                foreach (var parameterListViewModel in mParameterUIViewModel.RootViewModelsByDeviceInstance[deviceInstance])
                {
                    CreateNodes(deviceInstanceTreeNode.Nodes, parameterListViewModel, siblingNodesForIndex);
                }
            }

            //set the selected node to the first parameter beneath the topmost one
            mTreeView.SelectedNode = mDeviceInstanceTreeNodes[0].FirstNode;
        }

        private void CreateNodes(
            TreeNodeCollection siblingNodesForInsertion,
            ParameterListViewModel parameterListViewModel,
            List<EnhancedTreeNode> siblingNodesForIndexCalculation)
        {
            if (parameterListViewModel != null)
            {
                var node = new EnhancedTreeNode(parameterListViewModel);
                node.ParameterListViewModel.PropertyChanged +=
                    ParameterListViewModelPropertyChangedEventHandler;

                // The node is recorded as a sibling even when hidden, so later visibility changes
                // can count its position.
                siblingNodesForIndexCalculation.Add(node);

                mSiblingNodesByIndexNode.Add(node, siblingNodesForIndexCalculation);

                if (parameterListViewModel.Visible)
                {
                    siblingNodesForInsertion.Add(node);
                }

                // Hidden nodes still build their subtree under node.Nodes, so it appears complete
                // when the node is inserted later.
                mSiblingNodesByInsertionNode.Add(node, siblingNodesForInsertion);

                // Each node gets a fresh sibling list for its children; only
                // ParameterListViewModel children become nodes.
                var subNodesForIndexCalculation = new List<EnhancedTreeNode>();
                foreach (
                    var parameterTreeViewNode in
                        parameterListViewModel.Children.Where(
                            parameterTreeViewNode => parameterTreeViewNode is ParameterListViewModel))
                {
                    CreateNodes(
                        node.Nodes,
                        parameterTreeViewNode as ParameterListViewModel,
                        subNodesForIndexCalculation);
                }
            }
        }

        private void OnDeviceInstanceTreeNodeChanged(DeviceInstance deviceInstance)
        {
            var handlers = DeviceInstanceTreeNodeChanged;
            if (handlers != null)
            {
                handlers.Invoke(this, new DeviceInstanceTreeNodeChangedEventArgs(deviceInstance));
            }
        }

        /// <summary>
        /// Moves only the changed node. For example, with detections X=1, Y=2, Z=3, if Y becomes 5
        /// the new order is X, Z, Y; Y is removed and reinserted at index 2 in both the list and
        /// the tree.
        /// </summary>
        private void ReorderTreeViewAfterDeviceDetectionChanged(EnhancedTreeNode deviceInstanceTreeNode)
        {
            //there may be changes in the Datadictionary --> order may be different
            //current order
            var mCurrentOrder = mDeviceInstanceTreeNodes.Select(node => node.DeviceInstance).ToList();

            //new order by GI_DTM_DEVICE_DETECTION_SORT
            var mNewOrder =
                mDeviceInstanceTreeNodes.Select(node => node.DeviceInstance)
                    .OrderBy(instance => instance.DeviceDetection)
                    .ToList();

            // OrderBy is stable, so instances with equal DeviceDetection keep their current order,
            // and no move happens then.
            if (mCurrentOrder.SequenceEqual(mNewOrder) == false)
            {
                //remove the node an insert it again at its new position
                mDeviceInstanceTreeNodes.Remove(deviceInstanceTreeNode);
                mTreeView.Nodes.Remove(deviceInstanceTreeNode);

                for (int i = 0; i < mNewOrder.Count; i++)
                {
                    if (mNewOrder[i].Equals(deviceInstanceTreeNode.DeviceInstance))
                    {
                        mDeviceInstanceTreeNodes.Insert(i, deviceInstanceTreeNode);
                        // The insert index matches in both collections because mTreeView.Nodes
                        // holds only the device nodes, in the same order.
                        mTreeView.Nodes.Insert(i, deviceInstanceTreeNode);

                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Climbs through Parent to the top-level node, which is the device node. A top-level node
        /// returns itself.
        /// </summary>
        private EnhancedTreeNode GetDeviceInstanceTreeNode(EnhancedTreeNode childNode)
        {
            if (childNode.Parent != null)
            {
                return GetDeviceInstanceTreeNode(childNode.Parent as EnhancedTreeNode);
            }

            return childNode;
        }

        private void DeviceInstancePropertyChangedEventHandler(object sender, PropertyChangedEventArgs e)
        {
            var instance = (DeviceInstance)sender;

            if (instance == null)
            {
                return;
            }

            // Invoke the method on the GUI thread if required
            if (mGUIDispatcher.InvokeIfRequired<object, PropertyChangedEventArgs>(DeviceInstancePropertyChangedEventHandler, sender, e))
            {
                return;
            }

            if (e.PropertyName == "DeviceDetection")
            {
                // The instance must belong to a tracked device node, since First throws when
                // nothing matches.
                var deviceInstanceTreeNode = mDeviceInstanceTreeNodes.First(node => node.DeviceInstance.Equals(instance));
                // The text is refreshed before reordering, so the moved node already shows its new
                // label.
                deviceInstanceTreeNode.UpdateText();
                ReorderTreeViewAfterDeviceDetectionChanged(deviceInstanceTreeNode);
            }
        }

        private void AfterSelectEventHandler(object sender, TreeViewEventArgs e)
        {
            var node = e.Node as EnhancedTreeNode;

            if (node != null)
            {
                // Device nodes carry no parameter list, so a selection there is passed on to the
                // device's first child.
                if (mDeviceInstanceTreeNodes.Contains(node))
                {
                    //KS-16, only fire the event if there is more than one device instance
                    if (mParameterManager.DeviceInstances.Count > 1)
                    {
                        //neuen EnhancedTreeNode als Parent zurückliefern
                        OnDeviceInstanceTreeNodeChanged(node.DeviceInstance);
                    }
                    //und die erste Instanz auswählen
                    mTreeView.SelectedNode = node.FirstNode;
                    return;
                }

                mParameterUIViewModel.SelectedTreeViewNode = node.ParameterListViewModel;
                // Keeps the current device in sync with any parameter node, however deep.
                CurrentDeviceInstanceTreeNode = GetDeviceInstanceTreeNode(node);
            }
        }

        private void ParameterListViewModelPropertyChangedEventHandler(object sender, PropertyChangedEventArgs e)
        {
            var parameterListViewModel = (ParameterListViewModel)sender;

            //note: nodes must only change their parents if the value of the ParameterListViewModel.Visible changes
            //(root menu parameters are independent from the root menu selection so no change by root menu must be respected
            if (e.PropertyName == "Visible")
            {
                // Both lookups scan all entries linearly and throw if the view model has no node.
                var deviceInstanceTreeNodePair =
                    mSiblingNodesByInsertionNode.First(x => x.Key.ParameterListViewModel == parameterListViewModel);
                var parentNode = deviceInstanceTreeNodePair.Value;
                var node = deviceInstanceTreeNodePair.Key;

                var siblingNodesPair =
                    mSiblingNodesByIndexNode.First(x => x.Key.ParameterListViewModel == parameterListViewModel);
                var siblingNodes = siblingNodesPair.Value;


                //root menu parameters are independent from the root menu selection and only have "visibility properties"
                if (parameterListViewModel.Visible)
                {
                    // The node's own Visible is already true, so it counts itself. For example,
                    // with siblings A visible, B turning visible and C visible, A raises the index
                    // to 1 and B is inserted at 1, before C.
                    int indexToBeInserted = 0;
                    foreach (var sibling in siblingNodes)
                    {
                        if (sibling.ParameterListViewModel.Visible)
                        {
                            if (parameterListViewModel == sibling.ParameterListViewModel)
                            {
                                parentNode.Insert(indexToBeInserted, node);
                            }
                            indexToBeInserted++;
                        }
                    }
                }
                else
                {
                    // The node is only detached; its dictionary entries stay, so a later Visible
                    // change can put it back.
                    parentNode.Remove(node);
                }
            }
        }

        #region IDtm2Component

        public void InitDtm2(IParameterDataSetBase dataSet, DTMBObase bo) { }

        public void OnlineStateChanged(bool isOnline)
        {
            if (isOnline)
            {
                // A change in device count is taken as a new online connection, and only device
                // nodes are recreated: the view model holds root menus only for the instances it
                // was built with. The same count with different instances goes to the text update
                // instead.
                if (mParameterManager.DeviceInstances.Count != mDeviceInstanceTreeNodes.Count)
                {
                    // Wenn die Anzahl der in mDeviceInstances aktuell verwendeten DeviceInstances nicht gleich der Anzahl der in GI_MASTER verfügbaren DeviceInstances ist, wurde eine Verbindung online aufgebaut. 
                    // Nun müssen wir für jede DeviceInstance aus GI_MASTER einen neuen TreeviewNode erstellen und den Treeview neu aufbauen.

                    // Alle bisherigen TreeviewNodes aus dem Treeview entfernen
                    foreach (EnhancedTreeNode deviceInstanceTreeNode in mDeviceInstanceTreeNodes)
                    {
                        // Handlers are removed before the nodes are dropped, so old instances no
                        // longer trigger reordering.
                        deviceInstanceTreeNode.DeviceInstance.PropertyChanged -= DeviceInstancePropertyChangedEventHandler;
                        mTreeView.Nodes.Remove(deviceInstanceTreeNode);
                    }

                    // Die interne Liste mit Threeview TreeviewNodes leeren
                    mDeviceInstanceTreeNodes.Clear();

                    // Die TreeviewNodes aus den DeviceInstances neu erstellen
                    for (int i = 0; i < mParameterManager.DeviceInstances.Count; i++)
                    {
                        EnhancedTreeNode deviceInstanceTreeNode = new EnhancedTreeNode(mParameterManager.DeviceInstances[i], mGUIDispatcher);

                        // Die TreeviewNodes wieder in den Treeview und die interne Liste einfügen.
                        mTreeView.Nodes.Insert(i, deviceInstanceTreeNode);
                        mDeviceInstanceTreeNodes.Add(deviceInstanceTreeNode);

                        // Each new instance is subscribed, so DeviceDetection changes reach the
                        // reordering logic.
                        mParameterManager.DeviceInstances[i].PropertyChanged += DeviceInstancePropertyChangedEventHandler;
                    }
                }
                else
                {
                    // Nur im Falle der Single Device, sonst erfolgt der update in der PropertyChangedEventHandler der DeviceInstance (wenn sich die DeviceDetection ändert) 
                    foreach (EnhancedTreeNode deviceInstanceTreeNode in mDeviceInstanceTreeNodes)
                    {
                        // Same count: labels are refreshed in place, and no node is rebuilt or
                        // reordered.
                        deviceInstanceTreeNode.UpdateText();
                    }
                }
            }
        }

        public void PrepareToReleaseDTM2()
        {
            if (mTreeView != null)
            {
                // Unhooking AfterSelect first stops selection changes from reaching the view model
                // during release.
                mTreeView.AfterSelect -= AfterSelectEventHandler;
                //dereference node controls
                foreach (var deviceInstanceTreeNode in mDeviceInstanceTreeNodes)
                {
                    deviceInstanceTreeNode.DeviceInstance.PropertyChanged -= DeviceInstancePropertyChangedEventHandler;
                }

                // The keys are enumerated before the dictionaries are cleared, because they are
                // the only record of which view models were subscribed.
                foreach (var node in mSiblingNodesByIndexNode.Keys)
                {
                    node.ParameterListViewModel.PropertyChanged -= ParameterListViewModelPropertyChangedEventHandler;
                }

                mSiblingNodesByInsertionNode.Clear();
                mSiblingNodesByIndexNode.Clear();
            }
        }

        /// <summary>
        /// Starts as an empty list; this control adds no child components to it.
        /// </summary>
        public List<IDtm2Component> Childs { get; private set; }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Wires AfterSelect here, so selections made by BuildTreeView in the constructor already
        /// reach AfterSelectEventHandler.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            mTreeView = new System.Windows.Forms.TreeView();
            bindingTreeViewNode = new BindingSource(components);
            ((ISupportInitialize)bindingTreeViewNode).BeginInit();
            SuspendLayout();
            // 
            // mTreeView
            // 
            mTreeView.Dock = DockStyle.Fill;
            mTreeView.Location = new Point(0, 0);
            mTreeView.Name = "mTreeView";
            mTreeView.Size = new Size(136, 137);
            mTreeView.TabIndex = 0;
            mTreeView.AfterSelect += AfterSelectEventHandler;
            // 
            // TreeViewControl
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(mTreeView);
            Name = "TreeViewControl";
            Size = new Size(136, 137);
            ((ISupportInitialize)bindingTreeViewNode).EndInit();
            ResumeLayout(false);
        }
    }
}
