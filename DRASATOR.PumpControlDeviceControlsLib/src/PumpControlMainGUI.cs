/*
 * Sets up the pump-control main window and its settings. OnInit builds the status bar, the data
 * set manager, the data sets and the tool view, then resolves the file paths from the DTM settings
 * before handing over to the base class. The HMI bar item swaps the application panel to an HMI
 * control that is created once and then reused. ReplaceGui2ToolView rebuilds the tree and restores
 * the previous selection. The settings dialog gets a units tab tagged with index 2. Apply on that
 * tab writes the unit choices to the registry and refreshes dependent parameters in both edit data
 * sets. Apply on any other tab goes to the base class.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DRASATOR.DeviceControlsLib;
using DRASATOR.IDTMLib.AbstractMainGUI;
using DRASATOR.IDTMLib.GUI2ParameterView;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.DTMKit.Controls;
using Ixmetia.DTMKit.Engine;
using DRASATOR.DTMLib.Parameter;
using OnlineManager = DRASATOR.DTMLib.Parameter.OnlineManager;
using Parameters = Ixmetia.DTMKit.DeviceDescription.Parameters;

namespace DRASATOR.PumpControlDeviceControlsLib
{
    public class PumpControlMainGUI : AbstractMainGUI
    {
        /// <summary>
        /// Created on the first HMI click and kept for later clicks, so it is added to the view
        /// manager and panel only once.
        /// </summary>
        LevelControlLib.OCX.HMIControl mHMIView = null;
        /// <summary>
        /// Assigned only in CreateSettingsControl, and only when the parameter handler is the
        /// LevelControlLib type.
        /// </summary>
        UnitManager mUnitManager = null;
        /// <summary>
        /// Created together with the settings control; HandleApplyClick reads its Tag to tell
        /// whether the units tab is the active page.
        /// </summary>
        TabPage mUserUnitTabPage = null;

			
        public PumpControlMainGUI()
        {
        }

        /// <summary>
        /// Does nothing, not even base.OnInit, unless DTM is a LevelControlLib.DTMBO.
        /// </summary>
        protected override void OnInit(int functionId)
        {
            LevelControlLib.DTMBO dtmBO = DTM as LevelControlLib.DTMBO;
            if (dtmBO != null)
            {
                LevelControlLib.Engine.Kernel Kernel = dtmBO.Kernel as LevelControlLib.Engine.Kernel;
                Parameters paraHandler = Kernel.Configuration.Parameters as Parameters;
                DTMLib.Parameter.Manager deviceVariablesManager = paraHandler.Manager as DTMLib.Parameter.Manager;

                mDTM2StatusBar = new DTMLib.Controls.BasicControls.KSBDTM2StatusBar(dtmBO.Kernel.Localization);
                mViewManager.AddInstantiatedControl(mDTM2StatusBar);

                mViewManager.AddInstantiatedControl(this);
                // The data set manager receives the view manager after the status bar and this
                // window are registered in it.
                mDataSetManager = new PumpControlDataSetManager(dtmBO, mViewManager);
                mDataSetManager.Init();

                // Must run before the tool view is built, since the tool view receives
                // mEditDTM2DataSet.
                InitDTM2DataSets();

                mToolView = new ToolView.PumpControlToolView(mViewManager, dtmBO, mEditDTM2DataSet);
                mParamHandler = dtmBO.Kernel.Configuration.Parameters as Parameters;
                mOnlineManager = mParamHandler.OnlineManager as OnlineManager;

                // The tabbed view file is taken from the firmware zip, using both the firmware
                // directory and the unpacked firmware directory.
                mParameterTabbedViewFile = GetFileFromFirmwareZip(deviceVariablesManager,
                    dtmBO.Settings.DtmFileSettings.TabbedViewFile.Name,
                    dtmBO.Settings.DtmFileSettings.FirmwareDirectory.FullName,
                    dtmBO.Settings.DtmFileSettings.UnpackedFirmwareDirectory.FullName).FullName;
                mDTMAssemblyFile = dtmBO.Settings.DtmFileSettings.DTMAssemblyFile.FullName;
                mManualFile = dtmBO.Settings.DtmFileSettings.GetManualFile(dtmBO.Kernel.Localization).FullName;
                mDRASATORLogoIconFile = dtmBO.Settings.DtmFileSettings.DRASATORLogoIconFile.FullName;

                // Called last, after every field above has been assigned.
                base.OnInit(functionId);
            }
        }

        #region ComponentBar

        protected override void OnHMI_Click(System.Object sender, ItemClickEventArgs e)
		{
			// Acts only while the HMI item is unchecked, so clicking it again while the HMI view
			// is shown changes nothing.
			if (viewCheckItemHMI.Checked == false)
            {
                // Layout is suspended while all views are hidden and the HMI set is shown, then
                // resumed below, so the panels relayout once.
                SuspendLayout();
                HideAllControls();
				UpdateDisplayStatusOfViews();

                mDTM2StatusBar.Visible = true;
                splitter1.Visible = true;
                mToolView.Visible = true;

				panelApplicationView.BackColor = Color.White;
                panelApplicationView.Visible = true;
                panelParameterTreeView.Visible = true;

                // First display creates, initialises and registers the control; later displays
                // only make it visible again.
                if (mHMIView == null)
                {
                    mHMIView = new LevelControlLib.OCX.HMIControl();
                    mHMIView.InitDtm2(mDTM2DataSet, mBO);
                    mHMIView.panelGroup.BorderStyle = BorderStyle.Fixed3D;
                mViewManager.AddInstantiatedControl(mHMIView);

                    panelApplicationView.Controls.Add(mHMIView);
                }
                mHMIView.Visible = true;
                panelMainGUI.Visible = true;

                // Records that the HMI view is now the active view.
                mHMIViewIsDisplayed = true;

                ResumeLayout(false);
                this.Refresh();
                barManager1.CloseMenus();
            }
        }

        protected override void RemoveDeviceAlertsItem()
        {
            barManager1.Items.Remove(deviceDataButtonAlerts);
        }
    
        #endregion ComponentBar

        #region ToolView

        /// <summary>
        /// Rebuilds the pump tool tree from the device container and then reselects, below the root
        /// whose tag equals selectContainerId, the node whose name matches the previous selection.
        /// </summary>
        protected override void ReplaceGui2ToolView(int selectContainerId)
        {
            PumpControlDeviceControlsLib.ToolView.PumpControlToolView toolView = mToolView as PumpControlDeviceControlsLib.ToolView.PumpControlToolView;
            if (toolView != null)
            {
                // remove all nodes under _DEVICE_ node
                toolView.mTreeView.Nodes[0].Remove();
                // add _DEVICE_ node
                toolView.CreateRootNode(toolView.mTreeView);
                // The root's tag carries the container id, which GetContainerIdFromNode and the
                // loop below read.
                toolView.mTreeView.Nodes[0].Tag = toolView.mDeviceContainer.Id;
                // refresh all containers treeview structur 
                toolView.CreateGroupNodes(toolView.mTreeView.Nodes[0], toolView.mDeviceContainer.CombinedViewOnSubDevices.Group, true);
                toolView.SetFontColorOfAllChildNodes(toolView.mTreeView.Nodes[0]);

                // select previous current selected node
                string currentSelectedNodeName = toolView.mCurrentSelectedNode.Name;
                // The previous selection is searched only below the container node whose tag
                // matches the container id: the root nodes carry it (their children carry group ids).
                foreach (TreeNode p in toolView.mTreeView.Nodes)
                {
                    if (Convert.ToInt32(p.Tag) == selectContainerId)
                    {
                        // Find searches all descendants by node Name. It relies on the rebuilt
                        // tree still holding a node with the previous selection's name.
                        TreeNode[] selNode = p.Nodes.Find(currentSelectedNodeName, true);
                        toolView.mTreeView.SelectedNode = selNode[0];
                        toolView.mTreeView.SelectedNode.Expand();
                    }
                }
            }
        }

        #endregion // ToolView

        #region SettingsControl

        /// <summary>
        /// Builds the pump settings control only when a unit manager is found; otherwise
        /// mSettingsControl is not assigned here.
        /// </summary>
        protected override void CreateSettingsControl(int timerInterval)
        {
            LevelControlLib.Parameter.Parameters paraHandler = mParamHandler as LevelControlLib.Parameter.Parameters;
            if (paraHandler != null)
            {
                mUnitManager = paraHandler.DRASATORManager.UnitManager;
            }

            if (mUnitManager != null)
            {
                mUserUnitTabPage = new TabPage();
                mUserUnitTabPage.Tag = 2; // set tag for tab page index
                mSettingsControl = new PumpControlDeviceControlsLib.SettingsControl.SettingsControl(timerInterval, mDRASATORLogoIconFile, mUnitManager, mUserUnitTabPage);
            }
        }

        protected override void HandleApplyClick()
        {
            // The tag (2) is compared with the active tab index, so only Apply on the units tab is
            // handled here.
            if ((int)mUserUnitTabPage.Tag == mSettingsControl.CurrentActiveTabPage)
            {
                if (mUnitManager.UserVariableDimensions.Count > 0)
                {
                    System.Collections.ICollection userVariableDimensions = mUnitManager.UserVariableDimensions.Values;
                    if (userVariableDimensions != null)
                    {
                        foreach (UserSelectionDimension userSelectionDimension in userVariableDimensions)
                        {
                            if (userSelectionDimension != null)
                            {
                                // In device-unit mode, each dimension's active user unit is
                                // cleared and the "on" value is stored. Otherwise the selected
                                // unit becomes active and its ID is stored under the dimension ID,
                                // then the "off" value is stored. The flag is rewritten once per
                                // dimension.
                                if (mUnitManager.DeviceUnitsON)
                                {
                                    userSelectionDimension.CurrentActiveUserUnit = null;
                                    mUnitManager.WriteRegistryKeyValue(mUnitManager.RegKeyUseDeviceUnits, mUnitManager.RegKeyUseDeviceUnitsOnValue);
                                }
                                else
                                {
                                    UserSelectionUnit userSelectedUnit = userSelectionDimension.UserSelectedUnit;
                                    if (userSelectedUnit != null)
                                    {
                                        userSelectionDimension.CurrentActiveUserUnit = userSelectedUnit;
                                        mUnitManager.WriteRegistryKeyValue(userSelectionDimension.ID, userSelectedUnit.ID);
                                    }

                                    // Written even when no unit was selected for this dimension.
                                    mUnitManager.WriteRegistryKeyValue(mUnitManager.RegKeyUseDeviceUnits, mUnitManager.RegKeyUseDeviceUnitsOffValue);
                                }
                                // Dependent parameters are refreshed in both modes.
                                UpdateDependUnitParameter(userSelectionDimension.DependentUnitParameters);
                            }
                        }
                    }
                }
            }
            else
            {
                base.HandleApplyClick();
            }
        }

        /// <summary>
        /// For each listed parameter, looks up the current parameter by SlotAddress and raises
        /// OnUnitChanged with its current value. This is done in the tabbed view's edit data set
        /// and, if a parameter view exists, in its edit data set too, so both redisplay in the new
        /// unit.
        /// </summary>
        private void UpdateDependUnitParameter(System.Collections.ArrayList paramList)
        {
            if (paramList != null && paramList.Count > 0)
            {
                Parameter parameter = null;
                ParameterValue editParameterValue = null;
                ParameterValue parameterValue = null;
                Parameters paramHandler = mBO.Kernel.Configuration.Parameters as Parameters;
                DTMLib.Parameter.Manager deviceVariablesManager = paramHandler.Manager as DTMLib.Parameter.Manager;

                for (int i = 0; i < paramList.Count; i++)
                {
                    parameter = deviceVariablesManager.GetParameter((paramList[i] as Parameter).SlotAddress);
                    if (parameter != null)
                    {
                        editParameterValue = mApplicationView.ParameterTabbedView.EditDataSet.Read(parameter);
                        if (editParameterValue != null)
                        {
                            editParameterValue.OnUnitChanged(new ParameterChangedEventArgs(ChangeElement.UnitChanged, parameter, editParameterValue.Value));
                        }

                        if (mParameterView != null)
                        {
                            parameterValue = mParameterView.EditDataSet.Read(parameter);
                            if (parameterValue != null)
                            {
                                parameterValue.OnUnitChanged(new ParameterChangedEventArgs(ChangeElement.UnitChanged, parameter, parameterValue.Value));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns an empty prefix when mBO is not a LevelControlLib DTMBO.
        /// </summary>
        protected override string GetFirmwareZipfilePrefix()
        {
            LevelControlLib.DTMBO lcBo = mBO as LevelControlLib.DTMBO;
            if (lcBo != null)
            {
                return lcBo.Settings.FirmwareZipfilePrefix;
            }
            else
            {
                return "";
            }
        }

        #endregion
    }
}
