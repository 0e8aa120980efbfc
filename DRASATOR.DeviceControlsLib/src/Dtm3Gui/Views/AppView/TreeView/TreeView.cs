namespace DRASATOR.DeviceControlsLib.Dtm3Gui.Views.AppView.TreeView
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows.Forms;
    using DRASATOR.DeviceControlsLib.GuiDescription.AppView;
    using DRASATOR.DeviceControlsLib.GuiDescription.Common;
    using DRASATOR.DTMLib;
    using DRASATOR.DTMLib.DeviceTypes;
    using DRASATOR.DTMLib.Engine;
    using DRASATOR.ExtensionPlugIn.ComInterfaces;
    using DRASATOR.IDTMLib.DeviceInformation;
    using Ixmetia.DTMKit;
    using Ixmetia.DTMKit.DeviceDescription;
    using Config = DRASATOR.DTMLib.Config;

    /// <summary>
    /// This class is a Tree visualization of the AppView Level 1 + 3 configuration.
    /// </summary>
    public partial class TreeView : UserControl, ITreeView, IDtm2Component, IView
    {
        /// <summary>
        /// Created in InitView, not by the designer, so it is null until then.
        /// </summary>
        private System.Windows.Forms.TreeView mTreeControl;

        private Kernel mKernel;

        private IDtmGuiManagerNew mDtmGuiManager;

        /// <summary>
        /// Initializes a new instance of the <see cref="TreeView" /> class.
        /// </summary>
        public TreeView()
        {
            this.InitializeComponent();
            // Nothing in this class adds to Childs.
            this.Childs = new List<IDtm2Component>();
        }

        /// <summary>
        /// Event raised when a node in the tree view control was selected.
        /// </summary>
        public event Action<Level2Descriptor, DeviceContainer> OnNodeSelected;

        /// <summary>
        /// Gets a list of IDtm2Component instances.
        /// </summary>
        public List<IDtm2Component> Childs { get; private set; }

        /// <summary>
        /// Initializes the DTM2
        /// </summary>
        /// <param name="dataSet">The DTM2 data set.</param>
        /// <param name="bo">The DTM2 BO base.</param>
        public void InitDtm2(IParameterDataSetBase dataSet, DTMBObase bo) => InitDTM2(dataSet as ParameterDataSet, bo);
        public void InitDTM2(ParameterDataSet dataSet, DTMBObase bo)
        {
            // InitView reads mKernel while building nodes, so this must run first.
            this.mKernel = (Kernel)bo.Kernel;
        }

        /// <summary>
        /// Changes the online state of the application view.
        /// </summary>
        /// <param name="isOnline">if set to true the application is online otherwise false</param>
        public void OnlineStateChanged(bool isOnline)
        {
        }

        /// <summary>
        /// DTM2 and all child elements is about to be released.
        /// </summary>
        public void PrepareToReleaseDTM2()
        {
            // mTreeControl is null if InitView never ran.
            if (this.mTreeControl != null)
            {
                this.mTreeControl.AfterSelect -= this.mTreeControl_AfterSelect;
            }
        }

        /// <summary>
        /// Inits the TreeView control.
        /// </summary>
        /// <param name="dtmGuiManager">The DRASATOR GUI manager.</param>
        /// <param name="appViewDescription">The app view description.</param>
        public void InitView(IDtmGuiManagerNew dtmGuiManager, AppViewDescriptor appViewDescription)
        {
            this.mDtmGuiManager = dtmGuiManager;
            this.mTreeControl = new System.Windows.Forms.TreeView();
            this.mPanelMain.Controls.Add(this.mTreeControl);
            this.mTreeControl.Dock = DockStyle.Fill;
            this.mTreeControl.BackColor = Config.DRASATORBlue;
            this.mTreeControl.ForeColor = Config.DRASATORWhite;
            // Keeps the current page highlighted while focus is in an applet.
            this.mTreeControl.HideSelection = false;
            this.mTreeControl.AfterSelect += new TreeViewEventHandler(this.mTreeControl_AfterSelect);

            this.CreateLevel1TreeNodes(appViewDescription.Level1Description);
        }

        /// <summary>
        /// Selects the first node in the tree structure.
        /// </summary>
        public void SelectFirstNode()
        {
            if (this.mTreeControl != null && this.mTreeControl.Nodes != null && this.mTreeControl.Nodes.Count > 0)
            {
                // Reset first, because assigning the node that is already selected raises no
                // AfterSelect. This way each call loads the first page again.
                this.mTreeControl.SelectedNode = null;
                this.mTreeControl.SelectedNode = this.mTreeControl.Nodes[0];
            }
        }

        /// <summary>
        /// Creates the level1 tree nodes with all existing device containers.
        /// </summary>
        /// <param name="level1Descriptors">The level1 descriptors.</param>
        private void CreateLevel1TreeNodes(List<Level1Descriptor> level1Descriptors)
        {
            // A descriptor without a device type gives one node with no container. A descriptor
            // with a device type gives one node per matching device container.
            foreach (var level1 in level1Descriptors)
            {
                // This path also checks the VisibilityDescription of the level1 descriptor.
                if (level1.DeviceTypeDescription == null || level1.DeviceTypeDescription.ModuleType == null)
                {
                    // if no device type is defined => level1 node is created when visible
                    if (this.IsLevelVisible(level1.VisibilityDescription))
                    {
                        this.CreateLevel1TreeNode(level1);
                    }

                    continue;
                }

                // Two matching containers give two nodes, told apart by the bus id suffix.
                foreach (var container in this.mKernel.DeviceContainers)
                {
                    if (container.ContainsModuleType(level1.DeviceTypeDescription.ModuleType.Value))
                    {
                        bool showNode = false;

                        //create pump node
                        switch (level1.DeviceTypeDescription.ModuleType.Value)
                        {
                            case ModuleType.Drive:
                                showNode = true;
                                break;
                            case ModuleType.HMI:
                                // HMI nodes need an HmiType in the description and that type in
                                // the container; otherwise no node is made.
                                if (level1.DeviceTypeDescription.HmiType.HasValue && container.ContainsHmiType(level1.DeviceTypeDescription.HmiType.Value))
                                {
                                    showNode = true;
                                }

                                break;
                            default:
                                // Aborts building the tree. The exception leaves InitView, and
                                // nodes created so far stay in the tree.
                                throw new ArgumentOutOfRangeException("Error in Level1 Description. Invalid ModuleType value. A node can only be created for device containers with an hmi subdevice or a pump subdevice.");
                        }

                        if (showNode && this.IsLevelVisible(level1.VisibilityDescription))
                        {
                            this.CreateLevel1TreeNode(level1, container, level1.DeviceTypeDescription.ModuleType.Value);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Determines whether a level is visible in TreeView and for which users.
        /// </summary>
        /// <param name="visibilityDescription">The visibility description.</param>
        /// <returns>A value indicating whether node IsLevelVisible</returns>
        private bool IsLevelVisible(VisibilityDescriptor visibilityDescription)
        {
            // No description means visible. Online state and user rights are read only when the
            // node is built.
            return visibilityDescription == null || visibilityDescription.CheckAll(this.mDtmGuiManager.OnlineServices.IsOnline, this.mKernel.UserInformation.Rights);
        }

        /// <summary>
        /// Determines whether a tree node for the given device container already exists
        /// </summary>
        /// <param name="deviceContainer">The device container.</param>
        /// <returns>returns true if a tree node for the given device container already exists</returns>
        private bool DeviceContainerNodeAlreadyExists(DeviceContainer deviceContainer)
        {
            foreach (TreeNode node in this.mTreeControl.Nodes)
            {
                var level1Node = node as Level1TreeNode;
                if (level1Node != null && level1Node.DeviceContainer != null && level1Node.DeviceContainer == deviceContainer)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Creates a Level1 tree node for a certain module type (e.g. pump).
        /// </summary>
        /// <param name="level1Descriptor">The level1 descriptor.</param>
        /// <param name="deviceContainer">The device container.</param>
        /// <param name="associatedModuleType">Type of the associated module.</param>
        private void CreateLevel1TreeNode(Level1Descriptor level1Descriptor, DeviceContainer deviceContainer, ModuleType associatedModuleType)
        {
            var level1Node = this.CreateLevel1TreeNode(level1Descriptor);

            if (level1Node != null)
            {
                level1Node.DeviceContainer = deviceContainer;
                var subDevice = deviceContainer.GetSubDeviceByModuleType(associatedModuleType);
                if (subDevice != null)
                {
                    // Example: text "Pump" with bus id 3 gives "Pump (3)". Without the sub device
                    // the text stays unchanged.
                    level1Node.Text = level1Node.Text + " (" + subDevice.Address.BusId.ToString() + ")";
                }
            }
        }

        /// <summary>
        /// Creates the level1 tree node.
        /// </summary>
        /// <param name="level1Descriptor">The level1 configuration descriptor.</param>
        /// <returns>the created Level1TreeNode instance</returns>
        private Level1TreeNode CreateLevel1TreeNode(Level1Descriptor level1Descriptor)
        {
            var level1Node = new Level1TreeNode(level1Descriptor);
            level1Node.Text = this.GetValueFromLocalizedString(level1Descriptor.LanguageDescription.Text);
            level1Node.ToolTipText = this.GetValueFromLocalizedString(level1Descriptor.LanguageDescription.Help);
            // The level1 node is added even when none of its level2 descriptors is visible.
            this.mTreeControl.Nodes.Add(level1Node);

            foreach (var level2 in level1Descriptor.Level2Description)
            {
                if (this.IsLevelVisible(level2.VisibilityDescription))
                {
                    this.CreateLevel2TreeNode(level2, level1Node);
                }
            }

            return level1Node;
        }

        /// <summary>
        /// Creates the level2 tree node as a child of a level1 node.
        /// </summary>
        /// <param name="level2Descriptor">The level2 configuration descriptor.</param>
        /// <param name="level1ParentNode">The level1 parent node.</param>
        private void CreateLevel2TreeNode(Level2Descriptor level2Descriptor, Level1TreeNode level1ParentNode)
        {
            var level2Node = new Level2TreeNode(level2Descriptor);
            level2Node.Text = this.GetValueFromLocalizedString(level2Descriptor.LanguageDescription.Text);
            level2Node.ToolTipText = this.GetValueFromLocalizedString(level2Descriptor.LanguageDescription.Help);

            level1ParentNode.Nodes.Add(level2Node);
        }

        /// <summary>
        /// Gets the value from LocalizedStringCollection: if a locale language is set then first try to find the value in it Otherwise gets the default value.
        /// </summary>
        /// <param name="localizedString">The localized string.</param>
        /// <returns>A String instance value from LocalizedStringCollection</returns>
        private string GetValueFromLocalizedString(Ixmetia.Common.Localization.String localizedString)
        {
            // A missing text gives an empty label or tooltip.
            if (localizedString == null)
            {
                return string.Empty;
            }

            return localizedString.Value;
        }

        /// <summary>
        /// Handles the AfterSelect event of the TreeView control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="TreeViewEventArgs" /> instance containing the event data.</param>
        private void mTreeControl_AfterSelect(object sender, TreeViewEventArgs e)
        {
            try
            {
                // Detached so that moving the selection below does not raise this handler again.
                // The finally block reattaches it even after an exception.
                this.mTreeControl.AfterSelect -= this.mTreeControl_AfterSelect;

                Level2Descriptor level2Desc = null;
                DeviceContainer deviceContainer = null;

                var level1TreeNode = e.Node as Level1TreeNode;

                if (level1TreeNode != null)
                {
                    // Null for a level1 node created without a device type.
                    deviceContainer = level1TreeNode.DeviceContainer;
                    if (level1TreeNode.Nodes != null && level1TreeNode.Nodes.Count > 0)
                    {
                        // in case the Level1TreeNode was created with sub Level2TreeNodes
                        if (level1TreeNode.Nodes[0] is Level2TreeNode level2TreeNode && level2TreeNode.LevelDescription != null)
                        {
                            level2Desc = level2TreeNode.LevelDescription;
                            this.mTreeControl.SelectedNode = level2TreeNode;
                        }
                    }
                }
                else
                {
                    var level2TreeNode = e.Node as Level2TreeNode;
                    if (level2TreeNode != null && level2TreeNode.LevelDescription != null)
                    {
                        level2Desc = level2TreeNode.LevelDescription;
                        // Level2 pages take the device container of their parent node.
                        if (level2TreeNode.Parent is Level1TreeNode level1Node)
                        {
                            deviceContainer = level1Node.DeviceContainer;
                        }
                    }
                }

                if (level2Desc != null)
                {
                    if (this.OnNodeSelected != null)
                    {
                        // Subscribers run synchronously while AfterSelect is detached, so a
                        // selection change they make raises no second event.
                        this.OnNodeSelected(level2Desc, deviceContainer);
                    }
                }
                else
                {
                    var message = string.Format("No level2Description available for selected node '{0}'", e.Node.Text);
                    // Only logged. The applets loaded before stay visible because OnNodeSelected
                    // is not raised.
                    this.mKernel.ErrorLogger.Error(message);
                }
            }
            finally
            {
                this.mTreeControl.AfterSelect += this.mTreeControl_AfterSelect;
            }
        }
    }
}
