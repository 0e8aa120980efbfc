namespace DRASATOR.DeviceControlsLib.Dtm3Gui.Views
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;
    using Crownwood.DotNetMagic.Common;
    using Crownwood.DotNetMagic.Controls;
    using DRASATOR.BusinessModel;
    using DRASATOR.DTMLib;
    using DRASATOR.DTMLib.Engine;
    using System;
    using DRASATOR.GUILib;
    using Ixmetia.DTMKit;
    using Ixmetia.DTMKit.DeviceDescription;
    using Ixmetia.Common.Localization;
    using DRASATORDeviceDescription = DRASATOR.DeviceDescription;
    using TabControl = Crownwood.DotNetMagic.Controls.TabControl;
    using TabPage = Crownwood.DotNetMagic.Controls.TabPage;

    /// <summary>
    /// Contains all views.
    /// </summary>
    public class ViewsContainer : UserControl, Views.IViewsContainer, IDtm2Component
    {
        /// <summary>
        /// DTM2 GUI Manager
        /// </summary>
        private readonly IDtmGuiManagerNew mDtmGuiManager;

        /// <summary>
        /// Tab control holding all view tabs
        /// </summary>
        private TabControl mViewsTabControl;

        /// <summary>
        /// DTM2 BO
        /// </summary>
        private DTMBObase mBo;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Initializes a new instance of the <see cref="ViewsContainer"/> class.
        /// </summary>
        /// <param name="dtmGuiManager">The DTM GUI manager.</param>
        public ViewsContainer(IDtmGuiManagerNew dtmGuiManager)
        {
            // mBo and the tab control are only set in InitDtm2. ShowView, FindTabPage and the
            // close handling all need InitDtm2 to have run first.
            mDtmGuiManager = dtmGuiManager;
            InitializeComponent();
            Childs = new List<IDtm2Component>();
        }

        /// <summary>
        /// Shows the given view in view container.
        /// </summary>
        /// <param name="view">The view. It must be a Windows Forms User Control.</param>
        /// <param name="commandHandlerId">The command handler identifier which was registered by the view at the Command Manager.</param>
        /// <param name="tabPageTitle">The tab page title.</param>
        /// <param name="tabPageTooltip">The tab page tooltip.</param>
        public void ShowView(IDtm2Component view, string commandHandlerId, string tabPageTitle, string tabPageTooltip)
        {
            // Invalid arguments are rejected before any tab page is created.
            if (view == null)
            {
                throw new System.ArgumentException(string.Format("View may not be null. The view {0} can not be shown.", tabPageTitle), "view");
            }

            // The command handler id is the only key FindTabPage uses to locate a view again, so
            // null or empty is refused.
            if (string.IsNullOrEmpty(commandHandlerId))
            {
                ThrowCommandHandlerIdArgumentException(tabPageTitle, commandHandlerId);
            }

            
            // Selection is set after layout resumes. The SelectionChanged handler then deactivates
            // the previous view and activates the new one.
            SuspendLayout();

            // Add new view tab page to the tab view
            TabPage newTabPage = AddTabPage(view, commandHandlerId, tabPageTitle, tabPageTooltip);

            // Resume layout for entire container
            ResumeLayout(false);

            // Indicate as selected tab page
            mViewsTabControl.SelectedTab = newTabPage;
        }

        /// <summary>
        /// Throws the command handler id argument exception.
        /// </summary>
        /// <param name="tabPageTitle">The tab page title.</param>
        /// <param name="commandHandlerId">The command handler id.</param>
        private void ThrowCommandHandlerIdArgumentException(string tabPageTitle, string commandHandlerId)
        {
            throw new System.ArgumentException(string.Format("Command Handler Id may not be null or empty. The view {0} can not be shown.", tabPageTitle), "commandHandlerId");
        }

        /// <summary>
        /// Shows the given view in view container.
        /// </summary>
        /// <param name="commandHandlerId">The command handler identifier which was registered by the view at the Command Manager.</param>
        /// <param name="tabPageTitle">The tab page title.</param>
        /// <param name="tabPageTooltip">The tab page tooltip.</param>
        public void ShowView(string commandHandlerId, string tabPageTitle, string tabPageTooltip)
        {
            // This overload only reselects an existing tab and never creates one. An unknown id is
            // reported through the kernel, not thrown.
            if (string.IsNullOrEmpty(commandHandlerId))
            {
                ThrowCommandHandlerIdArgumentException(tabPageTitle, commandHandlerId);
            }

            var tabPageChild = FindTabPage(commandHandlerId);

            // Show tab page if found
            if (tabPageChild != null)
            {
                mViewsTabControl.SelectedTab = tabPageChild;
                return;
            }

            string message = string.Format(mDtmGuiManager.Bo.Kernel.Localization.GetResString(DRASATOR.DTMLib.Config.DefaultResource + "ERR_TEXT_COULD_NOT_FIND_VIEW"), tabPageTitle, commandHandlerId);
            mBo.Kernel.OnError(message);
        }

        /// <summary>
        /// Finds the tab page.
        /// </summary>
        /// <param name="commandHandlerId">The command handler id.</param>
        /// <returns>The tab page containing the command handler id. If it doesn't exist null is returned.</returns>
        private ViewTabPage FindTabPage(string commandHandlerId)
        {
            // Cast throws if any page is not a ViewTabPage; every page added through AddTabPage is
            // one. Ids are not checked for duplicates when added, so Find returns the first
            // matching page.
            return mViewsTabControl.TabPages.Cast<ViewTabPage>().ToList().Find(tabPageChild => tabPageChild.CommandHandlerId == commandHandlerId);
        }

        /// <summary>
        /// Determines whether view for the given command handler id is alive.
        /// </summary>
        /// <param name="commandHandlerId">The command handler id.</param>
        /// <returns>Returns true if view exists for the given command handler id otherwise false</returns>
        bool IViewsContainer.IsViewAlive(string commandHandlerId)
        {
            // Null or empty never matches a page, so the search is skipped.
            if (string.IsNullOrEmpty(commandHandlerId))
            {
                return false;
            }

            var tabPageChild = FindTabPage(commandHandlerId);

            if (tabPageChild != null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Occurs when [on view closed].
        /// </summary>
        public event OnViewClosedDelegate OnViewClosed;

        /// <summary>
        /// Raises event for On View Closed
        /// </summary>
        /// <param name="dtm2Component">The DTM2 component.</param>
        protected virtual void OnRaiseViewClosed(IDtm2Component dtm2Component)
        {
            if (OnViewClosed != null)
            {
                OnViewClosed(dtm2Component);
            }
        }

        /// <summary>
        /// InitDtm2
        /// </summary>
        /// <param name="dataSet">DTM GUI dataset</param>
        /// <param name="bo">DTM2 BO</param>
        public void InitDtm2(IParameterDataSetBase dataSet, DTMBObase bo)
        {
            // The tab control is created here, not in the constructor.
            SuspendLayout();
            mBo = bo;

            // Create Tab Control
            mViewsTabControl = new TabControl();
            mViewsTabControl.Dock = DockStyle.Fill;

            mViewsTabControl.Appearance = VisualAppearance.MultiDocument;
            mViewsTabControl.Style = VisualStyle.IDE;

            mViewsTabControl.ClosePressed += mViewsTabControl_ClosePressed;
            mViewsTabControl.SelectionChanged += mViewsTabControl_SelectionChanged;

            Controls.Add(mViewsTabControl);
            ResumeLayout(false);
        }

        /// <summary>
        /// Will be used to set the control enabled if the online state changeses
        /// </summary>
        /// <param name="isOnline">TRUE means online, FALSE is offline</param>
        public void OnlineStateChanged(bool isOnline)
        {
        }

        /// <summary>
        /// prepare to release DTM2 component.
        /// </summary>
        public void PrepareToReleaseDTM2()
        {
            // Handlers are detached first so that clearing the pages does not run the selection
            // and close logic during release.
            mViewsTabControl.ClosePressed -= mViewsTabControl_ClosePressed;
            mViewsTabControl.SelectionChanged -= mViewsTabControl_SelectionChanged;

            foreach (TabPage viewContainerTabPage in mViewsTabControl.TabPages)
            {
              // The view controls are removed from their pages, not disposed. Childs is left as it
              // is.
              viewContainerTabPage.Controls.Clear();
            }

            mViewsTabControl.TabPages.Clear();
        }

        /// <summary>
        /// Gets a list with child childs. Used for running things such as HardwareUpdater.
        /// </summary>
        public List<IDtm2Component> Childs { get; private set; }

        /// <summary>
        /// Adds a tab page for selected parameter type.
        /// </summary>
        /// <param name="view">The view.</param>
        /// <param name="commandHandlerId">Command handler identifier</param>
        /// <param name="tabPageTitle">TabPage text</param>
        /// <param name="tabPageToolTip">The tab page tool tip.</param>
        /// <returns>The tab page.</returns>
        private TabPage AddTabPage(IDtm2Component view, string commandHandlerId, string tabPageTitle, string tabPageToolTip)
        {
            // The view must be a Control; this cast throws otherwise.
            Control viewControl = (Control)view;
            TabPage tabPage = new ViewTabPage(tabPageTitle, commandHandlerId, view);
            tabPage.ToolTip = tabPageToolTip;

            mViewsTabControl.TabPages.Add(tabPage);
            viewControl.Dock = DockStyle.Fill;
            tabPage.Controls.Add(viewControl);

            // The view stays in Childs until its tab is closed through the close button.
            Childs.Add(view);

            return tabPage;
        }

        /// <summary>
        /// Closes the selected tabpage. 
        /// </summary>
        /// <param name="sender">Close button</param>
        /// <param name="e">Close press event</param>
        private void mViewsTabControl_ClosePressed(object sender, EventArgs e)
        {
            // Only the currently selected page is closed, and only after the unsaved-changes check
            // agrees.
            var viewContainerTabControl = (TabControl)sender;
            var selectedTabPage = viewContainerTabControl.SelectedTab;
            if (selectedTabPage != null && IsCloseTabPageAllowed(selectedTabPage))
            {
                // Removing the page does not empty its Controls collection, so the loop below
                // still finds the hosted views.
                viewContainerTabControl.TabPages.Remove(selectedTabPage);

                foreach (Control control in selectedTabPage.Controls)
                {
                    IDtm2Component dtm2Component = control as IDtm2Component;
                    if (dtm2Component != null)
                    {
                        if (Childs != null && (Childs.Count > 0) && Childs.Contains(dtm2Component))
                        {
                            Childs.Remove(dtm2Component);
                        }

                        // The menu state is refreshed for each hosted component, before that
                        // component is released.
                        mDtmGuiManager.MenuManager.StateChanged();
                        mDtmGuiManager.PrepareToReleaseDtm2Component(dtm2Component);
                    }
                }
            }
        }

        /// <summary>
        /// Checks given tab page if closing is allowed.
        /// </summary>
        /// <param name="selectedTabPage">The selected tab page.</param>
        /// <returns>Returns true if tab page is allowed to close otherwise false.</returns>
        private bool IsCloseTabPageAllowed(TabPage selectedTabPage)
        {
            // Only pages hosting a ParameterView prompt, and only when the global edit data set
            // has unsaved parameters. That set is shared by all views, so the prompt covers every
            // unsaved change. With several ParameterViews on one page, the last answer decides.
            bool closingAllowed = true;
            foreach (Control control in selectedTabPage.Controls)
            {
                if (control is ParameterView.ParameterView && mDtmGuiManager.DataSetManager.DTM2GlobalEditDataSet.ExistUnsavedParameters())
                {
                    closingAllowed = UserInteractions.ShouldChangesBeDiscarded(mBo.Kernel, mDtmGuiManager.DataSetManager.DTM2GlobalEditDataSet);
                }
            }

            return closingAllowed;
        }

        /// <summary>
        /// Handles the selection changed event of the view tab control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="oldPage">The old page.</param>
        /// <param name="newPage">The new page.</param>
        private static void mViewsTabControl_SelectionChanged(TabControl sender, TabPage oldPage, TabPage newPage)
        {
            // The old view is deactivated before the new one is activated. Either page may be
            // null, and GetActivityTransmitterView then returns null.
            HandleActivityForOldView(oldPage);
            HandleActivityForNewView(newPage);
        }

        /// <summary>
        /// Deactivates the old view.
        /// </summary>
        /// <param name="oldPage">The old page.</param>
        private static void HandleActivityForOldView(TabPage oldPage)
        {
            IViewActivityTransmitter viewActivityTransmitter = GetActivityTransmitterView(oldPage);
            if (viewActivityTransmitter != null)
            {
                viewActivityTransmitter.Deactivate();
            }
        }

        /// <summary>
        /// Activates the new view.
        /// </summary>
        /// <param name="newPage">The new page.</param>
        private static void HandleActivityForNewView(TabPage newPage)
        {
            IViewActivityTransmitter viewActivityTransmitter = GetActivityTransmitterView(newPage);
            if (viewActivityTransmitter != null)
            {
                viewActivityTransmitter.Activate();
            }
        }

        /// <summary>
        /// Gets the activity transmitter view.
        /// </summary>
        /// <param name="tabPage">The tab page.</param>
        /// <returns>The activity transmitter view or null if the tab page isn't a <see cref="ViewTabPage"/>.</returns>
        private static IViewActivityTransmitter GetActivityTransmitterView(TabPage tabPage)
        {
            ViewTabPage viewTabPage = tabPage as ViewTabPage;

            // Views that do not implement IViewActivityTransmitter are skipped by both activity
            // handlers.
            return (viewTabPage != null) ? viewTabPage.View as IViewActivityTransmitter : null;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            SuspendLayout();
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Name = "ViewsContainer";
            ResumeLayout(false);
        }
    }
}
