/*
 * Shows a device's parameter groups as a tree on a tab page and shows the selected group's
 * parameter page in a side panel. AddTree creates a tab holding a TreeView. LoadParameters must
 * then be called with that tab's index; it builds Node objects recursively from the group
 * hierarchy and creates a GUIGroup and a ParameterPage for each visible group. Selecting a node,
 * or switching tabs, goes through Selected into Activate, which builds the page's ListControl and
 * places it in Panel. Save and Check act on the edit data set, which is written into its parent or
 * into the instance data set depending on the embedded flag taken from the DTMPO. PrepareToRelease
 * removes the event hookups and hands the edit set back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;


using Ixmetia.DTMKit.Controls.Parameter;
using Ixmetia.DTMKit.Engine;
using Ixmetia.DTMKit.DeviceDescription;
using Manager = Ixmetia.DTMKit.DeviceDescription.Manager;
using Ixmetia.Common.Localization;
using Ixmetia.DTMKit.FDT;
using ListControl = Ixmetia.DTMKit.Controls.Parameter.ListControl;

namespace Ixmetia.DTMKit.Controls.Navigation
{


    public class NavigationControl : AbstractControl, IParameterView, IDtm2Component
    {

        #region Delegates
        public delegate void AfterSelectedDelegateEventHandler(object sender, TreeViewEventArgs e);

        /// <summary>
        /// Raised by OnAcceptChangedParameter_Received, which every activated ParameterPage is
        /// wired to, so one subscriber here hears accepted changes from all pages.
        /// </summary>
        public AcceptChangedParamDelegate OnAcceptChangedParameter;

        #endregion

        #region Fields
        // -- variables
        private Kernel mKernel;

        private Manager mManager;
        /// <summary>
        /// The edit set is what the pages bind to; the instance set comes from the manager and is
        /// the Save target when the control is not embedded.
        /// </summary>
        private ParameterDataSet mEditDataSet, mInstanceDataSet;

        private TreeView mTreeViewOfCurrentTabPage;
        /// <summary>
        /// Root of the tree built by the last LoadParameters call; visibility refreshes and
        /// PrepareToRelease start from it.
        /// </summary>
        private Node mTreeViewNode;

        /// <summary>
        /// Copied from the DTMPO in LoadParameters; it picks the Save and release target and makes
        /// Activate apply the edit set's online state to all pages.
        /// </summary>
        private bool mIsEmbeddedControl;

        private TabControl tabControl;
        public Splitter Splitter;
        public Panel Panel;
        private ResourceManagerSetter resourceManagerSetter1;
        private IContainer components;

        private readonly ILocalizationManager mLocalization;

        #endregion
        #region Private Fields

        /// <summary>
        /// Top-level pages keyed by group name; SortedList.Add throws if two top-level groups share
        /// a name.
        /// </summary>
        SortedList mPages = new SortedList();

        /// <summary>
        /// Pages of nested groups, kept apart so ReadOnly looks only at top-level pages while
        /// release and enable/disable walk both lists.
        /// </summary>
        ArrayList mInnerPages = new ArrayList();

        DTMPO mPO = null;

        /// <summary>
        /// Maps each loaded ParameterGroup to its GUIGroup; the same table is handed to every
        /// ParameterPage, and Hashtable.Add throws if a group is loaded twice.
        /// </summary>
        Hashtable mAllGUIGroups = new Hashtable();

        #endregion

        // -- properties
        public ParameterPage SelectedPage { get; private set; }

        public int NTabs
        {
            get { return this.tabControl.TabPages.Count; }
        }

        #region Properties

        public IAccessRights AccessRights { get; set; } = new AccessRights();

        public bool CheckAccessRights { get; set; }

        public bool ShowGroupIdentifier { get; set; } = true;

        public bool ShowInternalID { get; set; } = true;

        public Color GroupColor { get; set; } = Color.Gray;

        /// <summary>
        /// True only when every top-level page is read-only, and also true when no pages are loaded
        /// yet.
        /// </summary>
        public bool ReadOnly
        {
            get
            {
                foreach (Page p in mPages.Values)
                {
                    if (p.ReadOnly == false)
                        return false;
                }

                return true;
            }
        }

        public TabControl TabControl
        {

            get
            {
                return tabControl;
            }

        }

        public Font GroupFont { get; set; } = new Font("Segoe UI", 15f, FontStyle.Bold, GraphicsUnit.Pixel, ((byte)(0)));

        public Color GroupFontColor { get; set; } = Color.Black;

        #endregion

        #region Constructor/Destructor
        public NavigationControl(ILocalizationManager localization)
        {
            mLocalization = localization;
            InitializeComponent();
        }

        #endregion

        #region Public Methods
        /// <summary>
        /// Returns the new tab's index, which is the tabIndex LoadParameters expects; the TreeView
        /// is the tab's first control, which LoadParameters and tabControl_SelectedIndexChanged
        /// read as Controls[0].
        /// </summary>
        public int AddTree(string name)
        {
            TreeView tv = new TreeView();
            tv.Dock = DockStyle.Fill;
            tv.AfterSelect += new TreeViewEventHandler(this.Selected);
            tv.KeyPress += new KeyPressEventHandler(this.OnKeyPressed);
            TabPage tp = new TabPage(name);
            tp.Controls.Add(tv);
            this.tabControl.TabPages.Add(tp);
            return this.tabControl.TabPages.Count - 1;
        }

        public TabPage Tab(int id)
        {
            return this.tabControl.TabPages[id];
        }

        public void LoadParameters(int tabIndex, Kernel kernel, Manager manager, ParameterView view, IParameterControlFactory factory, ParameterDataSet editDataSet, DTMPO po)
        {
            mKernel = kernel;
            mManager = manager;
            mEditDataSet = editDataSet;
            mInstanceDataSet = mManager.InstanceDataSet;
            mPO = po;
            mIsEmbeddedControl = mPO.IsEmbeddedControl;
            // Later calls replace this reference, so visibility refreshes act only on the tree
            // filled last.
            mTreeViewOfCurrentTabPage = (TreeView)tabControl.TabPages[tabIndex].Controls[0];

            // Returns null when the root group is hidden for the current access rights; then
            // nothing is added and no page is activated.
            mTreeViewNode = LoadParameters(view.Group, true, factory, null);

            if (mTreeViewNode != null)
            {
                mTreeViewOfCurrentTabPage.Nodes.Add(mTreeViewNode);
                // Nodes are first shown in full by LoadParameters; this pass then removes the
                // children whose GUIGroup reports them hidden.
                UpdateTreeViewNodesVisibility(mTreeViewNode);
                Activate(mTreeViewNode.Page);
            }
        }

        public void Activate(Page p)
        {
            // Re-selecting the shown page does nothing, so the ListControl is not rebuilt each
            // time its node is clicked.
            if (this.SelectedPage != p)
            {
                this.SelectedPage = p as ParameterPage;

                ListControl pnl = p.View as ListControl;
                this.Panel.SuspendLayout();
                pnl.Build(true);
                this.Panel.Controls.Clear();
                this.Panel.Controls.Add(p.View);
                if (mIsEmbeddedControl)
                    EnableDisableParameterControls(mEditDataSet.IsOnlineData);
                this.Panel.ResumeLayout(true);
                // Runs only after layout has resumed, once the view is inside Panel.
                pnl.AdjustSubControlsPositionInsideTheParameterControl();

                // The handler is added only while the page has none, so activating the same page
                // again does not subscribe twice.
                if ((p as ParameterPage).OnAcceptChangedParameter == null)
                    (p as ParameterPage).OnAcceptChangedParameter += new AcceptChangedParamDelegate(this.OnAcceptChangedParameter_Received);
            }
        }

        public bool Check()
        {
            return mEditDataSet.Check();
        }

        public override void PrepareToRelease()
        {
            foreach (Page p in mPages.Values)
                p.PrepareToRelease();

            foreach (Page p in mInnerPages)
                p.PrepareToRelease();

            // Each group with a dependency parameter had its GUIGroup listening to that
            // parameter's change event; the handler is removed from the value read back from the
            // edit set.
            foreach (ParameterGroup group in mAllGUIGroups.Keys)
            {
                GUIGroup parameterControl = mAllGUIGroups[group] as GUIGroup;
                if (group.Dependency.DependencyOnParameter != null)
                {
                    ParameterValue dependedParam = mEditDataSet.Read(group.Dependency.DependencyOnParameter);
                    dependedParam.ParameterChangedEvent -= parameterControl.OnGroupDependencyParameterChanged;
                }
                parameterControl.ParameterControls.Clear();
            }
            mAllGUIGroups.Clear();
            // Null when the root group was hidden or LoadParameters never ran.
            if (mTreeViewNode != null)
                DisposeTreeViewNode(mTreeViewNode);

            // The edit set is released from whichever set Save writes into, its parent when
            // embedded and the instance set otherwise.
            if (mIsEmbeddedControl)
                mEditDataSet.Parent.PrepareToRelease(mEditDataSet);
            else
                mInstanceDataSet.PrepareToRelease(mEditDataSet);

            mPO = null;
        }

        /// <summary>
        /// Unhooks the redraw event page by page; Childs is cleared before recursing, so the walk
        /// follows only the nodes currently shown in Nodes.
        /// </summary>
        void DisposeTreeViewNode(Node parentNode)
        {
            ParameterPage ppage = parentNode.Page as ParameterPage;
            if (ppage != null)
                ppage.ParameterView.RedrawTreeViewEvent -= this.OnUpdateTreeViewNodesVisibility;
            parentNode.Childs.Clear();
            foreach (Node childNode in parentNode.Nodes)
            {
                DisposeTreeViewNode(childNode);
            }
        }

        public bool Save(bool saveAll)
        {
            bool result;
            if (mIsEmbeddedControl)
                result = mEditDataSet.Save(mEditDataSet.Parent, saveAll);
            else
                result = mEditDataSet.Save(mInstanceDataSet, saveAll);
            return result;
        }

        /// <summary>
        /// When embedded, paramList is not passed on and the whole edit set is saved into its
        /// parent, the same as Save(bool).
        /// </summary>
        public bool Save(ICollection paramList, bool saveAll)
        {
            bool result;
            if (mIsEmbeddedControl)
                result = mEditDataSet.Save(mEditDataSet.Parent, saveAll);
            else
                result = mEditDataSet.Save(mInstanceDataSet, paramList, saveAll);
            return result;
        }

        public bool Restore()
        {
            return true;
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Groups that are not visible return null, so none of their subgroups is loaded. Only the
        /// root call passes _istoplevel true, which files its page in mPages; every deeper page
        /// goes to mInnerPages. Each GUIGroup gets its parent's GUIGroup, which mirrors the group
        /// nesting.
        /// </summary>
        Node LoadParameters(ParameterGroup _grp, bool _istoplevel, IParameterControlFactory factory, GUIGroup _parentGUIGroup)
        {
            //add node only if the ParameterGroup is visible
            if (_grp.Visible(this.AccessRights, ParameterGroup.CallingDialog.ParameterDialog) == false)
                return null;

            GUIGroup guiGroup = new GUIGroup(_grp, mEditDataSet, _parentGUIGroup);
            mAllGUIGroups.Add(_grp, guiGroup);

            ParameterPage page = null;
            if (mIsEmbeddedControl)
                page = new ParameterPage(true, true, mKernel, _grp, mManager, mEditDataSet, factory, mAllGUIGroups);
            else
                page = new ParameterPage(mEditDataSet.IsOnlineData, mEditDataSet.IsOnlineData, mKernel, _grp, mManager, mEditDataSet, factory, mAllGUIGroups);

            page.ParameterView.RedrawTreeViewEvent += this.OnUpdateTreeViewNodesVisibility;
            page.ParameterView.AccessRights = this.AccessRights;

            if (_istoplevel)
                mPages.Add(_grp.Name, page);
            else
                mInnerPages.Add(page);

            // Display settings are copied once when the page is created, so changing these
            // properties later does not affect pages already loaded.
            page.ParameterView.ShowGroupIdentifier = this.ShowGroupIdentifier;
            page.ParameterView.ShowInternalID = this.ShowInternalID;
            page.ParameterView.CheckAccessRights = this.CheckAccessRights;
            page.ParameterView.GroupColor = this.GroupColor;
            page.ParameterView.GroupFontColor = this.GroupFontColor;
            page.ParameterView.BackColor = this.BackColor;
            page.ParameterView.GroupFont = this.GroupFont;

            string nodeName = "";
            // With the identifier shown, a group with identifier "1.2" and label "Setup" is named
            // "1.2 Setup"; otherwise just "Setup".
            if (this.ShowGroupIdentifier)
                nodeName = _grp.Identifier.Text.Value + " " + _grp.Label.Text.Value;
            else
                nodeName = _grp.Label.Text.Value;

            Node node = new Node(nodeName);
            node.Page = page;
            node.ParameterGuiGroup = guiGroup;

            foreach (ParameterGroup pg in _grp.Groups)
            {
                Node subnode = LoadParameters(pg, false, factory, guiGroup);
                if (subnode != null)
                {
                    node.Nodes.Add(subnode);
                    // Childs keeps every loaded subnode, while Nodes holds only the ones currently
                    // displayed; UpdateTreeViewNodesVisibility rebuilds Nodes from Childs.
                    node.Childs.Add(subnode);
                }
            }
            return node;
        }

        /// <summary>
        /// Rebuilds only the visible part of the tree. A hidden child is skipped along with its
        /// subtree, which is refreshed on a later pass once the child is visible again.
        /// </summary>
        void UpdateTreeViewNodesVisibility(Node parentNode)
        {
            parentNode.Nodes.Clear();
            foreach (Node childNode in parentNode.Childs)
            {
                if (childNode.ParameterGuiGroup.CheckGroupVisibility(mEditDataSet.IsOnlineData, mEditDataSet.IsOnlineData, this.AccessRights, CheckAccessRights))
                {
                    parentNode.Nodes.Add(childNode);
                    if (childNode.Childs.Count > 0)
                        UpdateTreeViewNodesVisibility(childNode);
                }
            }
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(NavigationControl));
            this.tabControl = new System.Windows.Forms.TabControl();
            this.Splitter = new System.Windows.Forms.Splitter();
            this.Panel = new System.Windows.Forms.Panel();
            this.resourceManagerSetter1 = new Ixmetia.Common.Localization.ResourceManagerSetter();

            ComponentResourceManager resources2 = new LocalizationManagerResourceManager(mLocalization, typeof(NavigationControl));

            this.SuspendLayout();
            resources2.ApplyResources(this.tabControl, "tabControl");
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.SelectedIndexChanged += new System.EventHandler(this.tabControl_SelectedIndexChanged);
            resources2.ApplyResources(this.Splitter, "Splitter");
            this.Splitter.Name = "Splitter";
            this.Splitter.TabStop = false;
            resources2.ApplyResources(this.Panel, "Panel");
            this.Panel.Name = "Panel";
            this.Controls.Add(this.Panel);
            this.Controls.Add(this.Splitter);
            this.Controls.Add(this.tabControl);
            this.Name = "NavigationControl";
            resources2.ApplyResources(this, "$this");
            this.ResumeLayout(false);

        }

        private void tabControl_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Tag holds the node last selected on this tab; Selected stores it there.
            Node selectedNode = this.tabControl.SelectedTab.Tag as Node;

            // A tab whose tree is still empty has nothing to select (Mono raises this event when
            // AddTree adds the first tab).
            if ((this.tabControl.SelectedTab.Controls[0] as TreeView).Nodes.Count == 0) return;

            // Without a stored node the first root node is selected.
            if (selectedNode == null)   // happens first time and when switching from a page without Nodes
            {
                (this.tabControl.SelectedTab.Controls[0] as TreeView).SelectedNode = (this.tabControl.SelectedTab.Controls[0] as TreeView).Nodes[0];
            }
            else
            {
                (this.tabControl.SelectedTab.Controls[0] as TreeView).SelectedNode = selectedNode;
                // Assigning the node the tree already has selected raises no AfterSelect, so
                // Selected is called directly to show that node's page again.
                this.Selected(this, new TreeViewEventArgs(selectedNode));
            }

            this.tabControl.SelectedTab.Controls[0].Select();
        }

        private void OnKeyPressed(object sender, KeyPressEventArgs e)
        {
            // Character 13 is Enter; it is marked handled so the tree does not act on it.
            if (Convert.ToInt32(e.KeyChar) == 13)
                e.Handled = true;
        }

        private void OnAcceptChangedParameter_Received(ParameterControl pctrl)
        {
            if (OnAcceptChangedParameter != null)
                OnAcceptChangedParameter(pctrl);
        }

        private void Selected(object sender, TreeViewEventArgs e)
        {
            // Selection events raised off the UI thread are posted back to it before controls are
            // touched.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new AfterSelectedDelegateEventHandler(this.Selected), new object[] { sender, e });
                return;
            }

            Node n = e.Node as Node;
            // Stored even when the node is not a Node (Tag becomes null), so the next tab switch
            // falls back to the first root node.
            this.tabControl.SelectedTab.Tag = n;
            if (n != null && n.Page != null)
            {
                this.Activate(n.Page);
            }
        }

        /// <summary>
        /// Clearing Nodes during the refresh removes the selected node, so the selection is saved
        /// first and assigned back afterwards.
        /// </summary>
        void OnUpdateTreeViewNodesVisibility(int lastSelectedContainerId)
        {
            System.Windows.Forms.TreeNode lastSelectedNode = mTreeViewOfCurrentTabPage.SelectedNode;
            UpdateTreeViewNodesVisibility(mTreeViewNode);
            mTreeViewOfCurrentTabPage.SelectedNode = lastSelectedNode;
        }

        public ParameterSearch CurrentParameterSearch
        {
            get
            {
                // Null when no page has been activated or the page has no view.
                if (this.SelectedPage != null && SelectedPage.ParameterView != null)
                    return SelectedPage.ParameterView.ParameterSearch;

                return null;
            }
        }

        void EnableDisableParameterControls(bool isOnline)
        {
            // Both lists are cast to ParameterPage, since LoadParameters creates only that type.
            foreach (Page p in mPages.Values)
            {
                ((ParameterPage)p).EnableDisableParameterControls(isOnline);
            }

            foreach (Page p in mInnerPages)
            {
                ((ParameterPage)p).EnableDisableParameterControls(isOnline);
            }
        }

        #endregion

        void IDtm2Component.InitDtm2(IParameterDataSetBase dataSet, DTMBObase BO)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        void IDtm2Component.OnlineStateChanged(bool isOnline)
        {
            EnableDisableParameterControls(isOnline);
        }

        void IDtm2Component.PrepareToReleaseDTM2()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public List<IDtm2Component> Childs
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }
    }

    /// <summary>
    /// Tree node carrying its group's page and GUIGroup; its Childs list is the full set of loaded
    /// children from which the displayed Nodes are rebuilt.
    /// </summary>
    internal class Node : TreeNode
    {
        public Page mPage;

        public Page Page
        {
            get { return mPage; }
            set { mPage = value; }
        }

        private List<Node> childs;
        public List<Node> Childs
        {
            get { return childs; }
            private set { childs = value; }
        }

        public GUIGroup ParameterGuiGroup
        {
            get;
            set;
        }

        public Node(string _name)
            : base(_name)
        {
            // Created empty so LoadParameters and UpdateTreeViewNodesVisibility can use Childs
            // without null checks.
            this.childs = new List<Node>();
        }
    }
}
