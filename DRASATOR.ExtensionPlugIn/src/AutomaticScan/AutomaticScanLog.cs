/*
 * A Windows Forms dialog runs an automatic device scan when it is shown and displays the scan
 * manager's progress as a flat list of tree nodes with state icons. The scan runs on a thread-pool
 * thread. The manager's Logging events are marshalled back to the UI thread, where each action
 * becomes a root node or reuses the node of the immediately preceding identical action. A shared
 * CancellationTokenSource exists only while the scan runs; the Cancel button and closing the
 * window both cancel through it, and the Closing handler keeps the form open until the scan ends.
 * The form also listens to the host error handler and reacts to one specific device inconsistency
 * error by toggling the device DTM's online state.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Jigfdt.Fdt100;
using DRASATOR.ExtensionPlugIn.ComInterfaces;
using log4net;
using Quanevel.PlugInHelper;
using PWID.Classes;
using PWID.Enumerations;
using PWID.EventArgs;
using PWID.Interfaces;
using PWUtil5;
using Ixmetia.Common.Localization;

namespace DRASATOR.ExtensionPlugIn.AutomaticScan
{
    public class AutomaticScanLog : Form, IQuaneVelDescriptor
    {
        private TreeView mScanLogTreeView;
        private IContainer components;
        private ImageList imageListStates;
        private Button cmdCancel;
        /// <summary>
        /// While false, the Closing handler cancels every close request; ScanDevicesAsync clears it
        /// for the scan and sets it again before closing the form itself.
        /// </summary>
        private bool mEnableClosing = true;
        /// <summary>
        /// Decides whether the Cancel button closes the form or cancels the running scan.
        /// </summary>
        private bool mIsScanFinished = false;
        /// <summary>
        /// Forces a new node for the first logged action, so a first action equal to the initial
        /// NoAction does not reuse the still-null last node.
        /// </summary>
        private bool mIsFirstScanAction = true;
        private ScanAction mLastScanAction = ScanAction.NoAction;
        private TreeNode mLastScanActionTreeNode = null;
        private readonly ScanManager mScanManager;
        private readonly IQuaneVelUIKernel mQuanevelUIKernel;
        private readonly AddInBase mAddinBase;
        private readonly IQuaneVelErrorHandler mQuanevelErrorHandler;
        private ResourceManagerSetter resourceManagerSetter1;
        private readonly QuanevelStartMode mQuanevelStartMode;
        /// <summary>
        /// Non-null only during ScanDevicesAsync; it is set to null after disposal so later cancel
        /// requests skip it.
        /// </summary>
        private CancellationTokenSource mCancellationTokenSource;
        /// <summary>
        /// Must be assigned before InitializeComponent, which reads control texts through it.
        /// </summary>
        private readonly ILocalizationManager mLocalization;

        private AutomaticScanLog()
        {
            // Designer default constructor
            if (!DesignMode)
            {
                // Throws outside the designer, so runtime code must use the public constructor.
                throw new InvalidOperationException("Only for design mode.");
            }

            mLocalization = null;
            InitializeComponent();
        }

        private AutomaticScanLog(ILocalizationManager localization)
        {
            mLocalization = localization ?? throw new ArgumentNullException(nameof(localization));
            InitializeComponent();

            // set my form icon
            Icon = Configurations.ManufacturerIcon;

            Closing += AutomaticScanLog_Closing;
        }

        public AutomaticScanLog(ScanManager scanManager, IQuaneVelUIKernel quanevelUIKernel, AddInBase addinBase, QuanevelStartMode mode)
            : this(addinBase.Localization)
        {
            // The constructor subscribes Logging once; the Load handler re-subscribes it.
            Load += AutomaticScanLog_Load;
            mScanManager = scanManager;
            mAddinBase = addinBase;
            mQuanevelUIKernel = quanevelUIKernel;
            mQuanevelStartMode = mode;
            mQuanevelErrorHandler = quanevelUIKernel.QuaneVelKernel.ErrorHandler;

            RegisterQuaneVelErrorEventHandlers();

            if (mScanManager != null)
            {
                mScanManager.Logging += mScanManager_Logging;
            }

            Text = mLocalization.GetResString("AUTOMATIC_SCAN_DIALOG_TITLE");
        }
        
        private void RegisterQuaneVelErrorEventHandlers()
        {
            mQuanevelErrorHandler.AddEvent += AddErrorEventHandlerAsync;
        }

        private void UnregisterQuaneVelErrorEventHandlers()
        {
            mQuanevelErrorHandler.AddEvent -= AddErrorEventHandlerAsync;
        }

        private void AutomaticScanLog_Load(object sender, EventArgs e)
        {
            if (mScanManager != null)
            {
                // Removing before adding keeps the constructor's subscription from being
                // registered twice.
                mScanManager.Logging -= mScanManager_Logging;
                mScanManager.Logging += mScanManager_Logging;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AutomaticScanLog));
            this.mScanLogTreeView = new System.Windows.Forms.TreeView();
            this.imageListStates = new System.Windows.Forms.ImageList(this.components);
            this.cmdCancel = new System.Windows.Forms.Button();
            this.resourceManagerSetter1 = new Ixmetia.Common.Localization.ResourceManagerSetter();
            resources = new Ixmetia.Common.Localization.LocalizationManagerResourceManager(mLocalization, typeof(AutomaticScanLog));
            this.SuspendLayout();
            // 
            // mScanLogTreeView
            // 
            resources.ApplyResources(this.mScanLogTreeView, "mScanLogTreeView");
            this.mScanLogTreeView.ImageList = this.imageListStates;
            this.mScanLogTreeView.Name = "mScanLogTreeView";
            this.mScanLogTreeView.ShowLines = false;
            this.mScanLogTreeView.ShowPlusMinus = false;
            this.mScanLogTreeView.ShowRootLines = false;
            this.mScanLogTreeView.BeforeCollapse += new System.Windows.Forms.TreeViewCancelEventHandler(this.tvScanLog_BeforeCollapse);
            // 
            // imageListStates
            // 
            this.imageListStates.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListStates.ImageStream")));
            this.imageListStates.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListStates.Images.SetKeyName(0, "");
            this.imageListStates.Images.SetKeyName(1, "");
            this.imageListStates.Images.SetKeyName(2, "");
            this.imageListStates.Images.SetKeyName(3, "");
            this.imageListStates.Images.SetKeyName(4, "");
            // 
            // cmdCancel
            // 
            resources.ApplyResources(this.cmdCancel, "cmdCancel");
            this.cmdCancel.Name = "cmdCancel";
            this.cmdCancel.Click += new System.EventHandler(this.CancelClickEventhandler);
            // 
            // AutomaticScanLog
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.cmdCancel);
            this.Controls.Add(this.mScanLogTreeView);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AutomaticScanLog";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.AutomaticScanLog_FormClosing);
            this.ResumeLayout(false);

        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);

            // The scan runs off the UI thread so the form stays responsive; the UI culture is
            // passed along so the worker's localized strings match the dialog.
            ThreadPool.QueueUserWorkItem(async (state) =>
            {
                await ScanDevicesAsync(state);
            }, Thread.CurrentThread.CurrentUICulture);
        }

        private void AutomaticScanLog_Closing(object sender, CancelEventArgs e)
        {
            if (!mEnableClosing)
            {
                // Keeps the window open while a scan runs; the FormClosing handler still cancels
                // the token for the same close request.
                e.Cancel = true;
                return;
            }
            
            if (mScanManager != null)
            {
                // Unsubscribing here stops further log events from reaching a closed form.
                mScanManager.Logging -= mScanManager_Logging;
            }

            UnregisterQuaneVelErrorEventHandlers();
        }

        private void CancelClickEventhandler(object sender, System.EventArgs e)
        {
            if (mIsScanFinished)
            {
                Close();
                return;
            }

            if (mCancellationTokenSource != null)
            {
                mCancellationTokenSource.Cancel();
            }
        }

        /// <summary>
        /// Looks up the root node for a family by case-insensitive text and creates it with the
        /// Undone icon if absent; for NoFamily with no existing node it returns null.
        /// </summary>
        private TreeNode GetDeviceFamilyNode(DeviceFamily deviceFamily)
        {
            TreeNode node = SearchRootTreeNode(deviceFamily.ToString());

            if (node == null && deviceFamily != DeviceFamily.NoFamily)
            {
                node = mScanLogTreeView.Nodes.Add(deviceFamily.ToString());
                UpdateNodeState(node, ScanActionState.Undone);
            }

            return node;
        }

        private TreeNode SearchRootTreeNode(string nodeText)
        {
            if (mScanLogTreeView.Nodes.Count > 0)
            {
                foreach (TreeNode node in mScanLogTreeView.Nodes)
                {
                    if (string.Compare(node.Text, nodeText, true) == 0)
                    {
                        return node;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Maps a state to an index in imageListStates, for example DoneFailed gives 3, while
        /// Undone and any unlisted state give 0.
        /// </summary>
        private int GetImageIndex(ScanActionState scanActionState)
        {
            switch (scanActionState)
            {
                case ScanActionState.InProgress:
                    return 1;

                case ScanActionState.DoneOK:
                    return 2;

                case ScanActionState.DoneFailed:
                    return 3;

                default:
                    return 0;
            }
        }

        /// <summary>
        /// Known actions get localized texts; GetCOMPort inserts logMessage into its format string,
        /// and any other action falls back to its enum name.
        /// </summary>
        private string GetLogString(ScanAction scanAction, string logMessage)
        {
            switch (scanAction)
            {
                case ScanAction.AddingCommDTM:
                    return mLocalization.GetResString("AUTOMATIC_SCAN_ADDING_COMM_DTM");
                case ScanAction.BuildingTopology:
                    return mLocalization.GetResString("AUTOMATIC_SCAN_BUILDING_TOPOLOGY");
                case ScanAction.CheckingDeviceConnected:
                    return mLocalization.GetResString("AUTOMATIC_SCAN_CHECKING_DEVICE_CONNECTED"); 
                case ScanAction.ClearProject:
                    return mLocalization.GetResString("AUTOMATIC_SCAN_CLEARING_PROJECT");
                case ScanAction.ConnectingFirstChildDTM:
                    return mLocalization.GetResString("AUTOMATIC_SCAN_CONNECTING_FIRST_CHILDDTM");
                case ScanAction.DetectingDeviceOnComports:
                    return mLocalization.GetResString("AUTOMATIC_SCAN_DETECTING_DEVICE_ON_COMPORT");
                case ScanAction.GetCOMPort:
                    return string.Format(mLocalization.GetResString("AUTOMATIC_SCAN_GET_COMPORT"), logMessage);
                case ScanAction.Cancel:
                    return mLocalization.GetResString("AUTOMATIC_SCAN_CANCELLED");
                default:
                    return scanAction.ToString();
            }
        }

        /// <summary>
        /// Consecutive events for the same action update one node. For example
        /// CheckingDeviceConnected, CheckingDeviceConnected, BuildingTopology,
        /// CheckingDeviceConnected yields three nodes, because the fourth event follows a different
        /// action.
        /// </summary>
        private TreeNode GetScanActionTreeNode(ScanAction scanAction, string logMessage)
        {
            string nodeText = GetLogString(scanAction, logMessage);

            TreeNode node = null;
            if (scanAction == mLastScanAction && !mIsFirstScanAction)
            {
                node = mLastScanActionTreeNode;
            }
            else
            {
                node = mScanLogTreeView.Nodes.Add(nodeText);
                UpdateNodeState(node, ScanActionState.Undone);
            }

            mIsFirstScanAction = false;
            mLastScanAction = scanAction;
            mLastScanActionTreeNode = node;
            return node;
        }

        private void mScanManager_Logging(object sender, LoggingEventArgs e)
        {
            if (InvokeRequired)
            {
                // Re-enters this handler on the UI thread asynchronously, because tree nodes may
                // only be touched there.
                BeginInvoke(new LoggingEventhandler(mScanManager_Logging), new object[] { sender, e });
                return;
            }

            // Only the final states are written to the scan log file, which keeps repeated
            // progress events out of it.
            if (e.ScanActionState != ScanActionState.InProgress)
            {
                Configurations.ScanLogger.Info(e.ScanAction + ": " + e.ScanActionState);
            }

            UpdateLog(e.ScanAction, e.ScanActionState, e.LogMessage);
        }

        /// <summary>
        /// Runs on the thread-pool thread queued by OnShown; stateInfo carries the UI culture to
        /// apply.
        /// </summary>
        private async Task ScanDevicesAsync(object stateInfo)
        {
            CultureInfo culture = (CultureInfo)stateInfo;
            if (culture != null)
            {
                Thread.CurrentThread.CurrentUICulture = culture;
            }

            mEnableClosing = false;
            mIsScanFinished = false;
            bool scanSuccessful = false;
            string scanErrorInfo = "";

            try
            {
                Configurations.ScanLogger.Info("Automatic device scan in QuaneVel '" + mQuanevelStartMode + "' mode started...");
                mCancellationTokenSource = new CancellationTokenSource();

                // scanSuccessful holds the negation of the manager's returned value, and
                // HandleScanResultAsync reports a problem only when it is false.
                scanSuccessful = !await mScanManager.ScanDevicesAsync(mCancellationTokenSource.Token);

                Configurations.ScanLogger.Info("Automatic device scan in QuaneVel '" + mQuanevelStartMode + "' mode finished.");

                mIsScanFinished = true;
                // Closing must be re-enabled before CloseFormInGuiThread, or the Closing handler
                // would cancel the close.
                mEnableClosing = true;
                CloseFormInGuiThread();

                IQuaneVelProject project = mQuanevelUIKernel.QuaneVelKernel.Project;
                IQuaneVelProjectNode[] rootNodes = PlugInHelper.GetRootNodes(project);
                // An empty project root list after the scan means nothing was added, so an
                // informational message is shown.
                if (rootNodes.Length == 0)
                {
                    await mQuanevelUIKernel.ShowMessageBoxAsync(
                        (IQuaneVelDescriptor)project,
                        mLocalization.GetResString("AUTOMATIC_SCAN_NO_DEVICE_DETECTED"),
                        mLocalization.GetResString("AUTOMATIC_SCAN_DIALOG_TITLE"),
                        QuaneVelEnumMessageTypes.MsgInformation
                    );
                }
            }
            catch (Exception ex)
            {
                Configurations.ScanLogger.Error("Error in ScanDevices: " + ex);

                // On failure the form is still unlocked and closed so the user is not left with an
                // unclosable dialog.
                mEnableClosing = true;
                CloseFormInGuiThread();
            }
            finally
            {
                mCancellationTokenSource.Dispose();
                mCancellationTokenSource = null;

                // Runs after both success and failure, with scanSuccessful still false if the scan
                // threw.
                await HandleScanResultAsync(scanSuccessful, scanErrorInfo);
            }
        }

        private void UpdateLog(ScanAction scanAction, ScanActionState scanActionState, string logMessage)
        {
            // NextCOMPort starts a fresh log for the next port by removing every node, and returns
            // before ExpandAll.
            if (scanAction == ScanAction.NextCOMPort)
            {
                // remove actual log
                mScanLogTreeView.Nodes.Clear();
                return;
            }
            else
            {
                TreeNode node = GetScanActionTreeNode(scanAction, logMessage);
                if (node != null)
                {
                    UpdateNodeState(node, scanActionState);
                }
            }

            // Expanding after each update, together with the BeforeCollapse cancel, keeps every
            // node visible.
            mScanLogTreeView.ExpandAll();
        }

        private void UpdateNodeState(TreeNode node, ScanActionState scanActionState)
        {
            int imageIndex = GetImageIndex(scanActionState);
            // Both indices are set so a selected node keeps its state icon instead of the image
            // list's default.
            node.ImageIndex = imageIndex;
            node.SelectedImageIndex = imageIndex;
        }

        private void tvScanLog_BeforeCollapse(object sender, TreeViewCancelEventArgs e)
        {
            // prevent collapsing of the nodes 
            e.Cancel = true;
        }

        /// <summary>
        /// Acts only when scanresult is false. In Direct start mode the default COM port from
        /// DeviceAndComPortDetector is inserted into the message, and a Yes/OK answer exits the
        /// whole application. In other modes it shows scanErrorInfo, but only when it is non-empty.
        /// </summary>
        private async Task HandleScanResultAsync(bool scanresult, string scanErrorInfo)
        {
            if (!scanresult)
            {
                string title = mLocalization.GetResString("MSG_NO_CONNECTED_DEVICE_FOUND_TITLE");

                if (mQuanevelStartMode == QuanevelStartMode.Direct)
                {
                    string comPort = DeviceAndComPortDetector.ReadDefaultComPortFromRegistry();
                    string message = string.Format(mLocalization.GetResString("MSG_NO_CONNECTED_DEVICE_FOUND_TEXT"), comPort);

                    if (await ShowQuaneVelMessageBoxAsync(message, title) == QuaneVelEnumMessageReturn.MsgYesOrOK)
                    {
                        Application.Exit();
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(scanErrorInfo))
                    {
                        await ShowQuaneVelMessageBoxAsync(scanErrorInfo, title);
                    }
                }
            }
        }

        /// <summary>
        /// Wraps the host's BeginShowMessageBox/EndShowMessageBox pair in a Task so it can be
        /// awaited, always as a warning box on behalf of the add-in.
        /// </summary>
        private async Task<QuaneVelEnumMessageReturn> ShowQuaneVelMessageBoxAsync(string errorText, string errorTitle)
        {
            return await PlugInHelper.BeginEndInvokeAsync<QuaneVelEnumMessageReturn>(
                (asyncCallback, state) => mQuanevelUIKernel.BeginShowMessageBox(clsGuid.GetGuid(false), mAddinBase, errorText, errorTitle, QuaneVelEnumMessageTypes.MsgWarning, asyncCallback, state),
                mQuanevelUIKernel.EndShowMessageBox,
                null
            );
        }

        private void CloseFormInGuiThread()
        {
            if (InvokeRequired)
            {
                // Posts the close to the UI thread because ScanDevicesAsync calls this from a
                // worker thread.
                BeginInvoke(new MethodInvoker(CloseFormInGuiThread));
                return;
            }

            Close();
        }

        /// <summary>
        /// The handler is async void because it is an event handler; it reacts only to descriptions
        /// matching the inconsistency text.
        /// </summary>
        private async void AddErrorEventHandlerAsync(object sender, QuaneVelEventActionErrorDescriptorArgs e)
        {
            QuaneVelErrorDescriptor error = e.Error;
            if (IsInconsistencyErrorOfDeviceDtm(error.Description))
            {
                await HandleInconsistencyErrorAsync();
            }
        }

        private async Task HandleInconsistencyErrorAsync()
        {
            int indexCommDtm = 1; // first DTM in project tree is the Comm DTM
            // Collection index 1 is taken as the Comm DTM node.
            IQuaneVelProjectNode projectNodeCommDtm = mQuanevelUIKernel.QuaneVelKernel.Project.Collection[indexCommDtm];
            IDtm commDtm = await projectNodeCommDtm.GetObjectPointerAsync() as IDtm;
            
            // The device DTM is expected right after the Comm DTM's children, for example with 2
            // children it is at 1 + 2 + 1 = 4.
            int indexDeviceDtm = indexCommDtm + projectNodeCommDtm.Children.Count + 1;  // second DTM is the Device DTM
            IQuaneVelProjectNode projectNodeDeviceDtm = mQuanevelUIKernel.QuaneVelKernel.Project.Collection[indexDeviceDtm];
            IDtm deviceDtm = await projectNodeDeviceDtm.GetObjectPointerAsync() as IDtm;
            
            // The toggle is only possible when the device object implements IDtmCallback;
            // otherwise the pointers are just released.
            if (DtmHasCorrectOnlineHandling(deviceDtm))
            {
                SetCorrectOnlineStateForInconsistencyError(deviceDtm, commDtm);
            }

            // Pointers are released in reverse order of acquisition, device first and then comm.
            await projectNodeDeviceDtm.ReleaseObjectPointerAsync();
            await projectNodeCommDtm.ReleaseObjectPointerAsync();
        }

        /// <summary>
        /// Reports online and then offline through the callback, so the device DTM ends in the
        /// offline state.
        /// </summary>
        private void SetCorrectOnlineStateForInconsistencyError(IDtm deviceDtm, IDtm commDtm)
        {
            ((IDtmCallback)deviceDtm).OnOnlineStateChanged(true);
            ((IDtmCallback)deviceDtm).OnOnlineStateChanged(false);
        }

        private bool IsInconsistencyErrorOfDeviceDtm(string message)
        {
            // Case-insensitive match against the German and English wording of the same error
            // description.
            return string.Compare(message, "Inkonsistenz zwischen Geräte-XML und Geräte-Version!", true) == 0 || 
                string.Compare(message, "Inconsistency between device xml and device version detected!", true) == 0;
        }

        private bool DtmHasCorrectOnlineHandling(IDtm deviceDtm)
        {
            return deviceDtm as IDtmCallback != null;
        }

        /// <summary>
        /// Id, Version and ObjectTyp are forwarded from the add-in, so the form identifies itself
        /// as that add-in wherever it is used as an IQuaneVelDescriptor.
        /// </summary>
        public string Id => mAddinBase.Id;

        public string Version => mAddinBase.Version;

        public QuaneVelEnumObjectTyp ObjectTyp => mAddinBase.ObjectTyp;

        private void AutomaticScanLog_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Cancels a running scan for every close attempt, including attempts that the Closing
            // handler rejects; after the scan the source is null and nothing happens.
            if (mCancellationTokenSource != null)
            {
                mCancellationTokenSource.Cancel();
            }
        }
    }
}
