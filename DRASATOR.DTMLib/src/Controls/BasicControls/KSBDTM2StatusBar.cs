/*
 * Extends the direct-mode status bar for the DTM2 GUI with an online/offline label, a data-logger
 * icon panel and a progress bar. InitDtm2 must run first: it stores the data set and business
 * object, builds the label and progress bar, and subscribes to the kernel's progress event. It
 * also inserts the data-logger panel at index 6 and the progress panel at index 7. Online-state
 * and progress notifications are marshalled to the UI thread with BeginInvoke when needed. The
 * owner-draw handler does not paint; it only moves the label and progress bar onto the bounds of
 * panels 0 and 7.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DRASATOR.BusinessModel.Parameter;
using DRASATOR.DTMLib.OCX;
using DRASATOR.GUILib;
using Ixmetia.Common.Localization;
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.DTMKit.Engine;
using Ixmetia.DTMKit.FDT;
using Ixmetia.DTMKit.Localisation;
using Ixmetia.DTMKit.Controls.BasicControls;
using Label = System.Windows.Forms.Label;

namespace DRASATOR.DTMLib.Controls.BasicControls
{
    public class KSBDTM2StatusBar : DRASATORStatusBar, IDtm2Component
    {
         #region Variables

        private Label mLabelCurrentOnlineStatus;
        private ProgressBar mProgressBar;
        private DTMBO mBO;
        /// <summary>
        /// Left at its default of 0, the same panel index OnDrawCurstomItem checks for the label,
        /// so the two must be kept in step.
        /// </summary>
        private int mLabelCurrentOnlineStateIndex;
        /// <summary>
        /// The data-logger panel is inserted before the progress panel, so index 7 comes after
        /// index 6. The progress index is protected so subclasses can change it.
        /// </summary>
        private int mDataloggerIndex = 6;
        protected int mProgressBarIndex = 7;
        private bool mIsDataLoggerModeActive;
        private DataLoggerState mDataLoggerState;

        #endregion

        #region Constructor

        public KSBDTM2StatusBar(ILocalizationManager localization)
            : base(localization)
        {
            Childs = new List<IDtm2Component>();
        }

        #endregion

        #region Properties

        public override bool DirectModeActive
        {
            get
            {
                return base.DirectModeActive;
            }
            set
            {
                // Writes only the field, without the base step that switches panel 5 to owner
                // draw.
                mDirectModeActive = value;
            }
        }

        #endregion

        #region IDtm2Component Members

        void IDtm2Component.InitDtm2(IParameterDataSetBase dataSet, DTMBObase bo)
        {
        	// The DTM2 GUI hands an IGlobalParameterDataSet (its parent is kept); the classic main
        	// GUI hands its own data set.
        	var ds = dataSet is IGlobalParameterDataSet global ? global.Parent : dataSet;
            DataSet = ds;
            // bo must be a DTMBO: the as-cast gives null otherwise, and ConfigureProgressBar
            // dereferences mBO.Kernel right away.
            this.mBO = bo as DTMBO;
            mLabelCurrentOnlineStatus = new Label();
            mProgressBar = new ProgressBar();

          	// Layout stays suspended while both controls are configured and added and the panels
          	// inserted, so the bar lays out once at ResumeLayout.
          	SuspendLayout();
	        ConfigureOnlineStatusLabel();
            // Must come after mProgressBar is created above; its event subscription is removed
            // again in PrepareToReleaseDTM2.
            ConfigureProgressBar();
            Controls.Add(mLabelCurrentOnlineStatus);
            Controls.Add(mProgressBar);
            // Runs after both controls exist, because it ends by setting the initial online state
            // on the label.
            ConfigureStatusbarForDTM2();
          	ResumeLayout();
		}

        void IDtm2Component.OnlineStateChanged(bool isOnline)
        {
        	// From a non-UI thread the update is queued with BeginInvoke, and this call returns
        	// before the label changes.
        	if (InvokeRequired)
        		BeginInvoke(new Action<bool>(UpdateOnlineOfflineStatus), isOnline);
        	else
	        	UpdateOnlineOfflineStatus(isOnline);
        }
		void IDtm2Component.PrepareToReleaseDTM2()
		{
			// Undoes the subscription made in ConfigureProgressBar, so the kernel no longer calls
			// into this control.
			mBO.Kernel.Progress.ProgressChangedEvent -= ProgressChangedEventHandler;
		}
	
        public List<IDtm2Component> Childs { get; private set; }
        #endregion IDtm2Component Members

        #region Methods

        /// <summary>
        /// Configurate all
        /// </summary>
        protected virtual void ConfigureStatusbarForDTM2()
        {
            //Config Online/Offline Panel
            Panels[mLabelCurrentOnlineStateIndex].MinWidth = 100;
            Panels[mLabelCurrentOnlineStateIndex].Style = StatusBarPanelStyle.OwnerDraw;

            //Dataloger Panel
            StatusBarPanel singlePanel = new StatusBarPanel();
            singlePanel.AutoSize = StatusBarPanelAutoSize.Contents;
            singlePanel.MinWidth = 35;
            singlePanel.Alignment = HorizontalAlignment.Center;
            Panels.Insert(mDataloggerIndex, singlePanel);
			// Assigned after the insert, so the off icon goes to the new data-logger panel at index 6.
			DataLoggerState = DataLoggerState.Off;

            //Progress Panel
            singlePanel = new StatusBarPanel();
            singlePanel.AutoSize = StatusBarPanelAutoSize.Contents;
            singlePanel.MinWidth = 150;
            singlePanel.Style = StatusBarPanelStyle.OwnerDraw;
            Panels.Insert(mProgressBarIndex, singlePanel);
            // Initializes the label from the current kernel state: Online shows online, and every
            // other state counts as offline.
            UpdateOnlineOfflineStatus(mBO.Kernel.State == DTMState.Online);
        }

        /// <summary>
        /// Update online\ offline status bar panel.
        /// </summary>
        /// <param name="isOnline">True, if device is online, else false.</param>
        private void UpdateOnlineOfflineStatus(bool isOnline)
        {
            if (isOnline)
            {
                mLabelCurrentOnlineStatus.BackColor = KSBUIStyles.OnlineColor;
                mLabelCurrentOnlineStatus.Text = Localization.GetResString("LBL_TOOLVIEW_ONLINE");
                this.DataSourceState = DataSourceState.Online;
            }
            else
            {
                mLabelCurrentOnlineStatus.BackColor = KSBUIStyles.OfflineColor;
                mLabelCurrentOnlineStatus.Text = Localization.GetResString("LBL_TOOLVIEW_OFFLINE");
                this.DataSourceState = DataSourceState.Offline;
                // Going offline also resets the progress bar to 0.
                mProgressBar.Value = 0;
            }
        }

        /// <summary>
        /// Configure progress bar.
        /// </summary>
        private void ConfigureProgressBar()
        {
            mBO.Kernel.Progress.ProgressChangedEvent += ProgressChangedEventHandler;
            mProgressBar.Maximum = 100;
            mProgressBar.Minimum = 0;
            mProgressBar.Step = 5;
        }

        /// <summary>
        /// Handler for progress changed events.
        /// </summary>
        /// <param name="currentValue">Current value for the progressbar.</param>
        /// <param name="showProgressBar">Value, indicating whether the progressbar shouls be shown or not.</param>
        private void ProgressChangedEventHandler(short currentValue, bool showProgressBar)
        {
        	// Re-invokes the same handler on the UI thread with both arguments, so the else branch
        	// only ever runs on that thread.
        	if (InvokeRequired)
        		BeginInvoke(new ProgressChangedDelegate(ProgressChangedEventHandler),
        		            currentValue, showProgressBar);
        	else
        	{
	            // A hidden progress bar is shown by resetting the value to 0, not by hiding the
	            // control. currentValue must lie within 0 to 100, or the ProgressBar setter throws
	            // ArgumentOutOfRangeException.
	            if (showProgressBar)
	                mProgressBar.Value = currentValue;
	            else
	                mProgressBar.Value = 0;
	        }
        }

        /// <summary>
        /// Configures this object.
        /// </summary>
        private void ConfigureOnlineStatusLabel()
        {
            mLabelCurrentOnlineStatus.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            mLabelCurrentOnlineStatus.BorderStyle = BorderStyle.FixedSingle;
            mLabelCurrentOnlineStatus.Font = KSBUIStyles.BaseFont;
            mLabelCurrentOnlineStatus.Name = "mLabelCurrentState";
            mLabelCurrentOnlineStatus.Location = new Point(3, 3);
            mLabelCurrentOnlineStatus.Size = new Size(100, 18);
            mLabelCurrentOnlineStatus.TabIndex = 0;
            mLabelCurrentOnlineStatus.TextAlign = ContentAlignment.MiddleCenter;
        }

        /// <summary>
        /// Set Datalogger.
        /// </summary>
		public DataLoggerState DataLoggerState
        {
            get
            {
                return mDataLoggerState;
            }
            set
            {
                mDataLoggerState = value;
                // The enum member's name is concatenated into the resource name. For example,
                // Record maps to FDTStateIcon.Datalogger_record, giving the default icon path plus
                // "Datalogger_record.ico".
                var stateIcon = Config.DefaultIconResource + GetStateIcon(value) + ".ico";
                Panels[mDataloggerIndex].Icon = Localization.GetResIcon(stateIcon);
                Panels[mDataloggerIndex].Alignment = HorizontalAlignment.Center;
            }
        }

        /// <summary>
        /// Gets the image depending on the current Datalogger State.
        /// </summary>
        /// <param name="dataLoggerState">Datalogger State</param>
        /// <returns>Corresponding image for the given Datalogger state.</returns>
        private FDTStateIcon GetStateIcon(DataLoggerState dataLoggerState)
        {
            // Play and Record have their own icons; Off and any other value fall back to the off
            // icon.
            switch (dataLoggerState)
            {
                case DataLoggerState.Play:
                    return FDTStateIcon.Datalogger_play;
                case DataLoggerState.Record:
                    return FDTStateIcon.Datalogger_record;
                default:
                    return FDTStateIcon.Datalogger_off;
            }
        }

        private void DrawControlToStatusBarPanel(object sender, StatusBarDrawItemEventArgs e)
        {
            
        }

        /// <summary>
        /// Does not call the base handler, so the direct-mode painting of DRASATORStatusBar never
        /// runs for this bar. It only keeps the hosted label and progress bar on their panels'
        /// current bounds.
        /// </summary>
        protected override void OnDrawCurstomItem(object sender, StatusBarDrawItemEventArgs e)
        {
            if (e.Index == 0)
            {
                mLabelCurrentOnlineStatus.Location = new Point(e.Bounds.X, e.Bounds.Y);
				mLabelCurrentOnlineStatus.Size = new Size(e.Bounds.Width, e.Bounds.Height);
            }

            if (e.Index == mProgressBarIndex)
            {
            	mProgressBar.Location = new Point(e.Bounds.X, e.Bounds.Y);
            	mProgressBar.Size = new Size(e.Bounds.Width, e.Bounds.Height);
            }
        }

		#endregion
	}
}
