/*
 * Shows the parameters of one group of a device container in a ListControl that is rebuilt on each
 * group selection. InitDTM2 must run first: it stores the edit data set and kernel and caches each
 * container's combined parameter view by container Id. SelectGroup then releases the previous list
 * control, rebuilds the group-to-GUIGroup map when the container changes, and builds, styles and
 * docks a new ListControl. Accepted edits come back through OnAcceptChangedParameter_Received,
 * which downloads online data or saves offline data. PrepareToReleaseDTM2 releases the control and
 * raises UnequalDataSetsOnClosingEvent when unsaved parameters remain.
 */
using DRASATOR.DTMLib.Engine;
using DRASATOR.IDTMLib.GUI2ParameterView;
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.DTMKit.Controls.Parameter;
using Ixmetia.DTMKit.Controls;
using Ixmetia.DTMKit.Engine;
using Ixmetia.DTMKit.ErrorHandling;
using Ixmetia.DTMKit.XML;
using Parameters = Ixmetia.DTMKit.DeviceDescription.Parameters;
using Manager = Ixmetia.DTMKit.DeviceDescription.Manager;
using ListControl = Ixmetia.DTMKit.Controls.Parameter.ListControl;

namespace DRASATOR.DeviceControlsLib.GUI2ParameterView
{
    /// <summary>
    /// This control shows a sequencial list of parameters in a list box.
    /// </summary>
    public class GUI2ParameterView : UserControl, IDtm2Component, IKSBGUI2ParameterView
    {
        private System.Windows.Forms.Panel panelParameter;

        /// <summary>
        /// The data set edited by every list control; set once in InitDTM2 and used for building,
        /// checking, downloading and saving.
        /// </summary>
        private ParameterDataSet mEditDataSet = null;
        private DRASATOR.DTMLib.Engine.Kernel mKernel = null;
        
        /// <summary>
        /// The parameter search dialog.
        /// </summary>
        private Ixmetia.DTMKit.Controls.Parameter.ParameterSearchDialog mParameterSearchDialog;

        private Ixmetia.DTMKit.Controls.Parameter.ListControl mListControl;

        /// <summary>
        /// Parameter view of the selected container; its parameters are what Download sends, and
        /// its Group is the root of the GUIGroup map.
        /// </summary>
        private ParameterView mCurrentDeviceContainerView = null;

        /// <summary>
        /// Starts at int.MinValue so the first SelectGroup call always counts as a container change
        /// and loads the view and groups.
        /// </summary>
        private int mCurrentDeviceContainerID = int.MinValue;

        /// <summary>
        /// Maps container Id to that container's combined parameter view, filled in InitDTM2.
        /// </summary>
        private Hashtable mDeviceContainerParamView = new Hashtable();

        /// <summary>
        /// Maps each ParameterGroup of the current container's tree to its GUIGroup; replaced on
        /// every container change and handed to the ListControl.
        /// </summary>
        private Hashtable mDeviceContainerAllGroups = null; // har to be construced after init 

        public delegate void UnequalDataSetsOnClosing(ParameterDataSet editDataSet);

        /// <summary>
        /// Occurs after calling PrepareToRelease() if the parametersdata are unsaved
        /// </summary>
        public event UnequalDataSetsOnClosing UnequalDataSetsOnClosingEvent;

        /// <summary>
        /// Raised with a container Id when the list control asks for the tree view to be redrawn;
        /// left unset, the request is dropped.
        /// </summary>
        public RedrawTreeViewDelegate RedrawTreeViewEvent;

        public ParameterDataSet EditDataSet
        {
            get { return mEditDataSet; }
        }

        public GUI2ParameterView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Unhooks the events before releasing, so a released list control no longer triggers a
        /// save or a download. The panel is then cleared for the next control and the old one disposed.
        /// </summary>
        private void DisposeListControl()
        {
            if (mListControl != null)
            {
                mListControl.OnAcceptChangedParameter -= OnAcceptChangedParameter_Received;
                mListControl.RedrawTreeViewEvent -= OnReplaceGui2ToolView_Received;
                mListControl.PrepareToRelease();
                this.panelParameter.Controls.Clear();
                mListControl.Dispose();
                mListControl = null;
            }
        }

        /// <summary>
        /// Returns null for an Id that InitDTM2 did not cache, which makes the following group load
        /// in SelectGroup throw into its catch.
        /// </summary>
        private ParameterView GetDeviceContainerView()
        {
            if (mDeviceContainerParamView.ContainsKey(mCurrentDeviceContainerID))
            {
                return (mDeviceContainerParamView[mCurrentDeviceContainerID] as ParameterView);
            }
            else return null;            
        }

        /// <summary>
        /// Walks the group tree depth first, so a parent GUIGroup exists before its subgroups are
        /// created with it as parent; the root is passed a null parent.
        /// </summary>
        private void LoadDeviceContainerAllGroups(ParameterGroup group, Ixmetia.DTMKit.Controls.Parameter.GUIGroup parentGUIGroup)
        {
            Ixmetia.DTMKit.Controls.Parameter.GUIGroup guiGroup = new Ixmetia.DTMKit.Controls.Parameter.GUIGroup(group, mEditDataSet, parentGUIGroup);
            // Hashtable.Add throws on a key already present, so each group object may appear only
            // once in the tree.
            this.mDeviceContainerAllGroups.Add(group, guiGroup);

            foreach (ParameterGroup subGroup in group.Groups)
            {
                LoadDeviceContainerAllGroups(subGroup, guiGroup);
            }
        }

        private void Download()
        {
            // Nothing is sent when no container is selected or its view holds no parameters;
            // otherwise all parameters of the current container view go out under a fresh Guid
            // string.
            if (mCurrentDeviceContainerView != null && mCurrentDeviceContainerView.AllParameters.Count > 0)
            {
                (mKernel.Parameters as Ixmetia.DTMKit.DeviceDescription.Parameters).OnlineManager.Download(Guid.NewGuid().ToString(), mCurrentDeviceContainerView.AllParameters, mEditDataSet, true, true, true, false);
            }
        }


        #region IKSBGUI2ParameterView Members

        private void InitializeComponent()
        {
            this.panelParameter = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // panelParameter
            // 
            this.panelParameter.BackColor = System.Drawing.SystemColors.Control;
            this.panelParameter.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelParameter.Location = new System.Drawing.Point(0, 0);
            this.panelParameter.Name = "panelParameter";
            this.panelParameter.Size = new System.Drawing.Size(219, 215);
            this.panelParameter.TabIndex = 0;
            // 
            // GUI2ParameterView
            // 
            this.Controls.Add(this.panelParameter);
            this.Name = "GUI2ParameterView";
            this.Size = new System.Drawing.Size(219, 215);
            this.ResumeLayout(false);

        }

        void IKSBGUI2ParameterView.SelectGroup(int selectedDeviceContainerId, string selectedGroupIndex)
        {
            try
            {
                // The old control is released before any new state is set, so its events no longer
                // reach this view even if the rest of the method fails.
                DisposeListControl();

                // Picking another group in the same container reuses the map; e.g. container 1
                // group "3" then group "5" skips the reload, while moving to container 2 rebuilds
                // it.
                if (selectedDeviceContainerId != mCurrentDeviceContainerID)
                {
                    mCurrentDeviceContainerID = selectedDeviceContainerId;
                    mCurrentDeviceContainerView = GetDeviceContainerView();
                    mDeviceContainerAllGroups = new Hashtable();
                    this.LoadDeviceContainerAllGroups(mCurrentDeviceContainerView.Group, null);
                }


                Ixmetia.DTMKit.Controls.Parameter.ParameterControlFactory factory = new Ixmetia.DTMKit.Controls.Parameter.ParameterControlFactory();
                ParameterGroup selectedGroup = mCurrentDeviceContainerView.GroupByID(selectedGroupIndex);
                Parameters parameters = mKernel.Configuration.Parameters as Parameters;
                // When the configuration's Parameters is not the DTMKit Parameters type, no
                // control is built and the panel stays empty.
                if (parameters != null)
                {
                    Manager manager = parameters.Manager;

                    mListControl = new ListControl(mEditDataSet.IsOnlineData, mEditDataSet.IsOnlineData, selectedGroup, mKernel, manager, mEditDataSet, factory, mDeviceContainerAllGroups);
                    mListControl.AccessRights = mKernel.UserInformation.Rights;
                    mListControl.ShowGroupIdentifier = true;
                    mListControl.ShowInternalID = mKernel.ShowInternalIdInGui;
                    mListControl.CheckAccessRights = true;
                    mListControl.GroupColor = DRASATOR.DTMLib.Config.DRASATORBlue;
                    mListControl.GroupFontColor = DRASATOR.DTMLib.Config.DRASATORWhite;
                    mListControl.BackColor = DRASATOR.DTMLib.Config.DRASATORGray;                    
                    mListControl.DeviceContainerId = mCurrentDeviceContainerID;

                    // Build runs before the control is docked and added to the panel.
                    mListControl.Build(true);
                    mListControl.Dock = System.Windows.Forms.DockStyle.Fill;
                    mListControl.OnAcceptChangedParameter += OnAcceptChangedParameter_Received;
                    mListControl.RedrawTreeViewEvent += OnReplaceGui2ToolView_Received;
                    this.panelParameter.Controls.Add(mListControl);

                    // These two adjustments run after the control is docked and added, so it
                    // already sits in the panel it fills.
                    mListControl.AdjustWidthOfParameterControls();
                    mListControl.AdjustSubControlsPositionInsideTheParameterControl();
                }
            }
            catch (Exception ex)
            {
                // Any failure is logged and not rethrown, so a failed selection leaves an empty
                // panel rather than an exception.
                mKernel.ErrorLogger.Error(ex.Message, ex);
            }
            
        }


        private void OnAcceptChangedParameter_Received(ParameterControl pctrl)
        {
            // Only acts while the list control's OnAcceptChangedParameter is set; the received
            // control argument is not used.
            if (mListControl.OnAcceptChangedParameter != null)
            {
                // Online data is checked and then the whole current container view is downloaded,
                // not just the changed parameter.
                if (mEditDataSet.IsOnlineData)
                {
                    mEditDataSet.Check();
                    Download();
                }
                else
                {
                    // Offline data is written back to the data set's Parent with each accepted
                    // change.
                    mEditDataSet.Save(mEditDataSet.Parent, false);
                }
            }
        }

        private void OnReplaceGui2ToolView_Received(int lastSelectedDeviceContainerId)
        {
            if (this.RedrawTreeViewEvent != null)
            {
                RedrawTreeViewEvent(lastSelectedDeviceContainerId);
            }        
        }
       
        /// <summary>
        /// Search keys go to the list control's ParameterSearch first; the dialog field is passed
        /// by ref so the helper can store a dialog there and reuse it on later keys.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            try
            {
                if (mListControl != null)
                {
                    ParameterSearch refParameterSearch = mListControl.ParameterSearch;
                    // A handled key returns true and stops normal key processing; any other key,
                    // or a search failure that is logged, falls through to the base class.
                    if (ParameterSearch.ProcessPressedParameterSearchKeys(mKernel.Localization, keyData, refParameterSearch, ref this.mParameterSearchDialog))
                    {
                        // if key press handled return true
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                mKernel.ErrorLogger.Error(ex.Message, ex);
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        #endregion

        #region IDtm2Component Members

        /// <summary>
        /// A data set that is not a ParameterDataSet arrives as null.
        /// </summary>
        void IDtm2Component.InitDtm2(IParameterDataSetBase dataSet, DTMBObase bo) => InitDTM2(dataSet as ParameterDataSet, bo);
        public void InitDTM2(ParameterDataSet dataSet, DTMBObase bo)
        {
            mEditDataSet = dataSet;
            // When the BO's kernel is not this Kernel type, mKernel stays null and no views are
            // cached.
            mKernel = bo.Kernel as DRASATOR.DTMLib.Engine.Kernel;
            if (mKernel != null)
            {
                // preload views of device containers
                foreach (DTMLib.DeviceTypes.DeviceContainer container in mKernel.DeviceContainers)
                {
                    // Hashtable.Add throws on a repeated Id, so this runs only once per instance
                    // and needs distinct container Ids.
                    mDeviceContainerParamView.Add(container.Id, container.CombinedViewOnSubDevices);
                }
            }
        }


        void IDtm2Component.OnlineStateChanged(bool isOnline)
        {
        }

        /// <summary>
        /// The list control is released first, so no save or download can follow; the unsaved check
        /// then runs on the final data set state.
        /// </summary>
        void IDtm2Component.PrepareToReleaseDTM2()
        {
            DisposeListControl();

            // Listeners hear of unsaved parameters only if someone subscribed; otherwise the
            // unsaved state is dropped silently.
            if (mEditDataSet.ExistsUnsavedParameters && UnequalDataSetsOnClosingEvent != null)
            {
                UnequalDataSetsOnClosingEvent(EditDataSet);
            }
        }

        /// <summary>
        /// Returns a new empty list on each call; this component has no child components.
        /// </summary>
        public System.Collections.Generic.List<IDtm2Component> Childs
        {
            get { return new System.Collections.Generic.List<IDtm2Component>(); }
        }

        #endregion
        
    }
}
