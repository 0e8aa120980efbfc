/*
 * Shows whether the device is online as a colored label and animates a small progress bar while
 * I/O runs. The constructor reads the starting state from the kernel, takes the OnlineManager from
 * the configuration parameters and subscribes to its I/O-started and up/download-finished events.
 * An I/O start restarts a 50 ms timer that steps the bar from 0 to 10 and wraps it back to 0. A
 * finished transfer or a switch to offline stops the timer and empties the bar.
 * PrepareToReleaseDTM2 removes the handlers the constructor attached.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.DTMKit.FDT;
using System.Timers;

namespace Ixmetia.DTMKit.Controls.BasicControls
{
    public partial class OnlineStateControl : UserControl, IDtm2Component
    {
        #region Members

        private Color mOnlineColor = Color.Lime;
        private Color mOfflineColor = Color.Red;

        private string mOnlineString = "Online";
        private string mOfflineString = "Offline";

        private OnlineManager mOnlineManager;

        System.Timers.Timer mActivityTimer = new System.Timers.Timer();

        #endregion

        #region Constructor

        public OnlineStateControl(DTMBO bo)
        {
            InitializeComponent();

            // The `as` cast gives null when the parameters are not of type Parameters, and the
            // next line then throws a NullReferenceException.
            Parameters parameters = bo.Kernel.Configuration.Parameters as Parameters;
            mOnlineManager = parameters.OnlineManager;

            // Any state other than Online is shown as offline.
            DTMState _state = bo.Kernel.State;
            if (_state == DTMState.Online)
            {
                mLabelCurrentState.BackColor = mOnlineColor;
                mLabelCurrentState.Text = mOnlineString;
            }
            else
            {
                mLabelCurrentState.BackColor = mOfflineColor;
                mLabelCurrentState.Text = mOfflineString;
            }

            mOnlineManager.UpDownloadFinishedEvent += OnUpDownloadFinishedEventHandler;
            mOnlineManager.IOStartedEvent += IOStartedEventHandler;

            // With Step 1 and Maximum 10, the bar takes ten ticks to go from 0 to 10 and is reset
            // on the eleventh. At 50 ms per tick, one cycle takes about 550 ms.
            mProgressBarActivity.Maximum = 10;
            mProgressBarActivity.Minimum = 0;
            mProgressBarActivity.Step = 1;

            mActivityTimer.Elapsed += ActivityTimer_Tick;
            mActivityTimer.Interval = 50;
            // Elapsed is marshalled onto this control's thread, so the tick handler can change the
            // progress bar directly.
            mActivityTimer.SynchronizingObject = this;
            mActivityTimer.AutoReset = true;
        }
        #endregion


        #region UI - Properties

        /// <summary>
        /// Write-only; it tints the panel behind the activity bar.
        /// </summary>
        public Color ProgressBarPanelBackColor
        {
            set { mPanelOnlineActivity.BackColor = value; }
        }

        #endregion

        #region UI - Actions

        /// <summary>
        /// Functionality if the IO Activity Progress Bar is Running
        /// </summary>
        void ActivityTimer_Tick(object sender, ElapsedEventArgs e)
        {
            // A full bar goes back to 0 instead of stepping past Maximum, so the bar keeps cycling
            // while the timer runs.
            if (mProgressBarActivity.Value >= mProgressBarActivity.Maximum)
                mProgressBarActivity.Value = 0;
            else
                mProgressBarActivity.PerformStep();
        }

        #endregion

        #region Other Methods

        /// <summary>
        /// Events if Online Activity started --> restart the activity timer
        /// </summary>
        private void IOStartedEventHandler()
        {
            // Stopping first restarts the interval on each new I/O start. AutoReset is set back to
            // true because the finished and offline paths clear it.
            mActivityTimer.Stop();
            mActivityTimer.AutoReset = true;
            mActivityTimer.Start();
        }

        /// <summary>
        /// Events if Download from or to Device finished (successful or not) --> stop Progressbar 
        /// </summary>
        private void OnUpDownloadFinishedEventHandler(object sender, UpDownloadFinishedEventArgs e)
        {
            mActivityTimer.Stop();
            mActivityTimer.AutoReset = false;
            mProgressBarActivity.Value = 0; 
        }

        #endregion

        #region Interface Methods

        public void InitDtm2(IParameterDataSetBase dataSet, DTMBObase BO)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public void OnlineStateChanged(bool isOnline)
        {
            if (isOnline)
            {
                mLabelCurrentState.BackColor = mOnlineColor;
                mLabelCurrentState.Text = mOnlineString;
            }
            else
            {
                // Going offline does the same reset as a finished transfer, so the bar stops and
                // is emptied.
                mActivityTimer.Stop();
                mActivityTimer.AutoReset = false;
                mProgressBarActivity.Value = 0;

                mLabelCurrentState.BackColor = mOfflineColor;
                mLabelCurrentState.Text = mOfflineString;
            }
        }

        public void PrepareToReleaseDTM2()
        {
            // These lines undo the subscriptions made in the constructor.
            mActivityTimer.Elapsed -= ActivityTimer_Tick;

            mOnlineManager.UpDownloadFinishedEvent -= OnUpDownloadFinishedEventHandler;
            mOnlineManager.IOStartedEvent -= IOStartedEventHandler;
        }


        public List<IDtm2Component> Childs
        {
            get { throw new NotSupportedException(); }
        }

        #endregion
    }
}
