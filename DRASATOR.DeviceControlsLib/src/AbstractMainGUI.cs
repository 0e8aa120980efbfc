/*
 * Hosts a device's graphical front end as an abstract control: a menu bar and toolbar, an
 * application view, a parameter view built on first use, one trend view per device container, a
 * tool tree and a status bar. The constructor lays out the bars and their icons, and OnInit then
 * binds the business object and kernel, builds and docks the views, and uploads all parameters
 * when online. Derived classes must set the data set manager, online manager, status bar, tool
 * view, life view and view files before OnInit, and must call InitDTM2DataSets. Views edit a copy
 * of the DTM2 data set, while upload, download, trend, status bar and device functions use the
 * DTM2 set itself. Edits reach the parent set through the save helpers, and OnPrepareToRelease
 * detaches handlers, releases every registered control and saves.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Resources;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DRASATOR.DeviceControlsLib;
using DRASATOR.DeviceControlsLib.ApplicationView;
using DRASATOR.DeviceControlsLib.AbstractDiviceControls;
using DRASATOR.DeviceControlsLib.DataLogger;
using DRASATOR.DeviceControlsLib.GUI2ParameterView;
using DRASATOR.DeviceControlsLib.ParameterTabbedView;
using DRASATOR.DeviceControlsLib.ToolView;
using DRASATOR.DTMLib;
using DRASATOR.DTMLib.Controls;
using DRASATOR.DTMLib.Controls.BasicControls;
using DRASATOR.DTMLib.Engine;
using DRASATOR.DTMLib.Firmware;
using DRASATOR.DTMLib.OCX;
using DRASATOR.DTMLib.Parameter;
using OnlineManager = DRASATOR.DTMLib.Parameter.OnlineManager;
using DTMBO = DRASATOR.DTMLib.DTMBO;
using Config = DRASATOR.DTMLib.Config;
using DRASATOR.IDTMLib.AbstractMainGUI;
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.Controls;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.DTMKit.Engine;
using Ixmetia.DTMKit.FDT;
using Ixmetia.DTMKit.Localisation;
using Ixmetia.DTMKit.Controls.Parameter;
using Ixmetia.DTMKit.XML;

namespace DRASATOR.DeviceControlsLib
{
    public abstract class AbstractMainGUI
        : DTMPO,
          IDtm2Component,
          IKSBAbstractMainGUI
    {
        #region Protected variables
        /// <summary>
        /// Upload, download, the trend views, the status bar and every function started by
        /// ExecuteFunction work on this set. It comes from mDataSetManager in InitDTM2DataSets.
        /// </summary>
        protected ParameterDataSet mDTM2DataSet;
        /// <summary>
        /// This copy of mDTM2DataSet is what the application and parameter views edit. Their
        /// closing events save it into its parent through SaveModifiedParameters.
        /// </summary>
        protected ParameterDataSet mEditDTM2DataSet;
        /// <summary>
        /// A derived class must set this before InitDTM2DataSets and before OnInit, which passes it
        /// to the history manager. OnPrepareToRelease disposes it.
        /// </summary>
        protected DataSetManager mDataSetManager;
        protected DRASATOR.DeviceControlsLib.DataLogger.HistoryManager mHistoryManager;
        protected DRASATOR.DeviceControlsLib.DataLogger.HistoryControl mHistoryControl;
        protected DRASATOR.DeviceControlsLib.AbstractDiviceControls.Settings mSettingsControl;
        /// <summary>
        /// This registry tracks every view control that has been created. HideAllControls hides
        /// them one by one as Control, and OnPrepareToRelease releases them as IDtm2Component, so
        /// each registered control must be both.
        /// </summary>
        protected ViewManager mViewManager;
        /// <summary>
        /// A derived class must set this before OnInit, because InitializeStatusBar docks it
        /// without a null check.
        /// </summary>
        protected KSBDTM2StatusBar mDTM2StatusBar;
        protected DRASATOR.DeviceControlsLib.GUI2ParameterView.GUI2ParameterView mParameterView;
        /// <summary>
        /// This holds the trend view now placed in the life-view panel. Once any trend view has
        /// been shown it stays non-null, and that keeps Trend selectable in the View menu while
        /// offline.
        /// </summary>
        private DRASATOR.DTMLib.OCX.TrendControl mTrendView;
        /// <summary>
        /// This is null until OnInit casts the business object's kernel. Popups and connect
        /// handlers check it, but UpdateToolbarIconsVisibility does not.
        /// </summary>
        private DRASATOR.DTMLib.Engine.Kernel mKernel;
        /// <summary>
        /// OnInit creates this as its last step. UpDownloadAll treats null as "not ready" and does
        /// nothing.
        /// </summary>
        private GUIHelper mGuiHelper;
        protected OnlineManager mOnlineManager;
        protected DTMBO mBO;
        protected DRASATOR.DeviceControlsLib.ApplicationView.ApplicationView mApplicationView;
        protected System.Windows.Forms.Panel panelMainGUI;
        protected System.Windows.Forms.Panel panelApplicationView;
        protected System.Windows.Forms.Splitter splitter1;
        protected System.Windows.Forms.Panel panelParameterTreeView;
        protected DRASATOR.DeviceControlsLib.ToolView.ToolView mToolView;
        private System.Windows.Forms.Panel panelStatusBar;
        /// <summary>
        /// These four flags record which view is shown. UpdateDisplayStatusOfViews clears them all,
        /// and each view switch then sets one of them. The application view is shown first, so only
        /// that flag starts true.
        /// </summary>
        private bool mParameterViewIsDisplayed = false;
        private bool mApplicationViewIsDisplayed = true;
        protected bool mHMIViewIsDisplayed = false;
        private bool mTrendViewIsDisplayed = false;
        /// <summary>
        /// This turns true when a recording stops, either through Stop or because the connection
        /// dropped. While offline, it allows Play in the datalogger menu.
        /// </summary>
        private bool mRecSessionIsDone = false;
        /// <summary>
        /// An empty string means there is no manual. OnHelp_Popup then disables the Help entry.
        /// </summary>
        protected string mManualFile = string.Empty;
        /// <summary>
        /// This is passed to the history and settings dialogs when they are created.
        /// </summary>
        protected string mDRASATORLogoIconFile = string.Empty;
        protected bool mOperatingModeWaterSupply = false;
        protected bool mOperatingModeCirculation = false;
        protected bool mOperatingModePD = true;
        /// <summary>
        /// SelectActiveDeviceContainer sets this id, and it keys mDevContainerTrendViews. It keeps
        /// -1 until that call.
        /// </summary>
        protected int mActiveDeviceContainerId = -1;
        /// <summary>
        /// OnInit passes this and mDTMAssemblyFile to the ApplicationView constructor, so both must
        /// be set before then.
        /// </summary>
        protected string mParameterTabbedViewFile = string.Empty;
        protected string mDTMAssemblyFile = string.Empty;
        protected DevExpress.XtraBars.BarManager barManager1;
        private DevExpress.XtraBars.Bar menubar;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private DevExpress.XtraBars.BarSubItem menuItemDeviceData;
        private DevExpress.XtraBars.BarButtonItem deviceDataButtonConnect;
        private DevExpress.XtraBars.BarButtonItem deviceDataButtonDisconnect;
        private DevExpress.XtraBars.BarButtonItem deviceDataButtonUpload;
        private DevExpress.XtraBars.BarButtonItem deviceDataButtonDownload;
        private DevExpress.XtraBars.BarButtonItem deviceDataButtonPrint;
        private DevExpress.XtraBars.BarSubItem deviceDataSubMenuCompare;
        private DevExpress.XtraBars.BarButtonItem subMenuCompareButtonDtmVsDefault;
        protected DevExpress.XtraBars.BarButtonItem subMenuCompareButtonDtmVsDevice;
        protected DevExpress.XtraBars.BarButtonItem subMenuCompareButtonDeviceVsDefault;
        private DevExpress.XtraBars.BarButtonItem deviceDataButtonExit;
        protected DevExpress.XtraBars.BarButtonItem deviceDataButtonAlerts;
        private DevExpress.XtraBars.BarSubItem menuItemView;
        private DevExpress.XtraBars.BarCheckItem viewCheckItemApplication;
        private DevExpress.XtraBars.BarCheckItem viewCheckItemParameter;
        protected DevExpress.XtraBars.BarCheckItem viewCheckItemHMI;
        private DevExpress.XtraBars.BarCheckItem viewCheckItemTrend;
        private DevExpress.XtraBars.BarSubItem menuItemExtras;
        protected DevExpress.XtraBars.BarButtonItem extrasButtonWizard;
        protected DevExpress.XtraBars.BarSubItem extrasSubMenuOperatingMode;
        protected DevExpress.XtraBars.BarCheckItem subMenuOpModeCheckItemPD;
        protected DevExpress.XtraBars.BarCheckItem subMenuOpModeCheckItemWaterSupply;
        protected DevExpress.XtraBars.BarCheckItem subMenuOpModeCheckItemCirculation;
        protected DevExpress.XtraBars.BarSubItem extrasSubMenuDatalogger;
        private DevExpress.XtraBars.BarButtonItem subMenuDataloggerButtonStart;
        private DevExpress.XtraBars.BarButtonItem subMenuDataloggerButtonStop;
        private DevExpress.XtraBars.BarButtonItem subMenuDataloggerButtonPlay;
        protected DevExpress.XtraBars.BarButtonItem extrasButtonSettings;
        private DevExpress.XtraBars.BarSubItem menuItemHelp;
        private DevExpress.XtraBars.BarButtonItem helpButtonManual;
        private DevExpress.XtraBars.Bar toolbar;
        private DevExpress.XtraBars.BarButtonItem toolbarIconUpload;
        private DevExpress.XtraBars.BarButtonItem toolbarIconDownload;
        private DevExpress.XtraBars.BarButtonItem toolbarIconConnect;
        private DevExpress.XtraBars.BarButtonItem toolbarIconDisconnect;
        private DevExpress.XtraBars.BarButtonItem toolbarIconAppView;
        private DevExpress.XtraBars.BarButtonItem toolbarIconPrint;
        private DevExpress.XtraBars.BarButtonItem toolbarIconParamView;
        protected DevExpress.XtraBars.BarButtonItem toolbarIconWizard;
        protected DRASATOR.DeviceControlsLib.ApplicationView.AbstractDTMLifeView mAbstractDTMLifeView;
        protected Hashtable mDevContainerParameterViews;
        protected Hashtable mDevContainerHMIVies;
        /// <summary>
        /// The keys are boxed device container ids and the values are TrendControl instances.
        /// OnTrend_Click creates an entry the first time a container's trend is opened.
        /// </summary>
        protected Hashtable mDevContainerTrendViews;
        protected Ixmetia.DTMKit.DeviceDescription.Parameters mParamHandler;
        #endregion Protected variables

        #region Constructor
        /// <summary>
        /// This runs before OnInit, so mBO and mKernel are still null. That is why GetMenuItemImage
        /// reports load errors only through a null-conditional call.
        /// </summary>
        public AbstractMainGUI()
        {
            this.InitializeComponent();
            // This sets the skin for every control in the process that uses the default look and
            // feel, not just this one.
            UserLookAndFeel.Default.SetSkinStyle("iMaginary");

            // Only GetMenuItemImage reads from this manager. It supplies the bitmaps embedded in
            // this assembly, while the state icons come from the localisation manager.
            ResourceManager resMan =
            new ResourceManager("DRASATOR.DeviceControlsLib.AbstractDiviceControls.ControlBitmaps",
                              System.Reflection.Assembly.GetExecutingAssembly());
            // The recording is not running and nothing has been recorded yet, so Stop and Play
            // start disabled. The application view is the starting view, so its toolbar button is
            // disabled.
            subMenuDataloggerButtonPlay.Enabled = false;
            subMenuDataloggerButtonStop.Enabled = false;
            viewCheckItemApplication.Checked = true;
            toolbarIconAppView.Enabled = false;

            mViewManager = new ViewManager();
            mDevContainerParameterViews = new Hashtable();
            mDevContainerHMIVies = new Hashtable();
            mDevContainerTrendViews = new Hashtable();

            // Each icon that loads is appended, and imageIndex then points at it. An icon that
            // fails to load is skipped, and the index does not move past it. So later items still
            // point at their own images, and items with no image keep their default index.
            System.Drawing.Image bitmap = null;
            // The collection is attached to the bar manager before any ImageIndex is set. The
            // indexes refer to positions in this collection.
            ImageCollection imageCollection = new ImageCollection();
            this.barManager1.Images = imageCollection;
            // Starting at -1 makes the first image that loads get index 0. For example, if the
            // first two icons load and IMPORT fails, Connect gets 0, Disconnect gets 1, EXPORT
            // then gets 2, and Upload keeps its designer index.
            int imageIndex = -1;
            bitmap = Ixmetia.DTMKit.Localisation.Manager.GetResImage(FDTStateIcon.PING);
            if (bitmap != null)
            {
                imageCollection.AddImage(bitmap);
                imageIndex++;
                // The menu item and its toolbar twin share one index, so both show the same icon.
                deviceDataButtonConnect.ImageIndex = toolbarIconConnect.ImageIndex = imageIndex;
                bitmap = null;
            }
            bitmap = Ixmetia.DTMKit.Localisation.Manager.GetResImage(FDTStateIcon.DISCONNECT_1);
            if (bitmap != null)
            {
                imageCollection.AddImage(bitmap);
                imageIndex++;
                deviceDataButtonDisconnect.ImageIndex = toolbarIconDisconnect.ImageIndex = imageIndex;
                bitmap = null;
            }
            bitmap = Ixmetia.DTMKit.Localisation.Manager.GetResImage(FDTStateIcon.IMPORT);
            if (bitmap != null)
            {
                imageCollection.AddImage(bitmap);
                imageIndex++;
                deviceDataButtonUpload.ImageIndex = toolbarIconUpload.ImageIndex = imageIndex;
                bitmap = null;
            }
            bitmap = Ixmetia.DTMKit.Localisation.Manager.GetResImage(FDTStateIcon.EXPORT);
            if (bitmap != null)
            {
                imageCollection.AddImage(bitmap);
                imageIndex++;
                deviceDataButtonDownload.ImageIndex = toolbarIconDownload.ImageIndex = imageIndex;
                bitmap = null;
            }
            bitmap = GetMenuItemImage(resMan, "MenuItemPrint.bmp");
            if (bitmap != null)
            {
                imageCollection.AddImage(bitmap);
                imageIndex++;
                deviceDataButtonPrint.ImageIndex = toolbarIconPrint.ImageIndex = imageIndex;
                bitmap = null;
            }
            bitmap = GetMenuItemImage(resMan, "MenuItemExit.bmp");
            if (bitmap != null)
            {
                imageCollection.AddImage(bitmap);
                imageIndex++;
                deviceDataButtonExit.ImageIndex = imageIndex;
                bitmap = null;
            }
            bitmap = Ixmetia.DTMKit.Localisation.Manager.GetResImage(FDTStateIcon.CONFIG_PARAMS);
            if (bitmap != null)
            {
                imageCollection.AddImage(bitmap);
                imageIndex++;
                toolbarIconParamView.ImageIndex = imageIndex;
                bitmap = null;
            }
            bitmap = Ixmetia.DTMKit.Localisation.Manager.GetResImage(FDTStateIcon.LIVE_SERVICES);
            if (bitmap != null)
            {
                imageCollection.AddImage(bitmap);
                imageIndex++;
                toolbarIconAppView.ImageIndex = imageIndex;
                bitmap = null;
            }
            bitmap = Ixmetia.DTMKit.Localisation.Manager.GetResImage(FDTStateIcon.WIZARDS);
            if (bitmap != null)
            {
                imageCollection.AddImage(bitmap);
                imageIndex++;
                toolbarIconWizard.ImageIndex = imageIndex;
                bitmap = null;
            }
            bitmap = Ixmetia.DTMKit.Localisation.Manager.GetResImage(FDTStateIcon.Datalogger_record);
            if (bitmap != null)
            {
                imageCollection.AddImage(bitmap);
                imageIndex++;
                subMenuDataloggerButtonStart.ImageIndex = imageIndex;
                bitmap = null;
            }
            bitmap = GetMenuItemImage(resMan, "MenuItemStop.bmp");
            if (bitmap != null)
            {
                imageCollection.AddImage(bitmap);
                imageIndex++;
                subMenuDataloggerButtonStop.ImageIndex = imageIndex;
                bitmap = null;
            }
            bitmap = Ixmetia.DTMKit.Localisation.Manager.GetResImage(FDTStateIcon.Datalogger_play);
            if (bitmap != null)
            {
                imageCollection.AddImage(bitmap);
                imageIndex++;
                subMenuDataloggerButtonPlay.ImageIndex = imageIndex;
                bitmap = null;
            }
            bitmap = GetMenuItemImage(resMan, "MenuItemSettings.bmp");
            if (bitmap != null)
            {
                imageCollection.AddImage(bitmap);
                imageIndex++;
                extrasButtonSettings.ImageIndex = imageIndex;
                bitmap = null;
            }
            bitmap = GetMenuItemImage(resMan, "MenuItemHelp.bmp");
            if (bitmap != null)
            {
                imageCollection.AddImage(bitmap);
                imageIndex++;
                helpButtonManual.ImageIndex = imageIndex;
                bitmap = null;
            }
        }
        #endregion

        #region Implementation of FDT functions
        /// <summary>
        /// The functionId argument is not read. The method works in this order: bind the kernel,
        /// set up the status bar and toolbar state, build the application view, register the
        /// default controls, attach the history manager, dock, select the first container, reveal
        /// the panel, then upload.
        /// </summary>
        protected override void OnInit(int functionId)
        {
            // The main panel stays hidden and layout is suspended while the views are built and
            // docked. This keeps partially built views from showing; both are undone together
            // further down.
            this.SuspendLayout();
            this.panelMainGUI.Visible = false;

            // OnInit needs a DTMBO whose kernel is the DRASATOR Kernel. Both casts are used without
            // null checks, so any other DTM type would throw here.
            this.mBO = this.DTM as DTMBO;
            this.mKernel = this.mBO.Kernel as DRASATOR.DTMLib.Engine.Kernel;

            // The status bar needs mDTM2DataSet and mBO. So mBO must be set first, and
            // InitDTM2DataSets must already have run.
            InitializeStatusBar();
            UpdateToolbarIconsVisibility();

            // The life view that the derived class supplied becomes part of the application view.
            // mAbstractDTMLifeView, mParameterTabbedViewFile and mDTMAssemblyFile must all be set
            // by now.
            mApplicationView = new DRASATOR.DeviceControlsLib.ApplicationView.ApplicationView(mAbstractDTMLifeView, mParameterTabbedViewFile, mDTMAssemblyFile);
            // The application view edits the copy in mEditDTM2DataSet, not mDTM2DataSet itself.
            // Changes reach the parent data set only through SaveModifiedParameters or
            // ShowModifiedParametersDialog.
            mApplicationView.InitDTM2(this.mEditDTM2DataSet, this.mBO);
            // When the tabbed view closes with unequal data sets, this handler saves the edit set
            // without asking. OnPrepareToRelease detaches it.
            mApplicationView.ParameterTabbedView.UnequalDataSetsOnClosingEvent += OnViewUnequalDataSetsOnClosing;
            mViewManager.AddSizeAdjustableControl(this.panelParameterTreeView);

            // This must run after the application view exists. Every control registered here is
            // hidden by HideAllControls and released in OnPrepareToRelease.
            this.KeepDefaultControlsInMind();

            // This needs mDataSetManager and mOnlineManager, which a derived class must set before
            // OnInit runs.
            this.mHistoryManager = new HistoryManager(this.mDataSetManager, mOnlineManager);
            // At the start of each replay, OnReplayStartEvent redraws the system configuration so
            // that replayed values show.
            this.mHistoryManager.ReplayStartEvent += this.OnReplayStartEvent;
            // The life view gets the same history manager as this control, so recording and
            // playback here and there act on one instance.
            mApplicationView.AbstractDTMLifeView.HistoryManager = this.mHistoryManager;

            this.mApplicationView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelApplicationView.Controls.Add(this.mApplicationView);

            this.mToolView.Dock = DockStyle.Fill;
            panelParameterTreeView.Controls.Add(mToolView);

            // This runs while layout is still suspended and the main panel is hidden, so the first
            // container is selected before anything is drawn.
            ShowFirstDeviceContainerInTabbedView();

            panelMainGUI.Visible = true;
            this.ResumeLayout(false);
            this.Refresh();
            // Growing the width by one pixel raises a resize. This makes the docked children lay
            // out again after ResumeLayout(false), which skipped the layout pass.
            this.Width++;

            // The second argument is this class's name given as plain text.
            mGuiHelper = new GUIHelper(mBO, "AbstractMainGUI");

            // The upload runs only after mGuiHelper has been created just above. UpDownloadAll
            // does nothing while that helper is null or the DTM is offline.
            UpDownloadAll(true);
        }

        /// <summary>
        /// Derived classes call this once mDataSetManager is set. The edit set is a copy of the
        /// DTM2 data set that keeps its online flag. If the manager is null, both sets stay
        /// unassigned and only an error is logged.
        /// </summary>
        protected void InitDTM2DataSets()
        {
            if (this.mDataSetManager != null)
            {
                this.mDTM2DataSet = mDataSetManager.DTM2DataSet;
                // From here on, edits in the views change only this copy until they are saved
                // back.
                this.mEditDTM2DataSet = mDTM2DataSet.GetCopy(true, mDTM2DataSet.IsOnlineData);
            }
            else
            {
                string errorLogMessage = "Error while Initialize datasets of DTM2GUI. DataSetManager == null";
                // Logging uses mBO, so this branch needs mBO to be set already.
                this.mBO.Kernel.ErrorLogger.Error(errorLogMessage);
            }
        }

        /// <summary>
        /// With no extension plug-in callback, connecting is impossible, so Connect and Disconnect
        /// are both disabled. Upload, Download and the print hint are left as they are in that
        /// case.
        /// </summary>
        private void UpdateToolbarIconsVisibility()
        {
            // This reads mKernel without a check, so it may run only after OnInit has set the
            // kernel. Both callers, OnInit and the online-state handler, meet that.
            if (mKernel.ExtensionPlugInCallback == null)
            {
                // The return skips the online/offline branch, so Upload, Download and the print
                // hint keep their current state.
                this.toolbarIconConnect.Enabled = this.toolbarIconDisconnect.Enabled = false;
                return;
            }

            // Online: Connect is off; Disconnect, Upload and Download are on; the print hint names
            // online parameters. Offline reverses the buttons and names offline parameters.
            if (DTMIsOnline == true)
            {
                this.toolbarIconConnect.Enabled = false;
                this.toolbarIconDisconnect.Enabled =
                this.toolbarIconUpload.Enabled = this.toolbarIconDownload.Enabled = true;
                this.toolbarIconPrint.Hint = Ixmetia.DTMKit.Localisation.Manager.GetResString(
                    Config.DefaultResource + "LBL_TEXT_TOOLBAR_PRINT_ONLINE_PARAM");
            }
            else
            {
                this.toolbarIconConnect.Enabled = true;
                this.toolbarIconDisconnect.Enabled =
                this.toolbarIconUpload.Enabled = this.toolbarIconDownload.Enabled = false;
                this.toolbarIconPrint.Hint = Ixmetia.DTMKit.Localisation.Manager.GetResString(
                    Config.DefaultResource + "LBL_TEXT_TOOLBAR_PRINT_OFFLINE_PARAM");
            }
        }

        /// <summary>
        /// This goes through the tool view, which must already be docked and filled when OnInit
        /// calls this.
        /// </summary>
        private void ShowFirstDeviceContainerInTabbedView()
        {
            mToolView.SelectFirstDeviceContainer();
        }

        private void InitializeStatusBar()
        {
            // The status bar gets its data only if it implements IDtm2Component. It is docked and
            // added to a new bottom panel either way, so mDTM2StatusBar must not be null.
            IDtm2Component mDtm2Component = mDTM2StatusBar;
            if (mDtm2Component != null)
            {
                mDtm2Component.InitDtm2(mDTM2DataSet, mBO);
            }

            mDTM2StatusBar.Dock = DockStyle.Fill;
            mDTM2StatusBar.Visible = true;

            panelStatusBar = new Panel();
            panelStatusBar.Dock = DockStyle.Bottom;
            panelStatusBar.BorderStyle = BorderStyle.None;
            // The panel takes the status bar's height, so the bar docks at the bottom at its own
            // height.
            panelStatusBar.Size = new Size(this.Width, mDTM2StatusBar.Height);
            panelStatusBar.Controls.Add(mDTM2StatusBar);

            // The panel is added to this control, not to panelMainGUI. So the status bar stays
            // outside the main panel that OnInit hides while it builds.
            this.Controls.Add(panelStatusBar);
        }

        /// <summary>
        /// This registers the application view, its tabbed and life views, and the tool view. That
        /// way view switches can hide them and teardown can release them.
        /// </summary>
        private void KeepDefaultControlsInMind()
        {
            this.mViewManager.AddInstantiatedControl(this.mApplicationView.ParameterTabbedView);
            this.mViewManager.AddInstantiatedControl(this.mApplicationView.AbstractDTMLifeView);
            this.mViewManager.AddInstantiatedControl(this.mApplicationView);
            this.mViewManager.AddInstantiatedControl(this.mToolView);

            // The foreach casts each embedded control to IDtm2Component, so an embedded control
            // that does not implement it throws InvalidCastException here.
            foreach (IDtm2Component widget in this.mApplicationView.ParameterTabbedView.EmbeddedControls)
            {
                this.mViewManager.AddInstantiatedControl(widget);
            }
        }

        /// <summary>
        /// Connecting and disconnecting go through the kernel's extension plug-in callback. With no
        /// kernel or no callback, the click does nothing.
        /// </summary>
        private void DoConnectDisconnect(bool doConnect)
        {
            if (mKernel != null)
            {
                // The callback is read again on every click, so a callback installed after OnInit
                // is still picked up.
                DRASATOR.IDTMLib.DTMExtension.IExtensionPlugInCallback extensionPlugInCallback = mKernel.ExtensionPlugInCallback;
                if (extensionPlugInCallback != null)
                {
                    if (doConnect == true)
                    {
                        extensionPlugInCallback.Connect();
                    }
                    else
                    {
                        extensionPlugInCallback.Disconnect();
                    }
                }
            }
        }

        /// <summary>
        /// isOnline true uploads all parameters from the device into mDTM2DataSet. False downloads
        /// mDTM2DataSet to the device. Nothing happens while offline or before OnInit has created
        /// mGuiHelper.
        /// </summary>
        private void UpDownloadAll(bool isUpload)
        {
            // Menu upload and download, toolbar upload and download, and the initial upload in
            // OnInit all go through this one gate.
            if (DTMIsOnline == true && mGuiHelper != null)
            {
                if (isUpload == true)
                {
                    mGuiHelper.UploadAllParameters(mDTM2DataSet);
                }
                else
                {
                    mGuiHelper.Download(mDTM2DataSet, false);
                }
            }
        }
        #endregion

        #region Device GUI events

        /// <summary>
        /// Derived classes supply the HMI view switch. It is wired to the HMI check item in
        /// InitializeComponent and detached in OnPrepareToRelease.
        /// </summary>
        protected abstract void OnHMI_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e);

        /// <summary>
        /// Teardown order matters. Event handlers are detached first, then each registered control
        /// gets PrepareToReleaseDTM2, then the controls are disposed. Pending edits are saved last,
        /// and the finally block disposes this control whatever failed before.
        /// </summary>
        protected override void OnPrepareToRelease()
        {
            try
            {
                // The history manager is null if OnInit never ran.
                if (this.mHistoryManager != null)
                {
                    this.mHistoryManager.ReplayStartEvent -= this.OnReplayStartEvent;
                }

                // The settings control exists only after the settings dialog has been opened at
                // least once.
                if (this.mSettingsControl != null)
                {
                    this.mSettingsControl.btnApply.Click -= new System.EventHandler(Apply_Click);
                    this.mSettingsControl.btnCancel.Click -= new System.EventHandler(Cancel_Click);
                    this.mSettingsControl.btnOK.Click -= new System.EventHandler(OK_Click);
                }

                // Removing a newly built delegate works because delegates compare equal when their
                // target and method match. So each line undoes the matching subscription in
                // InitializeComponent.
                this.menuItemDeviceData.Popup -= new System.EventHandler(this.OnDeviceData_Popup);
                this.deviceDataButtonConnect.ItemClick -= new DevExpress.XtraBars.ItemClickEventHandler(this.OnConnect_Click);
                this.deviceDataButtonDisconnect.ItemClick -= new DevExpress.XtraBars.ItemClickEventHandler(this.OnDisconnect_Click);
                this.subMenuCompareButtonDtmVsDefault.ItemClick -= new DevExpress.XtraBars.ItemClickEventHandler(OnDtmVsDefault_Click);
                this.subMenuCompareButtonDtmVsDevice.ItemClick -= new DevExpress.XtraBars.ItemClickEventHandler(this.OnDtmVsDevice_Click);
                this.subMenuCompareButtonDeviceVsDefault.ItemClick -= new DevExpress.XtraBars.ItemClickEventHandler(this.OnDeviceVsDefault_Click);
                this.deviceDataButtonPrint.ItemClick -= new DevExpress.XtraBars.ItemClickEventHandler(this.OnPrint_Click);
                this.deviceDataButtonExit.ItemClick -= new DevExpress.XtraBars.ItemClickEventHandler(this.OnExit_Click);
                this.menuItemView.Popup -= new System.EventHandler(this.OnView_Popup);
                this.viewCheckItemApplication.ItemPress -= new DevExpress.XtraBars.ItemClickEventHandler(this.OnApplication_Click);
                this.viewCheckItemParameter.ItemPress -= new DevExpress.XtraBars.ItemClickEventHandler(this.OnParameter_Click);
                this.viewCheckItemHMI.ItemPress -= new DevExpress.XtraBars.ItemClickEventHandler(this.OnHMI_Click);
                this.viewCheckItemTrend.ItemPress -= new DevExpress.XtraBars.ItemClickEventHandler(this.OnTrend_Click);
                this.menuItemExtras.Popup -= new System.EventHandler(this.OnExtras_Popup);
                this.extrasSubMenuDatalogger.Popup -= new System.EventHandler(this.OnDatalogger_Popup);
                this.subMenuDataloggerButtonStart.ItemClick -= new DevExpress.XtraBars.ItemClickEventHandler(this.OnStart_Click);
                this.subMenuDataloggerButtonStop.ItemClick -= new DevExpress.XtraBars.ItemClickEventHandler(this.OnStop_Click);
                this.subMenuDataloggerButtonPlay.ItemClick -= new DevExpress.XtraBars.ItemClickEventHandler(this.OnPlay_Click);
                this.extrasButtonSettings.ItemClick -= new DevExpress.XtraBars.ItemClickEventHandler(this.OnSettings_Click);
                this.extrasSubMenuOperatingMode.Popup -= new System.EventHandler(this.OnOperatingMode_Popup);
                this.subMenuOpModeCheckItemCirculation.ItemClick -= new DevExpress.XtraBars.ItemClickEventHandler(this.OnCirculation_Click);
                this.subMenuOpModeCheckItemWaterSupply.ItemClick -= new DevExpress.XtraBars.ItemClickEventHandler(this.OnWaterSupply_Click);
                this.subMenuOpModeCheckItemPD.ItemClick -= new DevExpress.XtraBars.ItemClickEventHandler(this.OnPD_Click);
                this.extrasButtonWizard.ItemClick -= new DevExpress.XtraBars.ItemClickEventHandler(this.OnWizard_Click);
                this.menuItemHelp.Popup -= new System.EventHandler(this.OnHelp_Popup);
                this.helpButtonManual.ItemClick -= new DevExpress.XtraBars.ItemClickEventHandler(OnManual_Click);

                // Every control registered with the view manager is released here. This includes
                // views created later, such as the parameter, trend and history views.
                foreach (IDtm2Component component in this.mViewManager.InstantiatedControls)
                {
                    // This covers every control registered so far, including trend views, the
                    // parameter view and any history control opened by Play.
                    component.PrepareToReleaseDTM2();
                }

                if (this.mApplicationView != null)
                {
                    this.mApplicationView.ParameterTabbedView.UnequalDataSetsOnClosingEvent -= OnViewUnequalDataSetsOnClosing;
                }

                // The parameter view exists only if it was shown at least once.
                if (this.mParameterView != null)
                {
                    this.mParameterView.UnequalDataSetsOnClosingEvent -= OnViewUnequalDataSetsOnClosing;
                    this.mParameterView.RedrawTreeViewEvent -= OnReplaceGui2ToolView_Received;
                }

                // Dispose controls
                this.mDTM2StatusBar.Dispose();
                this.mApplicationView.ParameterTabbedView.Dispose();
                this.mAbstractDTMLifeView.Dispose();
                this.barManager1.Dispose();
                // The view manager gets its own release call after the individual controls have
                // been released.
                this.mViewManager.OnPrepareToRelease();
                this.mDataSetManager.Dispose();
                if (mGuiHelper != null)
                {
                    mGuiHelper.PrepareToRelease();
                }

                // This saves the DTM2 data set into its parent only when it has unsaved parameters
                // or differs from the parent.
                SaveModifiedParameters(mDTM2DataSet);
            }
            catch (Exception ex)
            {
                // The error is logged and not rethrown, so the finally block still disposes this
                // control.
                this.mBO.Kernel.ErrorLogger.Error("Error while OnPrepareToRelease of DTM2GUI", ex);
            }
            finally
            {
                // Dispose runs in finally, so this control is disposed even when the release steps
                // fail.
                this.Dispose();
            }
        }

        /// <summary>
        /// components holds the bar manager, because InitializeComponent creates barManager1 with
        /// this container.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The bar manager's Form is panelMainGUI, so the menu bar and toolbar dock inside the main
        /// panel and not on this control. ApplyResources loads layout and text for each control
        /// from this class's resources. Every event handler attached here is detached again in
        /// OnPrepareToRelease.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AbstractMainGUI));
            this.panelMainGUI = new System.Windows.Forms.Panel();
            this.panelApplicationView = new System.Windows.Forms.Panel();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.panelParameterTreeView = new System.Windows.Forms.Panel();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barManager1 = new DevExpress.XtraBars.BarManager(this.components);
            this.menubar = new DevExpress.XtraBars.Bar();
            this.menuItemDeviceData = new DevExpress.XtraBars.BarSubItem();
            this.deviceDataButtonConnect = new DevExpress.XtraBars.BarButtonItem();
            this.deviceDataButtonDisconnect = new DevExpress.XtraBars.BarButtonItem();
            this.deviceDataButtonUpload = new DevExpress.XtraBars.BarButtonItem();
            this.deviceDataButtonDownload = new DevExpress.XtraBars.BarButtonItem();
            this.deviceDataButtonAlerts = new DevExpress.XtraBars.BarButtonItem();
            this.deviceDataButtonPrint = new DevExpress.XtraBars.BarButtonItem();
            this.deviceDataSubMenuCompare = new DevExpress.XtraBars.BarSubItem();
            this.subMenuCompareButtonDtmVsDefault = new DevExpress.XtraBars.BarButtonItem();
            this.subMenuCompareButtonDtmVsDevice = new DevExpress.XtraBars.BarButtonItem();
            this.subMenuCompareButtonDeviceVsDefault = new DevExpress.XtraBars.BarButtonItem();
            this.deviceDataButtonExit = new DevExpress.XtraBars.BarButtonItem();
            this.menuItemView = new DevExpress.XtraBars.BarSubItem();
            this.viewCheckItemApplication = new DevExpress.XtraBars.BarCheckItem();
            this.viewCheckItemParameter = new DevExpress.XtraBars.BarCheckItem();
            this.viewCheckItemTrend = new DevExpress.XtraBars.BarCheckItem();
            this.menuItemExtras = new DevExpress.XtraBars.BarSubItem();
            this.extrasButtonWizard = new DevExpress.XtraBars.BarButtonItem();
            this.extrasSubMenuOperatingMode = new DevExpress.XtraBars.BarSubItem();
            this.subMenuOpModeCheckItemCirculation = new DevExpress.XtraBars.BarCheckItem();
            this.subMenuOpModeCheckItemWaterSupply = new DevExpress.XtraBars.BarCheckItem();
            this.subMenuOpModeCheckItemPD = new DevExpress.XtraBars.BarCheckItem();
            this.extrasSubMenuDatalogger = new DevExpress.XtraBars.BarSubItem();
            this.subMenuDataloggerButtonStart = new DevExpress.XtraBars.BarButtonItem();
            this.subMenuDataloggerButtonStop = new DevExpress.XtraBars.BarButtonItem();
            this.subMenuDataloggerButtonPlay = new DevExpress.XtraBars.BarButtonItem();
            this.extrasButtonSettings = new DevExpress.XtraBars.BarButtonItem();
            this.menuItemHelp = new DevExpress.XtraBars.BarSubItem();
            this.helpButtonManual = new DevExpress.XtraBars.BarButtonItem();
            this.toolbar = new DevExpress.XtraBars.Bar();
            this.toolbarIconUpload = new DevExpress.XtraBars.BarButtonItem();
            this.toolbarIconDownload = new DevExpress.XtraBars.BarButtonItem();
            this.toolbarIconConnect = new DevExpress.XtraBars.BarButtonItem();
            this.toolbarIconDisconnect = new DevExpress.XtraBars.BarButtonItem();
            this.toolbarIconParamView = new DevExpress.XtraBars.BarButtonItem();
            this.toolbarIconAppView = new DevExpress.XtraBars.BarButtonItem();
            this.toolbarIconWizard = new DevExpress.XtraBars.BarButtonItem();
            this.toolbarIconPrint = new DevExpress.XtraBars.BarButtonItem();
            this.viewCheckItemHMI = new DevExpress.XtraBars.BarCheckItem();
            this.panelMainGUI.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).BeginInit();
            this.SuspendLayout();
            // 
            // panelMainGUI
            // 
            this.panelMainGUI.AccessibleDescription = null;
            this.panelMainGUI.AccessibleName = null;
            resources.ApplyResources(this.panelMainGUI, "panelMainGUI");
            this.panelMainGUI.BackgroundImage = null;
            this.panelMainGUI.Controls.Add(this.panelApplicationView);
            this.panelMainGUI.Controls.Add(this.splitter1);
            this.panelMainGUI.Controls.Add(this.panelParameterTreeView);
            this.panelMainGUI.Controls.Add(this.barDockControlLeft);
            this.panelMainGUI.Controls.Add(this.barDockControlRight);
            this.panelMainGUI.Controls.Add(this.barDockControlBottom);
            this.panelMainGUI.Controls.Add(this.barDockControlTop);
            this.panelMainGUI.Font = null;
            this.panelMainGUI.Name = "panelMainGUI";
            // 
            // panelApplicationView
            // 
            this.panelApplicationView.AccessibleDescription = null;
            this.panelApplicationView.AccessibleName = null;
            resources.ApplyResources(this.panelApplicationView, "panelApplicationView");
            this.panelApplicationView.BackgroundImage = null;
            this.panelApplicationView.Font = null;
            this.panelApplicationView.Name = "panelApplicationView";
            // 
            // splitter1
            // 
            this.splitter1.AccessibleDescription = null;
            this.splitter1.AccessibleName = null;
            resources.ApplyResources(this.splitter1, "splitter1");
            this.splitter1.BackColor = System.Drawing.SystemColors.Control;
            this.splitter1.BackgroundImage = null;
            this.splitter1.Cursor = System.Windows.Forms.Cursors.VSplit;
            this.splitter1.Font = null;
            this.splitter1.Name = "splitter1";
            this.splitter1.TabStop = false;
            // 
            // panelParameterTreeView
            // 
            this.panelParameterTreeView.AccessibleDescription = null;
            this.panelParameterTreeView.AccessibleName = null;
            resources.ApplyResources(this.panelParameterTreeView, "panelParameterTreeView");
            this.panelParameterTreeView.BackgroundImage = null;
            this.panelParameterTreeView.Font = null;
            this.panelParameterTreeView.Name = "panelParameterTreeView";
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.AccessibleDescription = null;
            this.barDockControlLeft.AccessibleName = null;
            resources.ApplyResources(this.barDockControlLeft, "barDockControlLeft");
            this.barDockControlLeft.Font = null;
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.AccessibleDescription = null;
            this.barDockControlRight.AccessibleName = null;
            resources.ApplyResources(this.barDockControlRight, "barDockControlRight");
            this.barDockControlRight.Font = null;
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.AccessibleDescription = null;
            this.barDockControlBottom.AccessibleName = null;
            resources.ApplyResources(this.barDockControlBottom, "barDockControlBottom");
            this.barDockControlBottom.Font = null;
            // 
            // barDockControlTop
            // 
            this.barDockControlTop.AccessibleDescription = null;
            this.barDockControlTop.AccessibleName = null;
            resources.ApplyResources(this.barDockControlTop, "barDockControlTop");
            this.barDockControlTop.Font = null;
            // 
            // barManager1
            // 
            this.barManager1.AllowCustomization = false;
            this.barManager1.AllowQuickCustomization = false;
            this.barManager1.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.menubar,
            this.toolbar});
            this.barManager1.DockControls.Add(this.barDockControlTop);
            this.barManager1.DockControls.Add(this.barDockControlBottom);
            this.barManager1.DockControls.Add(this.barDockControlLeft);
            this.barManager1.DockControls.Add(this.barDockControlRight);
            this.barManager1.Form = this.panelMainGUI;
            this.barManager1.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.menuItemDeviceData,
            this.deviceDataButtonConnect,
            this.deviceDataButtonDisconnect,
            this.deviceDataSubMenuCompare,
            this.deviceDataButtonExit,
            this.subMenuCompareButtonDtmVsDefault,
            this.menuItemView,
            this.viewCheckItemApplication,
            this.viewCheckItemParameter,
            this.viewCheckItemHMI,
            this.viewCheckItemTrend,
            this.menuItemExtras,
            this.extrasSubMenuDatalogger,
            this.subMenuDataloggerButtonStart,
            this.subMenuDataloggerButtonStop,
            this.subMenuDataloggerButtonPlay,
            this.extrasButtonSettings,
            this.menuItemHelp,
            this.helpButtonManual,
            this.extrasButtonWizard,
            this.extrasSubMenuOperatingMode,
            this.subMenuOpModeCheckItemCirculation,
            this.subMenuOpModeCheckItemWaterSupply,
            this.subMenuOpModeCheckItemPD,
            this.deviceDataButtonAlerts,
            this.deviceDataButtonUpload,
            this.deviceDataButtonDownload,
            this.toolbarIconUpload,
            this.toolbarIconDownload,
            this.toolbarIconConnect,
            this.toolbarIconDisconnect,
            this.toolbarIconParamView,
            this.toolbarIconAppView,
            this.toolbarIconWizard,
            this.toolbarIconPrint,
            this.deviceDataButtonPrint,
            this.subMenuCompareButtonDtmVsDevice,
            this.subMenuCompareButtonDeviceVsDefault});
            this.barManager1.MainMenu = this.menubar;
            this.barManager1.MaxItemId = 54;
            // 
            // menubar
            // 
            this.menubar.BarName = "Custom 3";
            this.menubar.DockCol = 0;
            this.menubar.DockRow = 0;
            this.menubar.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.menubar.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.menuItemDeviceData),
            new DevExpress.XtraBars.LinkPersistInfo(this.menuItemView),
            new DevExpress.XtraBars.LinkPersistInfo(this.menuItemExtras),
            new DevExpress.XtraBars.LinkPersistInfo(this.menuItemHelp)});
            this.menubar.OptionsBar.AllowQuickCustomization = false;
            this.menubar.OptionsBar.DrawDragBorder = false;
            this.menubar.OptionsBar.UseWholeRow = true;
            resources.ApplyResources(this.menubar, "menubar");
            // 
            // menuItemDeviceData
            // 
            this.menuItemDeviceData.AccessibleDescription = null;
            this.menuItemDeviceData.AccessibleName = null;
            resources.ApplyResources(this.menuItemDeviceData, "menuItemDeviceData");
            this.menuItemDeviceData.Id = 1;
            this.menuItemDeviceData.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.deviceDataButtonConnect),
            new DevExpress.XtraBars.LinkPersistInfo(this.deviceDataButtonDisconnect),
            new DevExpress.XtraBars.LinkPersistInfo(this.deviceDataButtonUpload, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.deviceDataButtonDownload),
            new DevExpress.XtraBars.LinkPersistInfo(this.deviceDataButtonAlerts, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.deviceDataButtonPrint, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.deviceDataSubMenuCompare),
            new DevExpress.XtraBars.LinkPersistInfo(this.deviceDataButtonExit, true)});
            this.menuItemDeviceData.Name = "menuItemDeviceData";
            this.menuItemDeviceData.Popup += new System.EventHandler(this.OnDeviceData_Popup);
            // 
            // deviceDataButtonConnect
            // 
            this.deviceDataButtonConnect.AccessibleDescription = null;
            this.deviceDataButtonConnect.AccessibleName = null;
            resources.ApplyResources(this.deviceDataButtonConnect, "deviceDataButtonConnect");
            this.deviceDataButtonConnect.Id = 2;
            this.deviceDataButtonConnect.Name = "deviceDataButtonConnect";
            this.deviceDataButtonConnect.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.OnConnect_Click);
            // 
            // deviceDataButtonDisconnect
            // 
            this.deviceDataButtonDisconnect.AccessibleDescription = null;
            this.deviceDataButtonDisconnect.AccessibleName = null;
            resources.ApplyResources(this.deviceDataButtonDisconnect, "deviceDataButtonDisconnect");
            this.deviceDataButtonDisconnect.Id = 3;
            this.deviceDataButtonDisconnect.Name = "deviceDataButtonDisconnect";
            this.deviceDataButtonDisconnect.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.OnDisconnect_Click);
            // 
            // deviceDataButtonUpload
            // 
            this.deviceDataButtonUpload.AccessibleDescription = null;
            this.deviceDataButtonUpload.AccessibleName = null;
            resources.ApplyResources(this.deviceDataButtonUpload, "deviceDataButtonUpload");
            this.deviceDataButtonUpload.Id = 41;
            this.deviceDataButtonUpload.Name = "deviceDataButtonUpload";
            this.deviceDataButtonUpload.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.OnUpload_Click);
            // 
            // deviceDataButtonDownload
            // 
            this.deviceDataButtonDownload.AccessibleDescription = null;
            this.deviceDataButtonDownload.AccessibleName = null;
            resources.ApplyResources(this.deviceDataButtonDownload, "deviceDataButtonDownload");
            this.deviceDataButtonDownload.Id = 42;
            this.deviceDataButtonDownload.Name = "deviceDataButtonDownload";
            this.deviceDataButtonDownload.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.OnDownload_Click);
            // 
            // deviceDataButtonAlerts
            // 
            this.deviceDataButtonAlerts.AccessibleDescription = null;
            this.deviceDataButtonAlerts.AccessibleName = null;
            resources.ApplyResources(this.deviceDataButtonAlerts, "deviceDataButtonAlerts");
            this.deviceDataButtonAlerts.Id = 40;
            this.deviceDataButtonAlerts.Name = "deviceDataButtonAlerts";
            this.deviceDataButtonAlerts.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.OnAlerts_Click);
            // 
            // deviceDataButtonPrint
            // 
            this.deviceDataButtonPrint.AccessibleDescription = null;
            this.deviceDataButtonPrint.AccessibleName = null;
            resources.ApplyResources(this.deviceDataButtonPrint, "deviceDataButtonPrint");
            this.deviceDataButtonPrint.Id = 51;
            this.deviceDataButtonPrint.Name = "deviceDataButtonPrint";
            this.deviceDataButtonPrint.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.OnPrint_Click);
            // 
            // deviceDataSubMenuCompare
            // 
            this.deviceDataSubMenuCompare.AccessibleDescription = null;
            this.deviceDataSubMenuCompare.AccessibleName = null;
            resources.ApplyResources(this.deviceDataSubMenuCompare, "deviceDataSubMenuCompare");
            this.deviceDataSubMenuCompare.Id = 4;
            this.deviceDataSubMenuCompare.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.subMenuCompareButtonDtmVsDefault),
            new DevExpress.XtraBars.LinkPersistInfo(this.subMenuCompareButtonDtmVsDevice),
            new DevExpress.XtraBars.LinkPersistInfo(this.subMenuCompareButtonDeviceVsDefault)});
            this.deviceDataSubMenuCompare.Name = "deviceDataSubMenuCompare";
            this.deviceDataSubMenuCompare.Popup += new System.EventHandler(this.OnComparePopup);
            // 
            // subMenuCompareButtonDtmVsDefault
            // 
            this.subMenuCompareButtonDtmVsDefault.AccessibleDescription = null;
            this.subMenuCompareButtonDtmVsDefault.AccessibleName = null;
            resources.ApplyResources(this.subMenuCompareButtonDtmVsDefault, "subMenuCompareButtonDtmVsDefault");
            this.subMenuCompareButtonDtmVsDefault.Id = 7;
            this.subMenuCompareButtonDtmVsDefault.Name = "subMenuCompareButtonDtmVsDefault";
            this.subMenuCompareButtonDtmVsDefault.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.OnDtmVsDefault_Click);
            // 
            // subMenuCompareButtonDtmVsDevice
            // 
            this.subMenuCompareButtonDtmVsDevice.AccessibleDescription = null;
            this.subMenuCompareButtonDtmVsDevice.AccessibleName = null;
            resources.ApplyResources(this.subMenuCompareButtonDtmVsDevice, "subMenuCompareButtonDtmVsDevice");
            this.subMenuCompareButtonDtmVsDevice.Id = 52;
            this.subMenuCompareButtonDtmVsDevice.Name = "subMenuCompareButtonDtmVsDevice";
            this.subMenuCompareButtonDtmVsDevice.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.OnDtmVsDevice_Click);
            // 
            // subMenuCompareButtonDeviceVsDefault
            // 
            this.subMenuCompareButtonDeviceVsDefault.AccessibleDescription = null;
            this.subMenuCompareButtonDeviceVsDefault.AccessibleName = null;
            resources.ApplyResources(this.subMenuCompareButtonDeviceVsDefault, "subMenuCompareButtonDeviceVsDefault");
            this.subMenuCompareButtonDeviceVsDefault.Id = 53;
            this.subMenuCompareButtonDeviceVsDefault.Name = "subMenuCompareButtonDeviceVsDefault";
            this.subMenuCompareButtonDeviceVsDefault.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.OnDeviceVsDefault_Click);
            // 
            // deviceDataButtonExit
            // 
            this.deviceDataButtonExit.AccessibleDescription = null;
            this.deviceDataButtonExit.AccessibleName = null;
            resources.ApplyResources(this.deviceDataButtonExit, "deviceDataButtonExit");
            this.deviceDataButtonExit.Id = 6;
            this.deviceDataButtonExit.Name = "deviceDataButtonExit";
            this.deviceDataButtonExit.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.OnExit_Click);
            // 
            // menuItemView
            // 
            this.menuItemView.AccessibleDescription = null;
            this.menuItemView.AccessibleName = null;
            resources.ApplyResources(this.menuItemView, "menuItemView");
            this.menuItemView.Id = 14;
            this.menuItemView.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.viewCheckItemApplication),
            new DevExpress.XtraBars.LinkPersistInfo(this.viewCheckItemParameter),
            new DevExpress.XtraBars.LinkPersistInfo(this.viewCheckItemTrend)});
            this.menuItemView.Name = "menuItemView";
            this.menuItemView.Popup += new System.EventHandler(this.OnView_Popup);
            // 
            // viewCheckItemApplication
            // 
            this.viewCheckItemApplication.AccessibleDescription = null;
            this.viewCheckItemApplication.AccessibleName = null;
            resources.ApplyResources(this.viewCheckItemApplication, "viewCheckItemApplication");
            this.viewCheckItemApplication.Id = 15;
            this.viewCheckItemApplication.Name = "viewCheckItemApplication";
            this.viewCheckItemApplication.ItemPress += new DevExpress.XtraBars.ItemClickEventHandler(this.OnApplication_Click);
            // 
            // viewCheckItemParameter
            // 
            this.viewCheckItemParameter.AccessibleDescription = null;
            this.viewCheckItemParameter.AccessibleName = null;
            resources.ApplyResources(this.viewCheckItemParameter, "viewCheckItemParameter");
            this.viewCheckItemParameter.Id = 16;
            this.viewCheckItemParameter.Name = "viewCheckItemParameter";
            this.viewCheckItemParameter.ItemPress += new DevExpress.XtraBars.ItemClickEventHandler(this.OnParameter_Click);
            // 
            // viewCheckItemTrend
            // 
            this.viewCheckItemTrend.AccessibleDescription = null;
            this.viewCheckItemTrend.AccessibleName = null;
            resources.ApplyResources(this.viewCheckItemTrend, "viewCheckItemTrend");
            this.viewCheckItemTrend.Id = 18;
            this.viewCheckItemTrend.Name = "viewCheckItemTrend";
            this.viewCheckItemTrend.ItemPress += new DevExpress.XtraBars.ItemClickEventHandler(this.OnTrend_Click);
            // 
            // menuItemExtras
            // 
            this.menuItemExtras.AccessibleDescription = null;
            this.menuItemExtras.AccessibleName = null;
            resources.ApplyResources(this.menuItemExtras, "menuItemExtras");
            this.menuItemExtras.Id = 19;
            this.menuItemExtras.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.extrasButtonWizard),
            new DevExpress.XtraBars.LinkPersistInfo(this.extrasSubMenuOperatingMode),
            new DevExpress.XtraBars.LinkPersistInfo(this.extrasSubMenuDatalogger, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.extrasButtonSettings, true)});
            this.menuItemExtras.Name = "menuItemExtras";
            this.menuItemExtras.Popup += new System.EventHandler(this.OnExtras_Popup);
            // 
            // extrasButtonWizard
            // 
            this.extrasButtonWizard.AccessibleDescription = null;
            this.extrasButtonWizard.AccessibleName = null;
            resources.ApplyResources(this.extrasButtonWizard, "extrasButtonWizard");
            this.extrasButtonWizard.Id = 29;
            this.extrasButtonWizard.Name = "extrasButtonWizard";
            this.extrasButtonWizard.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.OnWizard_Click);
            // 
            // extrasSubMenuOperatingMode
            // 
            this.extrasSubMenuOperatingMode.AccessibleDescription = null;
            this.extrasSubMenuOperatingMode.AccessibleName = null;
            resources.ApplyResources(this.extrasSubMenuOperatingMode, "extrasSubMenuOperatingMode");
            this.extrasSubMenuOperatingMode.Id = 30;
            this.extrasSubMenuOperatingMode.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.subMenuOpModeCheckItemCirculation),
            new DevExpress.XtraBars.LinkPersistInfo(this.subMenuOpModeCheckItemWaterSupply),
            new DevExpress.XtraBars.LinkPersistInfo(this.subMenuOpModeCheckItemPD)});
            this.extrasSubMenuOperatingMode.Name = "extrasSubMenuOperatingMode";
            this.extrasSubMenuOperatingMode.Popup += new System.EventHandler(this.OnOperatingMode_Popup);
            // 
            // subMenuOpModeCheckItemCirculation
            // 
            this.subMenuOpModeCheckItemCirculation.AccessibleDescription = null;
            this.subMenuOpModeCheckItemCirculation.AccessibleName = null;
            resources.ApplyResources(this.subMenuOpModeCheckItemCirculation, "subMenuOpModeCheckItemCirculation");
            this.subMenuOpModeCheckItemCirculation.Id = 37;
            this.subMenuOpModeCheckItemCirculation.Name = "subMenuOpModeCheckItemCirculation";
            this.subMenuOpModeCheckItemCirculation.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.OnCirculation_Click);
            // 
            // subMenuOpModeCheckItemWaterSupply
            // 
            this.subMenuOpModeCheckItemWaterSupply.AccessibleDescription = null;
            this.subMenuOpModeCheckItemWaterSupply.AccessibleName = null;
            resources.ApplyResources(this.subMenuOpModeCheckItemWaterSupply, "subMenuOpModeCheckItemWaterSupply");
            this.subMenuOpModeCheckItemWaterSupply.Id = 38;
            this.subMenuOpModeCheckItemWaterSupply.Name = "subMenuOpModeCheckItemWaterSupply";
            this.subMenuOpModeCheckItemWaterSupply.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.OnWaterSupply_Click);
            // 
            // subMenuOpModeCheckItemPD
            // 
            this.subMenuOpModeCheckItemPD.AccessibleDescription = null;
            this.subMenuOpModeCheckItemPD.AccessibleName = null;
            resources.ApplyResources(this.subMenuOpModeCheckItemPD, "subMenuOpModeCheckItemPD");
            this.subMenuOpModeCheckItemPD.Id = 39;
            this.subMenuOpModeCheckItemPD.Name = "subMenuOpModeCheckItemPD";
            this.subMenuOpModeCheckItemPD.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.OnPD_Click);
            // 
            // extrasSubMenuDatalogger
            // 
            this.extrasSubMenuDatalogger.AccessibleDescription = null;
            this.extrasSubMenuDatalogger.AccessibleName = null;
            resources.ApplyResources(this.extrasSubMenuDatalogger, "extrasSubMenuDatalogger");
            this.extrasSubMenuDatalogger.Id = 20;
            this.extrasSubMenuDatalogger.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.subMenuDataloggerButtonStart),
            new DevExpress.XtraBars.LinkPersistInfo(this.subMenuDataloggerButtonStop),
            new DevExpress.XtraBars.LinkPersistInfo(this.subMenuDataloggerButtonPlay)});
            this.extrasSubMenuDatalogger.Name = "extrasSubMenuDatalogger";
            this.extrasSubMenuDatalogger.Popup += new System.EventHandler(this.OnDatalogger_Popup);
            // 
            // subMenuDataloggerButtonStart
            // 
            this.subMenuDataloggerButtonStart.AccessibleDescription = null;
            this.subMenuDataloggerButtonStart.AccessibleName = null;
            resources.ApplyResources(this.subMenuDataloggerButtonStart, "subMenuDataloggerButtonStart");
            this.subMenuDataloggerButtonStart.Id = 21;
            this.subMenuDataloggerButtonStart.Name = "subMenuDataloggerButtonStart";
            this.subMenuDataloggerButtonStart.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.OnStart_Click);
            // 
            // subMenuDataloggerButtonStop
            // 
            this.subMenuDataloggerButtonStop.AccessibleDescription = null;
            this.subMenuDataloggerButtonStop.AccessibleName = null;
            resources.ApplyResources(this.subMenuDataloggerButtonStop, "subMenuDataloggerButtonStop");
            this.subMenuDataloggerButtonStop.Id = 22;
            this.subMenuDataloggerButtonStop.Name = "subMenuDataloggerButtonStop";
            this.subMenuDataloggerButtonStop.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.OnStop_Click);
            // 
            // subMenuDataloggerButtonPlay
            // 
            this.subMenuDataloggerButtonPlay.AccessibleDescription = null;
            this.subMenuDataloggerButtonPlay.AccessibleName = null;
            resources.ApplyResources(this.subMenuDataloggerButtonPlay, "subMenuDataloggerButtonPlay");
            this.subMenuDataloggerButtonPlay.Id = 23;
            this.subMenuDataloggerButtonPlay.Name = "subMenuDataloggerButtonPlay";
            this.subMenuDataloggerButtonPlay.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.OnPlay_Click);
            // 
            // extrasButtonSettings
            // 
            this.extrasButtonSettings.AccessibleDescription = null;
            this.extrasButtonSettings.AccessibleName = null;
            resources.ApplyResources(this.extrasButtonSettings, "extrasButtonSettings");
            this.extrasButtonSettings.Id = 24;
            this.extrasButtonSettings.Name = "extrasButtonSettings";
            this.extrasButtonSettings.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.OnSettings_Click);
            // 
            // menuItemHelp
            // 
            this.menuItemHelp.AccessibleDescription = null;
            this.menuItemHelp.AccessibleName = null;
            resources.ApplyResources(this.menuItemHelp, "menuItemHelp");
            this.menuItemHelp.Id = 25;
            this.menuItemHelp.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.helpButtonManual)});
            this.menuItemHelp.Name = "menuItemHelp";
            this.menuItemHelp.Popup += new System.EventHandler(this.OnHelp_Popup);
            // 
            // helpButtonManual
            // 
            this.helpButtonManual.AccessibleDescription = null;
            this.helpButtonManual.AccessibleName = null;
            resources.ApplyResources(this.helpButtonManual, "helpButtonManual");
            this.helpButtonManual.Id = 26;
            this.helpButtonManual.Name = "helpButtonManual";
            this.helpButtonManual.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.OnManual_Click);
            // 
            // toolbar
            // 
            this.toolbar.BarName = "Toolbar";
            this.toolbar.DockCol = 0;
            this.toolbar.DockRow = 1;
            this.toolbar.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.toolbar.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.toolbarIconUpload),
            new DevExpress.XtraBars.LinkPersistInfo(this.toolbarIconDownload),
            new DevExpress.XtraBars.LinkPersistInfo(this.toolbarIconConnect, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.toolbarIconDisconnect),
            new DevExpress.XtraBars.LinkPersistInfo(this.toolbarIconParamView, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.toolbarIconAppView),
            new DevExpress.XtraBars.LinkPersistInfo(this.toolbarIconWizard, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.toolbarIconPrint, true)});
            this.toolbar.OptionsBar.DrawDragBorder = false;
            this.toolbar.OptionsBar.UseWholeRow = true;
            resources.ApplyResources(this.toolbar, "toolbar");
            // 
            // toolbarIconUpload
            // 
            this.toolbarIconUpload.AccessibleDescription = null;
            this.toolbarIconUpload.AccessibleName = null;
            resources.ApplyResources(this.toolbarIconUpload, "toolbarIconUpload");
            this.toolbarIconUpload.Id = 43;
            this.toolbarIconUpload.Name = "toolbarIconUpload";
            this.toolbarIconUpload.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.OnToolbarIconUpload_Click);
            // 
            // toolbarIconDownload
            // 
            this.toolbarIconDownload.AccessibleDescription = null;
            this.toolbarIconDownload.AccessibleName = null;
            resources.ApplyResources(this.toolbarIconDownload, "toolbarIconDownload");
            this.toolbarIconDownload.Id = 44;
            this.toolbarIconDownload.Name = "toolbarIconDownload";
            this.toolbarIconDownload.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.OnToolbarIconDownload_Click);
            // 
            // toolbarIconConnect
            // 
            this.toolbarIconConnect.AccessibleDescription = null;
            this.toolbarIconConnect.AccessibleName = null;
            resources.ApplyResources(this.toolbarIconConnect, "toolbarIconConnect");
            this.toolbarIconConnect.Id = 45;
            this.toolbarIconConnect.Name = "toolbarIconConnect";
            this.toolbarIconConnect.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.OnToolbarIconConnect_Click);
            // 
            // toolbarIconDisconnect
            // 
            this.toolbarIconDisconnect.AccessibleDescription = null;
            this.toolbarIconDisconnect.AccessibleName = null;
            resources.ApplyResources(this.toolbarIconDisconnect, "toolbarIconDisconnect");
            this.toolbarIconDisconnect.Id = 46;
            this.toolbarIconDisconnect.Name = "toolbarIconDisconnect";
            this.toolbarIconDisconnect.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.OnToolbarIconDisconnect_Click);
            // 
            // toolbarIconParamView
            // 
            this.toolbarIconParamView.AccessibleDescription = null;
            this.toolbarIconParamView.AccessibleName = null;
            resources.ApplyResources(this.toolbarIconParamView, "toolbarIconParamView");
            this.toolbarIconParamView.Id = 47;
            this.toolbarIconParamView.Name = "toolbarIconParamView";
            this.toolbarIconParamView.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.OnToolbarIconParamView_Click);
            // 
            // toolbarIconAppView
            // 
            this.toolbarIconAppView.AccessibleDescription = null;
            this.toolbarIconAppView.AccessibleName = null;
            resources.ApplyResources(this.toolbarIconAppView, "toolbarIconAppView");
            this.toolbarIconAppView.Id = 48;
            this.toolbarIconAppView.Name = "toolbarIconAppView";
            this.toolbarIconAppView.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.OnToolbarIconAppView_Click);
            // 
            // toolbarIconWizard
            // 
            this.toolbarIconWizard.AccessibleDescription = null;
            this.toolbarIconWizard.AccessibleName = null;
            resources.ApplyResources(this.toolbarIconWizard, "toolbarIconWizard");
            this.toolbarIconWizard.Id = 49;
            this.toolbarIconWizard.Name = "toolbarIconWizard";
            this.toolbarIconWizard.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.OnToolbarIconWizard_Click);
            // 
            // toolbarIconPrint
            // 
            this.toolbarIconPrint.AccessibleDescription = null;
            this.toolbarIconPrint.AccessibleName = null;
            resources.ApplyResources(this.toolbarIconPrint, "toolbarIconPrint");
            this.toolbarIconPrint.Id = 50;
            this.toolbarIconPrint.Name = "toolbarIconPrint";
            this.toolbarIconPrint.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.OnToolbarIconPrint_Click);
            // 
            // viewCheckItemHMI
            // 
            this.viewCheckItemHMI.AccessibleDescription = null;
            this.viewCheckItemHMI.AccessibleName = null;
            resources.ApplyResources(this.viewCheckItemHMI, "viewCheckItemHMI");
            this.viewCheckItemHMI.Id = 17;
            this.viewCheckItemHMI.Name = "viewCheckItemHMI";
            this.viewCheckItemHMI.ItemPress += new DevExpress.XtraBars.ItemClickEventHandler(this.OnHMI_Click);
            // 
            // AbstractMainGUI
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.BackgroundImage = null;
            this.Controls.Add(this.panelMainGUI);
            this.Font = null;
            this.Name = "AbstractMainGUI";
            this.panelMainGUI.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).EndInit();
            this.ResumeLayout(false);

        }

        //.....................................................................
        private void OnDeviceData_Popup(object sender, System.EventArgs e)
        {
            // Derived classes may take the alerts item out here before its enabled state is set
            // below.
            this.RemoveDeviceAlertsItem();

            // Before OnInit sets mKernel, the menu keeps the enabled states from the designer.
            if (mKernel != null)
            {
                // Without a plug-in callback, Connect and Disconnect are removed from the bar
                // manager, not just disabled. They stay removed for the life of this control.
                if (mKernel.ExtensionPlugInCallback == null)
                {
                    this.barManager1.Items.Remove(this.deviceDataButtonConnect);
                    this.barManager1.Items.Remove(this.deviceDataButtonDisconnect);
                    // The return happens before the online check, so Alerts, Upload and Download
                    // keep their last enabled state when there is no callback.
                    return;
                }

                // Alerts, Upload and Download follow the connection along with Disconnect. The
                // toolbar copies of these items are set separately in
                // UpdateToolbarIconsVisibility.
                if (DTMIsOnline == true)
                {
                    this.deviceDataButtonConnect.Enabled = false;
                    this.deviceDataButtonDisconnect.Enabled =
                    this.deviceDataButtonAlerts.Enabled =
                    this.deviceDataButtonUpload.Enabled =
                    this.deviceDataButtonDownload.Enabled = true;
                }
                else
                {
                    this.deviceDataButtonConnect.Enabled = true;
                    this.deviceDataButtonDisconnect.Enabled =
                    this.deviceDataButtonAlerts.Enabled =
                    this.deviceDataButtonUpload.Enabled =
                    this.deviceDataButtonDownload.Enabled = false;
                }
            }
        }

        //.....................................................................
        private void OnConnect_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            this.DoConnectDisconnect(true);
        }

        private void OnDisconnect_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            this.DoConnectDisconnect(false);
        }

        /// <summary>
        /// The menu and the toolbar share UpDownloadAll, so both obey the same online and readiness
        /// gate.
        /// </summary>
        private void OnUpload_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            this.UpDownloadAll(true);
        }

        private void OnDownload_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            this.UpDownloadAll(false);
        }

        /// <summary>
        /// Both comparisons that involve device data need a live connection. DTM vs. default stays
        /// enabled either way.
        /// </summary>
        private void OnComparePopup(object sender, System.EventArgs e)
        {
            if (this.DTMIsOnline == true)
            {
                this.subMenuCompareButtonDtmVsDevice.Enabled =
                this.subMenuCompareButtonDeviceVsDefault.Enabled = true;
            }
            else
            {
                this.subMenuCompareButtonDtmVsDevice.Enabled =
                this.subMenuCompareButtonDeviceVsDefault.Enabled = false;
            }
        }

        //.....................................................................
        private void OnDtmVsDefault_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // Before comparing, the user may save the edited DTM2 data into the instance data set.
            // The dialog appears only if there are changes, and it saves only on Yes.
            string showDialogMessage = Ixmetia.DTMKit.Localisation.Manager.GetResString(
                    Config.DefaultResource + "MSG_TEXT_SAVE_DTM2_TO_INSTANCEDATASET");
            // saveAll is true and dtm2GUIisClosing is false. So the prompt appears only when the
            // DTM2 set has unsaved parameters or differs from its parent.
            this.ShowModifiedParametersDialog(mDTM2DataSet, showDialogMessage, true, false);
            // ExecuteFunction hands mDTM2DataSet to the function before opening its control, so
            // the comparison sees whatever the dialog just saved.
            this.ExecuteFunction((int)StandardFunctionIds.CompareToDefaultValues);
        }

        /// <summary>
        /// This uses the same save prompt as DTM vs. default. OnComparePopup enables this item only
        /// while online.
        /// </summary>
        private void OnDtmVsDevice_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            string showDialogMessage = Ixmetia.DTMKit.Localisation.Manager.GetResString(
                    Config.DefaultResource + "MSG_TEXT_SAVE_DTM2_TO_INSTANCEDATASET");
            this.ShowModifiedParametersDialog(mDTM2DataSet, showDialogMessage, true, false);
            this.ExecuteFunction((int)StandardFunctionIds.CompareToDeviceValues);
        }

        /// <summary>
        /// No save prompt is shown, because this comparison does not involve the DTM2 data.
        /// </summary>
        private void OnDeviceVsDefault_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            this.ExecuteFunction((int)StandardFunctionIds.CompareDefaultToDeviceValues);
        }

        /// <summary>
        /// The menu entry and the toolbar print icon open the same function.
        /// </summary>
        private void OnPrint_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            this.ExecuteFunction((int)StandardFunctionIds.DTM2PrintControl);
        }

        private void OnExit_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            this.CloseRequest();
            this.mDTM2StatusBar.DataLoggerState = DataLoggerState.Record;
        }

        /// <summary>
        /// This hook is empty in the base. Derived classes that offer alerts override it, and
        /// RemoveDeviceAlertsItem lets them hide the item instead.
        /// </summary>
        protected virtual void OnAlerts_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
        }

        //.....................................................................
        private void OnView_Popup(object sender, System.EventArgs e)
        {
            // The view now shown is checked and disabled, so it cannot be chosen again. The other
            // views stay selectable.
            if (mParameterViewIsDisplayed == true)
            {
                this.viewCheckItemParameter.Checked = true;
                this.viewCheckItemParameter.Enabled = false;
            }
            else
            {
                this.viewCheckItemParameter.Checked = false;
                this.viewCheckItemParameter.Enabled = true;
            }

            if (mApplicationViewIsDisplayed == true)
            {
                this.viewCheckItemApplication.Checked = true;
                this.viewCheckItemApplication.Enabled = false;
            }
            else
            {
                this.viewCheckItemApplication.Checked = false;
                this.viewCheckItemApplication.Enabled = true;
            }

            if (mHMIViewIsDisplayed == true)
            {
                this.viewCheckItemHMI.Checked = false;
                this.viewCheckItemHMI.Enabled = false;
            }
            else
            {
                this.viewCheckItemHMI.Checked = false;
                this.viewCheckItemHMI.Enabled = false;
            }

            // Trend is selectable while online. While offline it is selectable only if a trend
            // view was already built, so recorded data can still be viewed.
            if (DTMIsOnline == true)
            {
                // Online, Trend is unchecked and selectable unless it is the view now shown. In
                // that case it is checked and disabled, like the other views.
                if (mTrendViewIsDisplayed == false)
                {
                    this.viewCheckItemTrend.Checked = false;
                    this.viewCheckItemTrend.Enabled = true;
                }
                else
                {
                    this.viewCheckItemTrend.Checked = true;
                    this.viewCheckItemTrend.Enabled = false;
                }
            }
            else if (mTrendView != null)
            {
                if (mTrendViewIsDisplayed == false)
                {
                    this.viewCheckItemTrend.Checked = false;
                    this.viewCheckItemTrend.Enabled = true;
                }
                else
                {
                    this.viewCheckItemTrend.Checked = true;
                    this.viewCheckItemTrend.Enabled = false;
                }
            }
            else
            {
                // Offline, with no trend view ever built, Trend is unchecked and disabled.
                this.viewCheckItemTrend.Checked = false;
                this.viewCheckItemTrend.Enabled = false;
            }

            this.panelMainGUI.Show();
        }

        private void OnApplication_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            this.ShowApplicationView();
        }

        /// <summary>
        /// Nothing happens if the application view is already shown. Otherwise all registered
        /// controls are hidden, the display flags are reset, and the parts of this view are made
        /// visible again. The toolbar then lets the user switch only to the parameter view.
        /// </summary>
        private void ShowApplicationView()
        {
            if (mApplicationViewIsDisplayed == false)
            {
                // Layout is suspended while everything is hidden and the chosen view is shown, so
                // the switch happens in one layout pass.
                this.SuspendLayout();
                this.HideAllControls();
                // The flags are cleared after hiding, and mApplicationViewIsDisplayed is set again
                // further down. This leaves exactly one flag true.
                this.UpdateDisplayStatusOfViews();

                this.mDTM2StatusBar.Visible = true;
                this.splitter1.Visible = true;
                this.mToolView.Visible = true;

                this.panelApplicationView.BackColor = this.panelMainGUI.BackColor;
                this.panelApplicationView.Visible = true;
                this.panelParameterTreeView.Visible = true;

                // The application view fills its panel again, because the parameter view and trend
                // views share that panel.
                this.mApplicationView.Dock = DockStyle.Fill;
                this.mApplicationView.Visible = true;
                this.mApplicationView.ParameterTabbedView.Visible = true;
                // HideAllControls also hid the tabbed and life views, because they are registered.
                // Each is made visible again here.
                this.mApplicationView.AbstractDTMLifeView.Visible = true;

                // false puts the tree into its application-view layout, and ShowParameterView
                // passes true.
                mToolView.AdjustTreeView(false);

                this.mApplicationViewIsDisplayed = true;
                this.ResumeLayout(false);
                this.Refresh();

                // When the switch comes from the View menu, this closes the menu that started it.
                this.barManager1.CloseMenus();
                toolbarIconParamView.Enabled = true;
                toolbarIconAppView.Enabled = false;
            }
        }

        private void OnParameter_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            this.ShowParameterView();
        }

        /// <summary>
        /// The parameter view is built on first use, then reused. The tree view is adjusted for
        /// parameter mode, and the toolbar then lets the user switch only to the application view.
        /// </summary>
        private void ShowParameterView()
        {
            if (mParameterViewIsDisplayed == false)
            {
                this.SuspendLayout();
                this.HideAllControls();
                this.UpdateDisplayStatusOfViews();

                this.mDTM2StatusBar.Visible = true;
                this.splitter1.Visible = true;
                this.panelApplicationView.BackColor = this.panelMainGUI.BackColor;
                this.panelApplicationView.Visible = true;
                this.panelParameterTreeView.Visible = true;
                this.mToolView.Visible = true;

                // The parameter view is created only when it is first shown. Later switches reuse
                // the same instance, which HideAllControls hid.
                if (mParameterView == null)
                {
                    this.CreateParameterView();
                }
                // true puts the tree into its parameter-view layout.
                mToolView.AdjustTreeView(true);

                this.mParameterView.Visible = true;
                this.mParameterViewIsDisplayed = true;
                this.ResumeLayout(false);
                this.Refresh();

                this.barManager1.CloseMenus();
                toolbarIconParamView.Enabled = false;
                toolbarIconAppView.Enabled = true;
            }
        }

        /// <summary>
        /// This view edits mEditDTM2DataSet, like the application view. It is registered so it is
        /// hidden and released with the others. The event handlers attached here are detached in
        /// OnPrepareToRelease.
        /// </summary>
        private void CreateParameterView()
        {
            this.mParameterView = new DRASATOR.DeviceControlsLib.GUI2ParameterView.GUI2ParameterView();
            this.mParameterView.InitDTM2(this.mEditDTM2DataSet, this.mBO);
            this.mViewManager.AddInstantiatedControl(this.mParameterView);

            this.mParameterView.Dock = DockStyle.Fill;
            // The parameter view sits in the same panel as the application view. Whichever one is
            // visible is what the user sees.
            this.panelApplicationView.Controls.Add(this.mParameterView);

            this.mParameterView.UnequalDataSetsOnClosingEvent += OnViewUnequalDataSetsOnClosing;
            // RedrawTreeViewEvent passes a container id to the abstract ReplaceGui2ToolView
            // through OnReplaceGui2ToolView_Received.
            this.mParameterView.RedrawTreeViewEvent += OnReplaceGui2ToolView_Received;
        }

        /// <summary>
        /// Callers set exactly one of these flags back to true after this. OnView_Popup relies on
        /// that to tick the view in use.
        /// </summary>
        protected void UpdateDisplayStatusOfViews()
        {
            this.mParameterViewIsDisplayed = false;
            this.mApplicationViewIsDisplayed = false;
            this.mHMIViewIsDisplayed = false;
            this.mTrendViewIsDisplayed = false;
        }

        private void OnWizard_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            this.ShowWizard();
        }

        /// <summary>
        /// This is empty in the base. The wizard menu item and the toolbar icon both end here, so a
        /// derived class overrides this one method to provide a wizard.
        /// </summary>
        protected virtual void ShowWizard()
        {
        }

        /// <summary>
        /// Each device container gets one trend view, created the first time and kept in
        /// mDevContainerTrendViews. It is keyed by mActiveDeviceContainerId, which
        /// SelectActiveDeviceContainer sets. The id starts at -1, and GetDeviceContainerById is
        /// called for a new id.
        /// </summary>
        private void OnTrend_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            if (this.viewCheckItemTrend.Checked == false)
            {
                this.SuspendLayout();
                this.HideAllControls();
                this.UpdateDisplayStatusOfViews();
                this.mDTM2StatusBar.Visible = true;
                this.splitter1.Visible = true;
                this.mToolView.Visible = true;
                this.panelApplicationView.BackColor = this.panelMainGUI.BackColor;
                this.panelApplicationView.Visible = true;
                this.panelParameterTreeView.Visible = true;
                // The application view and its tabbed view come back, but the life view stays
                // hidden by HideAllControls. The trend view is shown in the life-view panel in its
                // place.
                this.mApplicationView.Visible = true;
                this.mApplicationView.ParameterTabbedView.Visible = true;

                DRASATOR.DTMLib.OCX.TrendControl trendView = null;
                // For example, opening Trend for container 3 for the first time creates a view and
                // stores it under key 3. Returning to container 3 later reuses that stored view.
                if (mDevContainerTrendViews.ContainsKey(mActiveDeviceContainerId) == false)
                {
                    var devicesOnViewFilters = mKernel.GetDeviceContainerById(mActiveDeviceContainerId).ViewsOnSubDevices;
                    trendView = new DRASATOR.DTMLib.OCX.TrendControl();
                    // Trend views read the DTM2 set itself, not the edit copy.
                    trendView.InitDtm2(mDTM2DataSet, mBO);
                    // Registering the view means later view switches hide it and teardown releases
                    // it.
                    this.mViewManager.AddInstantiatedControl(trendView);
                    trendView.Dock = DockStyle.Fill;
                    mDevContainerTrendViews.Add(mActiveDeviceContainerId, trendView);
                }
                else
                {
                    trendView = mDevContainerTrendViews[mActiveDeviceContainerId] as DRASATOR.DTMLib.OCX.TrendControl;
                }

                // The life-view panel holds only one trend view at a time. The previous
                // container's view is removed before the current one is added.
                if (!this.mApplicationView.PanelLifeView.Controls.Contains(trendView))
                {
                    if (mTrendView != null)
                        this.mApplicationView.PanelLifeView.Controls.Remove(mTrendView);
                    this.mApplicationView.PanelLifeView.Controls.Add(trendView);
                }
                mTrendView = trendView;

                panelMainGUI.Visible = true;
                this.mTrendView.Visible = true;
                mTrendViewIsDisplayed = true;
                this.ResumeLayout(false);
                this.Refresh();

                this.barManager1.CloseMenus();
                // Neither the parameter view nor the application view is shown now, so both
                // toolbar buttons allow switching back.
                toolbarIconParamView.Enabled = true;
                toolbarIconAppView.Enabled = true;
            }
        }

        /// <summary>
        /// Derived classes that offer a wizard or operating modes override this. The base removes
        /// both items from the bar manager.
        /// </summary>
        protected virtual void OnExtras_Popup(object sender, System.EventArgs e)
        {
            // The base removes these items from the bar manager each time the Extras menu opens.
            // Derived classes that keep the items override this method.
            this.barManager1.Items.Remove(this.extrasButtonWizard);
            this.barManager1.Items.Remove(this.extrasSubMenuOperatingMode);
        }

        /// <summary>
        /// These operating-mode hooks are empty in the base. Derived classes override them to
        /// handle the submenu and its three check items.
        /// </summary>
        protected virtual void OnOperatingMode_Popup(object sender, System.EventArgs e)
        {
        }

        protected virtual void OnPD_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
        }

        protected virtual void OnCirculation_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
        }

        protected virtual void OnWaterSupply_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
        }

        /// <summary>
        /// Start is offered only while online and not already recording. Offline, recording
        /// controls are off, and Play is offered only after a finished recording while the
        /// application view is shown.
        /// </summary>
        public void OnDatalogger_Popup(object sender, System.EventArgs e)
        {
            // Stop is enabled only while a recording runs, so this reads as "online and not
            // recording". For example, online with no recording: Start is on and Play is off.
            if ((this.DTMIsOnline == true) && !this.subMenuDataloggerButtonStop.Enabled)
            {
                this.subMenuDataloggerButtonStart.Enabled = true;
                this.subMenuDataloggerButtonPlay.Enabled = false;
            }

            if (this.DTMIsOnline == false)
            {
                this.subMenuDataloggerButtonStop.Enabled = false;
                this.subMenuDataloggerButtonStart.Enabled = false;
                // Settings is enabled while offline. This method never disables it.
                this.extrasButtonSettings.Enabled = true;

                // Play needs a finished recording and the application view. In the trend or
                // parameter view it keeps its previous state.
                if (mRecSessionIsDone && mApplicationViewIsDisplayed)
                {
                    this.subMenuDataloggerButtonPlay.Enabled = true;
                }
            }
        }

        private void OnStart_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // Setting Recording makes the shared history manager start collecting values. The
            // status bar shows the record state.
            this.mHistoryManager.Recording = true;
            this.mDTM2StatusBar.DataLoggerState = DataLoggerState.Record;

            // From here, OnDatalogger_Popup treats the enabled Stop item as "recording" and leaves
            // Start off.
            this.subMenuDataloggerButtonStop.Enabled = true;
            this.subMenuDataloggerButtonStart.Enabled = false;
        }

        private void OnStop_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            this.mHistoryManager.Recording = false;
            this.mDTM2StatusBar.DataLoggerState = DataLoggerState.Off;

            // Start is not turned back on here. The next datalogger popup enables it while online,
            // because Stop is now disabled.
            this.subMenuDataloggerButtonStop.Enabled = false;
            mRecSessionIsDone = true;
        }

        /// <summary>
        /// The configuration parameters are locked while a replay runs. OnHistoryControlClosed
        /// unlocks them, stops playback and restores the backed-up data. ShowDialog blocks until
        /// the history window closes.
        /// </summary>
        private void OnPlay_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            this.mAbstractDTMLifeView.EnableConfigParameters(false);
            this.mHistoryManager.Playing = true;
            this.mDTM2StatusBar.DataLoggerState = DataLoggerState.Play;
            // A new history window is created on each Play, with the same history manager and logo
            // file.
            this.mHistoryControl = new HistoryControl(this.mHistoryManager, mDRASATORLogoIconFile);

            // It is registered so that teardown releases it along with the views.
            this.mViewManager.AddInstantiatedControl(this.mHistoryControl);
            this.mHistoryControl.Closed += this.OnHistoryControlClosed;
            // ShowDialog is modal, so the main GUI cannot be used until the history window closes
            // and OnHistoryControlClosed has run.
            this.mHistoryControl.ShowDialog();
        }

        /// <summary>
        /// The status bar and this control are never hidden, because every view switch keeps them
        /// on screen.
        /// </summary>
        protected void HideAllControls()
        {
            foreach (Control control in this.mViewManager.InstantiatedControls)
            {
                if (!(control is KSBDTM2StatusBar) && !(control is AbstractMainGUI))
                {
                    control.Visible = false;
                }
            }
        }

        /// <summary>
        /// The settings dialog opens with the current upload interval. Its buttons are wired here
        /// and unwired in OnPrepareToRelease.
        /// </summary>
        private void OnSettings_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            int currentUploadTimerInterval = mApplicationView.AbstractDTMLifeView.UploadTimerInterval;
            // CreateSettingsControl is virtual, so a derived class can build its own settings
            // dialog. The base builds one through InstantiateSettingsControl.
            this.CreateSettingsControl(currentUploadTimerInterval);

            this.mSettingsControl.btnApply.Click += new System.EventHandler(this.Apply_Click);
            this.mSettingsControl.btnCancel.Click += new System.EventHandler(this.Cancel_Click);
            this.mSettingsControl.btnOK.Click += new System.EventHandler(this.OK_Click);

            // The dialog is modal. Its OK, Apply and Cancel buttons run the handlers wired just
            // above.
            this.mSettingsControl.ShowDialog();
        }

        /// <summary>
        /// Overrides can build a different settings control, but they must still assign
        /// mSettingsControl. OnSettings_Click wires its buttons right after this call.
        /// </summary>
        protected virtual void CreateSettingsControl(int timerInterval)
        {
            InstantiateSettingsControl(timerInterval);
        }

        protected void InstantiateSettingsControl(int timerInterval)
        {
            this.mSettingsControl = new DRASATOR.DeviceControlsLib.AbstractDiviceControls.Settings(timerInterval, mDRASATORLogoIconFile);
        }

        /// <summary>
        /// The manual entry is enabled only when a path is set and the file exists at the moment
        /// the menu opens.
        /// </summary>
        private void OnHelp_Popup(object sender, System.EventArgs e)
        {
            if (this.mManualFile != string.Empty)
            {
                // The file is checked each time the Help menu opens, so a manual added or removed
                // while the GUI runs is noticed.
                FileInfo fileInfo = new FileInfo(this.mManualFile);
                if (fileInfo.Exists == true)
                {
                    this.helpButtonManual.Enabled = true;
                }
                else
                {
                    this.helpButtonManual.Enabled = false;
                }
            }
            else
            {
                this.helpButtonManual.Enabled = false;
            }
        }

        /// <summary>
        /// The manual opens with the program associated with its file type. A failure is reported
        /// through the kernel and not thrown.
        /// </summary>
        private void OnManual_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            try
            {
                System.Diagnostics.Process pro = new System.Diagnostics.Process();
                pro.StartInfo.FileName = mManualFile;
                pro.Start();
            }
            catch (Exception ex)
            {
                DTM.Kernel.OnError("Failure during reading manual file", ex);
            }
        }
        /// <summary>
        /// Each toolbar icon calls the same method as its menu twin, so menu and toolbar always act
        /// the same way.
        /// </summary>
        private void OnToolbarIconUpload_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            this.UpDownloadAll(true);
        }

        private void OnToolbarIconDownload_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            this.UpDownloadAll(false);
        }

        private void OnToolbarIconConnect_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            this.DoConnectDisconnect(true);
        }

        private void OnToolbarIconDisconnect_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            this.DoConnectDisconnect(false);
        }

        private void OnToolbarIconParamView_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            this.ShowParameterView();
        }

        private void OnToolbarIconAppView_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            this.ShowApplicationView();
        }

        private void OnToolbarIconWizard_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            this.ShowWizard();
        }

        private void OnToolbarIconPrint_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            this.ExecuteFunction((int)StandardFunctionIds.DTM2PrintControl);
        }

        /// <summary>
        /// OK_Click also closes the dialog through this handler, by calling PerformClick on Cancel.
        /// </summary>
        private void Cancel_Click(object sender, System.EventArgs e)
        {
            this.mSettingsControl.Close();
        }

        /// <summary>
        /// The apply step can be overridden, and the base only sets the timer. Afterwards Apply is
        /// disabled and the system configuration is redrawn so the new settings show.
        /// </summary>
        private void Apply_Click(object sender, System.EventArgs e)
        {
            this.HandleApplyClick();

            this.mSettingsControl.btnApply.Enabled = false;

            // The life view redraws its system configuration so that a changed interval or other
            // applied setting shows at once.
            mApplicationView.AbstractDTMLifeView.RedrawSystemConfiguration();
        }

        /// <summary>
        /// Overrides can apply more settings. If they still need the timer, they call
        /// SetTimerInterval, which the base does.
        /// </summary>
        protected virtual void HandleApplyClick()
        {
            this.SetTimerInterval();
        }

        /// <summary>
        /// The dialog shows seconds, and the life view expects milliseconds. For example, 5 becomes
        /// 5000. Only the first tab page carries this value.
        /// </summary>
        protected void SetTimerInterval()
        {
            if (this.mSettingsControl.CurrentActiveTabPage == 0)
            {
                int newInterval = (int)this.mSettingsControl.NumericUpDownValue;
                this.mApplicationView.AbstractDTMLifeView.UploadTimerInterval = newInterval * 1000;
            }
        }

        /// <summary>
        /// Pending changes are applied before the dialog closes. Apply is enabled only while there
        /// are changes, since Apply_Click disables it.
        /// </summary>
        private void OK_Click(object sender, System.EventArgs e)
        {
            // While Apply is enabled, its click applies the pending changes first. Then Cancel
            // closes the dialog.
            if (this.mSettingsControl.btnApply.Enabled)
            {
                mSettingsControl.btnApply.PerformClick();
            }
            this.mSettingsControl.btnCancel.PerformClick();
        }

        /// <summary>
        /// This is attached to the history manager in OnInit and detached in OnPrepareToRelease.
        /// </summary>
        private void OnReplayStartEvent()
        {
            mApplicationView.AbstractDTMLifeView.RedrawSystemConfiguration();
        }

        private void OnHistoryControlClosed(object sender, EventArgs e)
        {
            // The handler detaches itself, so the closed history window no longer refers to this
            // control.
            this.mHistoryControl.Closed -= this.OnHistoryControlClosed;
            this.mHistoryManager.Playing = false;
            // The values shown before the replay are restored, and the redraw that follows shows
            // them again.
            this.mHistoryManager.RestoreBackup();
            this.mDTM2StatusBar.DataLoggerState = DataLoggerState.Off;
            mApplicationView.AbstractDTMLifeView.RedrawSystemConfiguration();
            this.mAbstractDTMLifeView.EnableConfigParameters(true);
        }

        /// <summary>
        /// The function gets mDTM2DataSet before it is requested, so it works on the current DTM2
        /// data. An unknown function id is ignored.
        /// </summary>
        protected void ExecuteFunction(int funcId)
        {
            Ixmetia.DTMKit.Engine.Function func = this.mBO.Kernel.Configuration.Functions.List.Get(funcId);
            if (func != null)
            {
                func.DataSet = mDTM2DataSet;
                // The control is opened by the same function id. If the id is not in the function
                // list, nothing is opened.
                this.mBO.Kernel.OpenActiveXControlRequest(funcId);
            }
        }

        private void DisableAllCheckMarks()
        {
            this.viewCheckItemApplication.Checked = false;
            this.viewCheckItemHMI.Checked = false;
            this.viewCheckItemParameter.Checked = false;
            this.viewCheckItemTrend.Checked = false;
        }

        /// <summary>
        /// The container id from the parameter view goes unchanged to the derived class's
        /// ReplaceGui2ToolView.
        /// </summary>
        private void OnReplaceGui2ToolView_Received(int lastSelectedDeviceContainerId)
        {
            ReplaceGui2ToolView(lastSelectedDeviceContainerId);
        }

        /// <summary>
        /// When a view closes with its edit set differing from the parent, the set is saved without
        /// asking.
        /// </summary>
        private void OnViewUnequalDataSetsOnClosing(ParameterDataSet editDataSet)
        {
            SaveModifiedParameters(editDataSet);
        }

        /// <summary>
        /// This saves into the parent set without asking. It does so when there are unsaved
        /// parameters or the set differs from the parent. A null set is ignored.
        /// </summary>
        private void SaveModifiedParameters(ParameterDataSet dataSet)
        {
            if (dataSet != null)
            {
                bool existsUnsavedParameters = dataSet.ExistsUnsavedParameters;
                // Compare returning false means the two sets differ. For example, a set with no
                // unsaved parameters that equals its parent is not saved.
                bool compareResult = dataSet.Compare(dataSet.Parent);
                if (existsUnsavedParameters || !compareResult)
                {
                    // true is passed as saveAll here. ShowModifiedParametersDialog passes on
                    // whatever its caller gave it.
                    dataSet.Save(dataSet.Parent, true);
                }
            }
        }

        /// <summary>
        /// With dtm2GUIisClosing set, the user is asked even when nothing changed. Saving happens
        /// only on Yes. The default button is the second one, so the default answer does not save.
        /// </summary>
        private void ShowModifiedParametersDialog(ParameterDataSet dataSet, string dialogText, bool saveAll, bool dtm2GUIisClosing)
        {
            if (dataSet != null)
            {
                bool existsUnsavedParameters = dataSet.ExistsUnsavedParameters;
                bool compareResult = dataSet.Compare(dataSet.Parent);
                if (existsUnsavedParameters || dtm2GUIisClosing || !compareResult)
                {
                    ResultMessageEnum msgResult = SaveModifiedParametersDialog(
                        dialogText,
                        MessageButtonsEnum.buttonsYesNo,
                        MessageDefaultEnum.buttonNo);
                    if (msgResult != ResultMessageEnum.buttonYes)
                    {
                        return;
                    }

                    dataSet.Save(dataSet.Parent, saveAll);
                }
            }
        }

        /// <summary>
        /// The caption comes from the localised resources. The user's choice goes back to the
        /// caller, which saves only on buttonYes.
        /// </summary>
        private ResultMessageEnum SaveModifiedParametersDialog(string dialogText,
                                                               MessageButtonsEnum buttons,
                                                               MessageDefaultEnum defaultbutton)
        {
            string caption = Ixmetia.DTMKit.Localisation.Manager.GetResString(
                Config.DefaultResource + "MSG_TITLE_SAVEMODPARAMETERS");

            return this.mBO.Kernel.OnQuanevelDialog(dialogText,
                                                    caption,
                                                    MessageTypesEnum.messageQuestion,
                                                    buttons,
                                                    defaultbutton);
        }

        /// <summary>
        /// If the resource is missing, the cast yields null and MakeTransparent throws. The error
        /// is reported once mBO is set (the constructor runs before OnInit sets it) and null is
        /// returned, so the caller skips that icon.
        /// </summary>
        private Image GetMenuItemImage(ResourceManager resMan, string bitmapName)
        {
            try
            {
                Bitmap bmp = (resMan.GetObject(bitmapName) as Bitmap);
                bmp.MakeTransparent();
                return bmp;
            }
            catch (Exception ex)
            {
                // The null-conditional operator skips reporting when mBO is not set yet, as in the
                // constructor.
                this.mBO?.Kernel.OnError("Error on loading bitmap '" + bitmapName + "'.", ex);
                return null;
            }
        }

        /// <summary>
        /// Keeps the data logger consistent with the connection. Going online ends a replay,
        /// because replayed values would mix with live ones. Going offline ends a recording and
        /// marks the session as done, so Play becomes available in the datalogger menu.
        /// </summary>
        private void OnOnlineStateChangedHandler(bool isOnline)
        {
            if ((mHistoryManager != null) && (mDTM2StatusBar != null))
            {
                // For example, if a replay is running and the device connects, playback stops and
                // the status bar shows Off.
                if (mHistoryManager.Playing && isOnline == true)
                {
                    mHistoryManager.Playing = false;
                    mDTM2StatusBar.DataLoggerState = DataLoggerState.Off;
                }

                // For example, if a recording is running and the connection drops, recording
                // stops, the session counts as done, and Play becomes possible offline.
                if (mHistoryManager.Recording && isOnline == false)
                {
                    mHistoryManager.Recording = false;
                    mRecSessionIsDone = true;
                    mDTM2StatusBar.DataLoggerState = DataLoggerState.Off;
                }
            }

            // This runs in every case, even when the history manager or status bar is null. That
            // way the toolbar always follows the new online state.
            UpdateToolbarIconsVisibility();
        }

        /// <summary>
        /// This is empty in the base. OnDeviceData_Popup calls it before it sets the alerts item's
        /// enabled state, so derived classes can remove the item there.
        /// </summary>
        protected virtual void RemoveDeviceAlertsItem()
        {
        }

        /// <summary>
        /// The firmware version comes from the online manager when it has description-load
        /// parameters. Otherwise it comes from the first enabled sub-device view. The zip chosen
        /// for that version provides the file. On any error, or when no zip matches, the result is
        /// null.
        /// </summary>
        protected FileInfo GetFileFromFirmwareZip(DRASATOR.DTMLib.Parameter.Manager paramManager, string fileToSearch, string firmwareDir, string unpackDir)
        {
            string deviceFirmwareVersion = string.Empty;

            try
            {
                if (mOnlineManager != null && mOnlineManager.DescriptionLoadParameters != null)
                {
                    deviceFirmwareVersion = mOnlineManager.DescriptionLoadParameters.FirmwareVersion;
                }
                else
                {
                    // If no sub-device is enabled, the version string stays as initialised and is
                    // still passed to the zip lookup.
                    for (int viewIndex = 0; viewIndex < paramManager.Views.View.Count; viewIndex++)
                    {
                        // Each view is cast to DeviceView. A view of any other type throws here,
                        // and the catch below turns that into a null result.
                        DeviceView devView = (DeviceView)paramManager.Views[viewIndex];
                        if (devView.SubDevice.IsEnabled == true)
                        {
                            deviceFirmwareVersion = devView.DeviceFirmwareVersion;
                            break;
                        }
                    }
                }

                // Derived classes supply the file-name prefix that picks their firmware archives.
                string prefix = GetFirmwareZipfilePrefix();

                FirmwareZipfileManager fwzMan = new FirmwareZipfileManager(firmwareDir, unpackDir, prefix);
                // The manager searches firmwareDir for archives with the derived class's prefix
                // and picks one for this version. A null result makes the method return null.
                FirmwareZipfile fwz = fwzMan.GetFirmwareZipfile(deviceFirmwareVersion);
                if (fwz != null)
                {
                    return fwz.GetFile(fileToSearch);
                }
            }
            catch (Exception ex)
            {
                string errMsg = string.Format("Error while trying to get {0} file from firmware directory: {1}",
                                              fileToSearch, firmwareDir);
                // Errors are reported through the kernel and not rethrown, so callers must handle
                // a null result.
                this.mBO.Kernel.OnError(errMsg, ex);
            }

            return null;
        }

        /// <summary>
        /// ReplaceGui2ToolView receives the container id that the parameter view raised with
        /// RedrawTreeViewEvent. GetFirmwareZipfilePrefix picks the archive names that
        /// GetFileFromFirmwareZip searches.
        /// </summary>
        protected abstract void ReplaceGui2ToolView(int selectContainerId);
        protected abstract string GetFirmwareZipfilePrefix();

        /// <summary>
        /// True only in the ONLINE kernel state. Every other state counts as offline.
        /// </summary>
        protected bool DTMIsOnline 
        {
            // This reads mBO without a check, so it may be used only after OnInit has set mBO.
            get
            {
                if (this.mBO.Kernel.State == DTMState.Online)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// The main GUI takes no data set through this interface. OnInit binds mBO and the data
        /// sets itself.
        /// </summary>
        void IDtm2Component.InitDtm2(
            IParameterDataSetBase dataSet,
            DTMBObase BO)
        {
            // not implemented
        }

        /// <summary>
        /// Online-state notifications may arrive on a thread other than the UI thread. The handler
        /// touches controls, so the call is marshalled with BeginInvoke when needed. BeginInvoke
        /// returns at once, so the caller never waits for the UI to update.
        /// </summary>
        void IDtm2Component.OnlineStateChanged(
            bool isOnline)
        {
            // InvokeRequired is true when the caller is not on the thread that created this
            // control's handle.
            if (this.InvokeRequired)
            {
                // The delegate type from ParameterDataSet matches the handler's single bool
                // parameter. Its object array carries isOnline.
                BeginInvoke(
                    new ParameterDataSet.OnlineStateChangedEventHandler(OnOnlineStateChangedHandler),
                    new object[] { isOnline });
            }
            else
            {
                this.OnOnlineStateChangedHandler(isOnline);
            }
        }

        void IDtm2Component.PrepareToReleaseDTM2()
        {
            // not implemented
        }

        #endregion

        #region IKSBAbstractMainGUI Members

        /// <summary>
        /// This sets the container whose trend view the Trend menu shows or creates.
        /// </summary>
        void IKSBAbstractMainGUI.SelectActiveDeviceContainer(int selectedDeviceContainerId)
        {
            // The id is stored without any check. The next Trend click uses it to find or create
            // that container's trend view.
            mActiveDeviceContainerId = selectedDeviceContainerId;
        }

        #endregion
    }
}
