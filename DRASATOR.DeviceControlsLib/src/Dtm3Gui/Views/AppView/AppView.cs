namespace DRASATOR.DeviceControlsLib.Dtm3Gui.Views.AppView
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using DRASATOR.DeviceControlsLib.Dtm3Gui.Views.AppView.Applet;
    using DRASATOR.DTMLib;
    using DRASATOR.DTMLib.DeviceTypes;
    using DRASATOR.DTMLib.Engine;
    using DRASATOR.ExtensionPlugIn.ComInterfaces;
    using Ixmetia.Common.ExtensionMethods;
    using Ixmetia.DTMKit;
    using Ixmetia.DTMKit.DeviceDescription;
    using AppletDeviceParameterDescriptor = DRASATOR.DeviceControlsLib.GuiDescription.AppView.Applet.DeviceParameterDescriptor;
    using DTMBO = DRASATOR.DTMLib.DTMBO;

    /// <summary>
    /// The AppView is a GUI element which can be applied to an IGuiManager instance. AppView is the main element of a DTM which are connected to a specific device and thus do not have to deal with this problem.
    /// </summary>
    public partial class AppView : UserControl, IDtm2Component, IView
    {
        private IDtmGuiManagerNew mDtmGuiManager;

        private Kernel mKernel;

        private DTMBO mBO;

        private IParameterDataSetBase mDtm2Dataset;

        /// <summary>
        /// InitDTM2 replaces this instance, so InitDTM2 must run before InitView. Otherwise
        /// InitView would work on a tree that was never placed in the panel.
        /// </summary>
        private TreeView.TreeView mTreeView = new TreeView.TreeView();

        /// <summary>
        /// Initializes a new instance of the <see cref="T:DRASATOR.DeviceControlsLib.Dtm3Gui.Views.AppView.AppView" /> class.
        /// </summary>
        public AppView()
        {
            this.InitializeComponent();
            // Holds the tree view plus the applets of the current page. Only the applets are
            // removed when the page changes.
            this.Childs = new List<IDtm2Component>();
        }

        /// <summary>
        /// Gets a list of IDtm2Component instances.
        /// </summary>
        public List<IDtm2Component> Childs { get; private set; }

        /// <summary>
        /// Initializes the DTM2
        /// </summary>
        /// <param name="dataSet">The DTM2 data set.</param>
        /// <param name="bo">The DTM2 BO base.</param>
        public void InitDtm2(IParameterDataSetBase dataSet, DTMBObase bo)
        {
            // Both casts throw InvalidCastException if the BO or its kernel is of another type.
            this.mBO = (DTMBO)bo;
            this.mKernel = (Kernel)bo.Kernel;
            this.mDtm2Dataset = dataSet;
            this.mTreeView = new TreeView.TreeView();
            this.mPanelTree.Controls.Add(this.mTreeView);
            this.mTreeView.Dock = DockStyle.Fill;
            this.mPanelTree.Width = 190;
            this.mPanelTree.BorderStyle = BorderStyle.Fixed3D;
            this.mPanelApplets.BorderStyle = BorderStyle.Fixed3D;
            // Subscribed here, before InitView selects the first node, so that first selection
            // already loads applets.
            this.mTreeView.OnNodeSelected += this.mTreeView_OnNodeSelected;
            this.mTreeView.InitDtm2(dataSet, bo);
            // The tree stays in Childs across page changes, because
            // RemoveAppletsFromChildsCollection drops only IApplet entries.
            this.Childs.Add(this.mTreeView);
            this.mSplitter.Width = 2;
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
            this.mTreeView.OnNodeSelected -= this.mTreeView_OnNodeSelected;
            this.UnregisterParameterSelectedEvents();
        }

        /// <summary>
        /// Inits the GUI manager and view description.
        /// </summary>
        /// <param name="dtmGuiManager">The DRASATOR GUI manager instance.</param>
        /// <param name="appViewDescription">The AppView description.</param>
        public void InitView(IDtmGuiManagerNew dtmGuiManager, DeviceControlsLib.GuiDescription.AppView.AppViewDescriptor appViewDescription)
        {
            this.mDtmGuiManager = dtmGuiManager;
            this.mTreeView.InitView(dtmGuiManager, appViewDescription);
            // SelectFirstNode clears and then reselects the first node, which raises
            // OnNodeSelected and loads the applets of the first page.
            this.mTreeView.SelectFirstNode();
        }

        /// <summary>
        /// Handles the OnNodeSelected event of the mTreeView instance. Releases the current defined applets and initializes the applets defined by the Level2Description.
        /// </summary>
        /// <param name="level2Description">The level2 description.</param>
        /// <param name="associatedDeviceContainer">The device container associated with the node.</param>
        private void mTreeView_OnNodeSelected(DeviceControlsLib.GuiDescription.AppView.Level2Descriptor level2Description, DeviceContainer associatedDeviceContainer)
        {
            // Runs even when no description follows, so a node without a page leaves the applet
            // panel empty.
            this.ReleaseApplets();

            if (level2Description != null)
            {
                this.LoadApplets(level2Description, associatedDeviceContainer);
            }
            else
            {
                string message = "No level2Description available for selected node";
                // Only logged as a warning; nothing is reported through the kernel.
                this.mKernel.ErrorLogger.Warn(message);
            }
        }

        /// <summary>
        /// Loads the applets from the level2Description configuration
        /// </summary>
        /// <param name="level2Description">The level2 description.</param>
        /// <param name="associatedDeviceContainer">The associated device container.</param>
        private void LoadApplets(DeviceControlsLib.GuiDescription.AppView.Level2Descriptor level2Description, DeviceContainer associatedDeviceContainer)
        {
            // Layout is suspended so the Dock values set below take effect in one pass at
            // ResumeLayout.
            this.mPanelApplets.SuspendLayout();
            List<Control> appletControls = new List<Control>();
            Control bottomControl = null;

            foreach (var appletLevelDescription in level2Description.AppletLevelDescription)
            {
                // A null result means the applet failed and its error was already reported, so it
                // is skipped.
                var applet = this.InitApplet(appletLevelDescription, associatedDeviceContainer);

                if (applet != null)
                {
                    Control appletControl = (Control)applet;
                    // The control name in Tag is used for the error message if adding the control
                    // fails.
                    appletControl.Tag = appletLevelDescription.ControlName;
                    appletControls.Add(appletControl);
                    // Ends up as the last applet, in configuration order, that loaded. It gets
                    // Dock Fill below.
                    bottomControl = (Control)applet;
                }
            }

            // WinForms docks from the end of the Controls collection backwards, so adding in
            // reverse puts the first configured applet on top. Example for applets A, B, C: they
            // are added as C, splitter, B, splitter, A. They dock as A, splitter, B, splitter, C,
            // and C fills the rest.
            appletControls.Reverse();

            foreach (var appletControl in appletControls)
            {
                try
                {
                    this.mPanelApplets.Controls.Add(appletControl);

                    //add splitter between applets
                    if (appletControls.Count > 0 && appletControls.IndexOf(appletControl) != appletControls.Count - 1)
                    {
                        this.mPanelApplets.Controls.Add(this.CreateSplitter());
                    }
                }
                catch (Exception ex)
                {
                    string controlName = Convert.ToString(appletControl.Tag);
                    this.ShowErrorUnknownErrorOnLoadingApplet(controlName, ex);
                }
            }

            // the last docking needs to be set to fill
            foreach (Control item in this.mPanelApplets.Controls)
            {
                // When no applet loaded, bottomControl is null and every control docks Top.
                if (item != bottomControl)
                {
                    item.Dock = DockStyle.Top;
                }
                else
                {
                    item.Dock = DockStyle.Fill;
                }
            }

            // true makes the pending layout run now.
            this.mPanelApplets.ResumeLayout(true);
        }

        /// <summary>
        /// Creates the splitter.
        /// </summary>
        /// <returns>a Splitter instance</returns>
        private Splitter CreateSplitter()
        {
            // A new splitter is made for each gap; its Dock is set later in LoadApplets.
            return new Splitter()
            {
                BorderStyle = BorderStyle.FixedSingle,
                Width = 4
            };
        }

        /// <summary>
        /// Initializes an applet and integrates the applet in the child collection
        /// </summary>
        /// <param name="appletLevelDescription">The applet level description.</param>
        /// <param name="associatedDeviceContainer">The associated device container.</param>
        /// <returns>An initialized instance of the IApplet interface, otherwise null if initializing failed</returns>
        private IApplet InitApplet(DeviceControlsLib.GuiDescription.AppView.Applet.AppletLevelDescriptor appletLevelDescription, DeviceContainer associatedDeviceContainer)
        {
            object control = null;
            var applet = default(IApplet);
            try
            {
                // Activator needs a public parameterless constructor. A missing type or
                // constructor throws and is reported by the catch below.
                control = Activator.CreateInstance(appletLevelDescription.ControlName.GetTypeFromPath(this.mDtmGuiManager.GuiConfigurations.Installpath));

                if (control == null)
                {
                    // should not happen
                    this.ShowErrorUnknownErrorOnLoadingApplet(appletLevelDescription.ControlName, null);
                    return null;
                }

                // init BO and with it also the applet elements
                var dtm2Component = control as IDtm2Component;
                if (dtm2Component == null)
                {
                    this.ShowErrorAppletMissingInterfaceImplementation(appletLevelDescription, typeof(IDtm2Component));
                    return null;
                }

                // The component gets the data set and BO before InitApplet runs.
                dtm2Component.InitDtm2(this.mDtm2Dataset, this.mBO);

                //class has to implement IApplet
                applet = control as IApplet;

                if (applet == null)
                {
                    this.ShowErrorAppletMissingInterfaceImplementation(appletLevelDescription, typeof(IApplet));
                    return null;
                }

                applet.InitApplet(this.mDtmGuiManager, appletLevelDescription.ConfigurationDescription, associatedDeviceContainer);
                // Subscribed and tracked only after InitApplet returned. If InitApplet throws, the
                // applet is left out of Childs and has no handler.
                applet.ParameterSelected += this.ParameterSelectedEventhandler;
                // Being in Childs lets the applet receive forwarded selections and be released on
                // the next page change.
                this.Childs.Add(dtm2Component);
            }
            catch (Exception ex)
            {
                this.ShowErrorUnknownErrorOnLoadingApplet(appletLevelDescription.ControlName, ex);
                return null;
            }

            return applet;
        }

        /// <summary>
        /// Handles the event, when a parameter is selected in one of the applets.
        /// Forwards the parameter selection only to the other applets of the child collection.
        /// </summary>
        /// <param name="applet">The applet the parameter selection belongs to.</param>
        /// <param name="deviceParameterDescriptor">The device parameter descriptor.</param>
        private void ParameterSelectedEventhandler(IApplet applet, AppletDeviceParameterDescriptor deviceParameterDescriptor)
        {
            foreach (var appletCandidate in this.Childs)
            {
                var candidate = appletCandidate as IApplet;
                // The sender is skipped so a selection is not echoed back to the applet it came
                // from.
                if (candidate != null && candidate != applet)
                {
                    candidate.SelectParameter(deviceParameterDescriptor);
                }
            }
        }

        /// <summary>
        /// Unregisters all parameter selected events.
        /// </summary>
        private void UnregisterParameterSelectedEvents()
        {
            foreach (var appletCandidate in this.Childs)
            {
                var candidate = appletCandidate as IApplet;
                if (candidate != null)
                {
                    candidate.ParameterSelected -= this.ParameterSelectedEventhandler;
                }
            }
        }

        /// <summary>
        /// Shows the error unknown error occurred on loading applet.
        /// </summary>
        /// <param name="controlName">Name of the control.</param>
        /// <param name="ex">The ex.</param>
        private void ShowErrorUnknownErrorOnLoadingApplet(string controlName, Exception ex)
        {
            string errorMessage = string.Format("Unknown error on trying to load applet '{0}'. Applet could not be loaded.", controlName);

            // ex is null only when no instance was created. Otherwise the exception goes to the
            // kernel together with the text.
            if (ex != null)
            {
                errorMessage = errorMessage + Environment.NewLine + "Details:" + Environment.NewLine + ex.Message;
                this.mKernel.OnError(errorMessage, ex);
            }
            else
            {
                this.mKernel.OnError(errorMessage);
            }
        }

        /// <summary>
        /// Shows the error applet missing interface implementation.
        /// </summary>
        /// <param name="appletLevelDescription">The applet level description.</param>
        /// <param name="missingInterface">The missing interface.</param>
        private void ShowErrorAppletMissingInterfaceImplementation(DeviceControlsLib.GuiDescription.AppView.Applet.AppletLevelDescriptor appletLevelDescription, Type missingInterface)
        {
            this.mKernel.OnError(string.Format("Applet '{0}' could not be loaded. The applet does not implement interface '{1}'", appletLevelDescription.ControlName, missingInterface.FullName));
        }

        /// <summary>
        /// Release all applet instances and controls
        /// </summary>
        private void ReleaseApplets()
        {
            try
            {
                // Detached first so that no selection is forwarded to an applet while it is being
                // released.
                this.UnregisterParameterSelectedEvents();

                // Childs also holds the tree view. Removing a control that is not in this panel
                // has no effect.
                foreach (var component in this.Childs)
                {
                    this.mPanelApplets.Controls.Remove((Control)component);
                    this.mDtmGuiManager.PrepareToReleaseDtm2Component(component);
                }

                // Clear also removes the splitters, which are not in Childs.
                this.mPanelApplets.Controls.Clear();

                this.RemoveAppletsFromChildsCollection();
            }
            catch (Exception ex)
            {
                // The failure is reported, and the caller still goes on to load the next page.
                this.mKernel.OnError("Error while releasing applets.", ex);
            }
        }

        /// <summary>
        /// Removes all applet instances from the child collection, except TreeView instance
        /// </summary>
        private void RemoveAppletsFromChildsCollection()
        {
            // Collected first, since removing from Childs inside its own foreach would throw.
            var appletsToRemove = new List<IDtm2Component>();
            foreach (var component in this.Childs)
            {
                if (component is IApplet)
                {
                    appletsToRemove.Add(component);
                }
            }

            foreach (var applet in appletsToRemove)
            {
                this.Childs.Remove(applet);
            }
        }
    }
}
