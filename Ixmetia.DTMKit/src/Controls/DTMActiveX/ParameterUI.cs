/*
 * Builds a parameter screen with one navigation tab per visible view, a row of buttons and a
 * status bar, and keeps them in step with the DTM's online state. The constructor wires the
 * controls and click handlers. Init first lets the base fill mViews, mParameters and mEditDataSet,
 * then loads the trees and calls ConfigureParameterUI, which also reruns on every state change.
 * Uploads read view parameters into the edit data set only while online, from the upload button or
 * a subclass's cyclic timer. PrepareToRelease disposes the timer and releases the navigation
 * control before the base unhooks the state handler.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using Ixmetia.DTMKit.Controls.BasicControls;
using Ixmetia.DTMKit.Controls.Parameter;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.DTMKit.FDT;
using NavigationControlType = Ixmetia.DTMKit.Controls.Navigation.NavigationControl;

namespace Ixmetia.DTMKit.Controls.DTMActiveX
{
    /// <summary>
    /// Parameter screen: the navigation tree over the function's views, the buttons b1, b2, b3 and
    /// upload, a status bar and an optional cyclic upload of a parameter list.
    /// </summary>
    public class ParameterUI : ParameterUIBase
    {
        protected IParameterControlFactory mFactory;
        protected Button b1, b2, b3, cmdUpload;
        private FDTStatusBar mStatusBar;
        private Timer mCyclicalUploadTimer;

        public ParameterUI(DTMPO po, IParameterControlFactory factory)
            : base(po)
        {
            mFactory = factory;
            NavigationControl = new NavigationControlType(po.Localization) { Dock = DockStyle.Fill };
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
            b1 = new Button(); b2 = new Button(); b3 = new Button(); cmdUpload = new Button();
            buttons.Controls.AddRange(new Control[] { b1, b2, b3, cmdUpload });
            // The handler is chosen at click time: an edit data set holding online data runs
            // Button1OnlineClick; otherwise, including before Init, Button1Click runs.
            b1.Click += (s, e) => { if (mEditDataSet != null && mEditDataSet.IsOnlineData) Button1OnlineClick(s, e); else Button1Click(s, e); };
            b2.Click += Button2ClickEventHandler;
            cmdUpload.Click += ButtonUploadClick;
            // NewStatusBar is virtual and called from the constructor, so an override runs before
            // any derived constructor body; Localization already works because base(po) set mPO.
            mStatusBar = NewStatusBar();
            Controls.Add(NavigationControl);
            Controls.Add(buttons);
            Controls.Add(mStatusBar);
        }

        /// <summary>
        /// Leaves NavigationControl, the buttons and mStatusBar null.
        /// </summary>
        protected ParameterUI()
        {
        }

        public NavigationControlType NavigationControl { get; }

        protected NavigationControlType Navigation => NavigationControl;

        /// <summary>Loads every visible view of the function into the navigation tree.</summary>
        public override void Init(DTMBObase bo, int functionId)
        {
            base.Init(bo, functionId);
            foreach (ParameterView view in mViews.View.Values)
            {
                if (!view.Visible)
                    continue;
                // AddTree returns the new tab's index, e.g. 2 for the third visible view, and that
                // tab's tree is then filled.
                int index = Navigation.AddTree(view.Group.Name);
                Navigation.LoadParameters(index, bo.Kernel, mParameters.Manager, view, mFactory, mEditDataSet, mPO);
            }
            ConfigureParameterUI();
        }

        protected virtual void ConfigureParameterUI()
        {
            // Any state other than Online counts as offline and disables upload.
            bool online = mBO.Kernel.State == DTMState.Online;
            mStatusBar.DataSourceState = online ? DataSourceState.Online : DataSourceState.Offline;
            cmdUpload.Enabled = online;
            // Runs again on every state change, so an override may call SetupCyclicalUploadTimer
            // repeatedly.
            SetupCustomCyclicalParameterUpload();
        }

        protected virtual void ConfigureParameterUIForDTM2()
        {
            (mStatusBar as IDtm2Component)?.InitDtm2(mPO.DTM2DataSet, mBO);
        }

        protected virtual FDTStatusBar NewStatusBar()
        {
            return new FDTStatusBar(Localization);
        }

        public bool OnDialogClosing()
        {
            bool saved = false;
            return OnDialogClosingInternal(ref saved);
        }

        protected virtual bool OnDialogClosingInternal(ref bool parameterSavedInInstanceDataset)
        {
            return true;
        }

        protected virtual void Button1Click(object sender, EventArgs e) { }
        protected virtual void Button1OnlineClick(object sender, EventArgs e) { }
        protected virtual void Button2ClickEventHandler(object sender, EventArgs e) { }
        protected virtual void ButtonUploadClick(object sender, EventArgs e) { DoUpload(); }

        protected override void DTMStateChangedEventhandler(DTMState newState)
        {
            // State events can arrive on another thread and are reposted to the UI thread; the
            // status bar check skips instances built without one.
            if (InvokeRequired)
                BeginInvoke(new Ixmetia.DTMKit.Engine.DTMStateChangedDelegate(DTMStateChangedEventhandler), newState);
            else if (mStatusBar != null)
                ConfigureParameterUI();
        }

        /// <summary>Reads all parameters of the shown views from the device.</summary>
        protected void DoUpload()
        {
            ArrayList parameters = new ArrayList();
            foreach (ParameterView view in mViews.View.Values)
                parameters.AddRange(view.AllParameters);
            // Shows a progress bar and is not marked cyclic.
            Upload(parameters, true, false);
        }

        /// <summary>Reads the parameters into the edit data set; nothing is done while offline.</summary>
        protected void Upload(ArrayList parameters, bool showProgressBar, bool isCyclicalUpload)
        {
            // An empty list or any non-online state does nothing.
            if (mBO.Kernel.State != DTMState.Online || parameters.Count == 0)
                return;
            mParameters.OnlineManager.Upload(mEditDataSet.UniqueId, parameters, mEditDataSet, showProgressBar, isCyclicalUpload);
        }

        protected virtual void SetupCustomCyclicalParameterUpload() { }

        protected virtual void UploadCyclicalParameters() { }

        /// <summary>Starts a timer that calls UploadCyclicalParameters every period while online.</summary>
        protected void SetupCyclicalUploadTimer(TimeSpan period)
        {
            // Only one timer is ever created; later calls just change its interval and restart it.
            if (mCyclicalUploadTimer == null)
            {
                mCyclicalUploadTimer = new Timer();
                // The state is checked at each tick, so the timer keeps ticking offline but
                // uploads nothing.
                mCyclicalUploadTimer.Tick += (s, e) => { if (mBO.Kernel.State == DTMState.Online) UploadCyclicalParameters(); };
            }
            // Clamped to at least 1 ms: TimeSpan.Zero gives 1, 2.5 s gives 2500.
            mCyclicalUploadTimer.Interval = Math.Max(1, (int)period.TotalMilliseconds);
            mCyclicalUploadTimer.Start();
        }

        public override void PrepareToRelease()
        {
            // Nulled after disposal so a later setup call builds a fresh timer.
            mCyclicalUploadTimer?.Dispose();
            mCyclicalUploadTimer = null;
            NavigationControl?.PrepareToRelease();
            base.PrepareToRelease();
        }
    }
}
