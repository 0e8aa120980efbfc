/*
 * Base for live-view user controls bound to a device parameter data set. InitDTM2 first stores the
 * business object, access rights, parameter manager and data set. It then lets the subclass fill
 * mConfigParameters and redraw, and finally subscribes OnConfigParameterChanged to each listed
 * parameter. While the kernel reports Online, a Windows Forms timer fires every
 * UploadTimerInterval milliseconds and asks the GUI helper to upload mUploadParameters from the
 * parent data set. Going offline stops the timer and ends recording on an attached HistoryManager.
 * PrepareToReleaseDTM2 and Dispose detach the parameter handlers again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using DRASATOR.DeviceControlsLib.DataLogger;
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.Communication.CyclicUpdateManager;
using DRASATOR.DTMLib.Parameter;

using Ixmetia.DTMKit;
using Ixmetia.DTMKit.Controls;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.DTMKit.FDT;
using Ixmetia.DTMKit.Util;

namespace DRASATOR.DeviceControlsLib.ApplicationView 
{
	public abstract class AbstractDTMLifeView : UserControl, IDtm2Component 
	{
		#region Protected members methods

		/// <summary>
		/// Init wraps this method in mGUIDelegateConfigParameterChanged, a delegate of the
		/// parameter-changed handler type.
		/// </summary>
		protected abstract void OnConfigParameterChangedGUIThread(ParameterChangedEventArgs e);
		/// <summary>
		/// Runs in InitDTM2 after Init and InitParameterManager, so the data set and manager are
		/// already set; EnableConfigParameters subscribes to the parameters added here.
		/// </summary>
		protected abstract void FillConfigParameterList();
		protected abstract void OnConfigParameterChanged(ParameterChangedEventArgs e);

		#endregion
		
		#region Fields

		public ICyclicUpdater CyclicUpdater { get; set; }

		protected DRASATOR.DTMLib.Parameter.Manager mManager;
		protected Parameter mParameter;
		protected ParameterDataSet mDTM2DataSet;
		protected Parameters mParamHandler;
		protected Panel panelAbstractDTMLifeView;
		protected DTMBO mBo;
		protected IAccessRights mAccessRights;

		/// <summary>
		/// EnableParams casts each entry to Parameter and skips null entries.
		/// </summary>
		protected ArrayList mConfigParameters = new ArrayList();
		/// <summary>
		/// Uploaded on every timer tick; an empty or null list makes each tick report an error
		/// through the kernel instead.
		/// </summary>
		protected ArrayList mUploadParameters = new ArrayList();

		protected ParameterValue.ParameterChangedHandler mGUIDelegateConfigParameterChanged;

		public System.Windows.Forms.Timer mCyclicalUpdateTimer = new System.Windows.Forms.Timer();

		protected Protector mProtector = new Protector();

        protected HistoryManager mHistoryManager;

		protected System.ComponentModel.Container components;

		protected GUIHelper mGUIHelper;

		/// <summary>
		/// Timer interval in milliseconds, 10 seconds by default; zero or less keeps the timer
		/// stopped.
		/// </summary>
		private int mUploadTimerInterval = 10000;
		
		#endregion
		
		#region Constructors

		protected AbstractDTMLifeView(int dtm2FunctionId)
		{
			InitializeComponent();
			this.Childs = new List<IDtm2Component>();
		}

		#endregion
		
        protected System.Windows.Forms.Panel LifeViewPanel {
            get { return panelAbstractDTMLifeView;}
        }

		/// <summary>
		/// Returns the lowest bottom edge among visible controls, or -1 when none is visible. For
		/// example, controls at Y=20 with height 30 and at Y=40 with height 5 give 50.
		/// </summary>
		protected int GetAutoScrollMinHeightOfControls(Control.ControlCollection controls)
		{
			int autoScrollHeight = -1;
			foreach (Control c in controls)
			{
				if (c.Visible)
				{
					int bottom = c.Location.Y + c.Height;
					if (autoScrollHeight < bottom)
					{
						autoScrollHeight = bottom;
					}
				}
			}
			return autoScrollHeight;
		}

		/// <summary>
		/// Same as the height variant but for right edges. For example, X=10 with width 90 gives
		/// 100.
		/// </summary>
		protected int GetAutoScrollMinWidthOfControls(Control.ControlCollection controls)
		{
			int autoScrollWidth = -1;
			foreach (Control c in controls)
			{
				if (c.Visible)
				{
					int right = c.Location.X + c.Width;
					if (autoScrollWidth < right)
					{
						autoScrollWidth = right;
					}
				}
			}
			return autoScrollWidth;
		}

		#region IDtm2Component Members

        /// <summary>
        /// The `as` cast passes null when the data set is not a ParameterDataSet.
        /// </summary>
        public void InitDtm2(IParameterDataSetBase dataSet, DTMBObase bo) => InitDTM2(dataSet as ParameterDataSet, bo);
		/// <summary>
		/// The order matters: the fields set by Init are needed by the list fill, and handlers can
		/// only be attached once the list is filled.
		/// </summary>
		public virtual void InitDTM2(ParameterDataSet dtm2dataSet, DTMBObase bo)
		{
			Init(bo, dtm2dataSet);
			InitParameterManager();
			FillConfigParameterList();			
			RedrawSystemConfiguration();
			EnableConfigParameters(true);
		}

		protected void Init(DTMBObase bo, ParameterDataSet dtm2dataSet)
		{
			// mBo becomes null when bo is not a DTMBO, yet DTMIsOnline and the upload path read
			// mBo.Kernel.
			mBo = bo as DTMBO;
			mAccessRights = bo.Kernel.UserInformation.Rights;
			mParamHandler = bo.Kernel.Configuration.Parameters as Parameters;
			mManager = mParamHandler.Manager as DRASATOR.DTMLib.Parameter.Manager;
			mDTM2DataSet = dtm2dataSet;
			mGUIHelper = new GUIHelper(mBo, "AbstractDTMLifeView");
			mGUIDelegateConfigParameterChanged = new ParameterValue.ParameterChangedHandler(OnConfigParameterChangedGUIThread);
		}

		public virtual void OnlineStateChanged(bool isOnline)
		{
			if (this.InvokeRequired)
			{
				// Online changes may arrive off the UI thread; BeginInvoke re-posts the call so
				// the timer and controls are touched on the control's own thread.
				this.BeginInvoke(new Ixmetia.DTMKit.DeviceDescription.ParameterDataSet.OnlineStateChangedEventHandler(OnlineStateChanged), new object[] { isOnline });
			}
			else
			{
				if (isOnline)
				{
					// The timer starts only if the kernel already reports Online and the interval
					// is positive.
					TryToStartCyclicalUploadTimer(); 
				}
				else
				{
					mCyclicalUpdateTimer.Stop();
					mCyclicalUpdateTimer.Tick -= new System.EventHandler(this.CyclicalUpdateTimer_Tick);
                    if (mHistoryManager != null && mHistoryManager.Recording)
                    {
                        mHistoryManager.RecordStop();
                    }
				}
			}			
		}

		protected void TryToStartCyclicalUploadTimer()
		{
			if (DTMIsOnline && UploadTimerInterval > 0)
			{
				mCyclicalUpdateTimer.Interval = UploadTimerInterval;
				mCyclicalUpdateTimer.Start();
				mCyclicalUpdateTimer.Tick += new EventHandler(CyclicalUpdateTimer_Tick);
			}
		}

		protected void Download(ParameterDataSet dataSet, bool onlyModifiedParams)
		{
			if (DTMIsOnline)
			{
				// While offline the download is skipped silently.
				mGUIHelper.Download(dataSet, onlyModifiedParams);	
			}
		}

		#endregion

		protected override void Dispose( bool disposing )
		{
			// Handlers are detached before base disposal, so parameter values stop calling into
			// this control.
			EnableConfigParameters(false);
			if(disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}    
			}
			base.Dispose(disposing);
		}

		#region Parameter changed actions

		public virtual void PrepareToReleaseDTM2()
		{
			mCyclicalUpdateTimer.Tick -= new System.EventHandler(this.CyclicalUpdateTimer_Tick);
			mCyclicalUpdateTimer.Enabled = false;
			EnableConfigParameters(false);
			// mGUIHelper is only created by Init, so it is null if InitDTM2 never ran.
			if (mGUIHelper != null )
			{
				mGUIHelper.PrepareToRelease();
			}
		}

		#endregion

		#region IDtm2Component Members

		public List<IDtm2Component> Childs { get; private set; }

		#endregion

		#region Methods

		/// <summary>
		/// Empty hook that runs between Init and FillConfigParameterList.
		/// </summary>
		protected virtual void InitParameterManager()
		{
		}
		
		#endregion
		
		private void InitializeComponent()
		{
			this.panelAbstractDTMLifeView = new System.Windows.Forms.Panel();
			this.SuspendLayout();
			// 
			// panelAbstractDTMLifeView
			// 
			this.panelAbstractDTMLifeView.BackColor = System.Drawing.Color.White;
			this.panelAbstractDTMLifeView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelAbstractDTMLifeView.Location = new System.Drawing.Point(0, 0);
			this.panelAbstractDTMLifeView.Name = "panelAbstractDTMLifeView";
			this.panelAbstractDTMLifeView.Size = new System.Drawing.Size(184, 173);
			this.panelAbstractDTMLifeView.TabIndex = 1;
			// 
			// AbstractDTMLifeView
			// 
			this.AutoScroll = true;
			this.AutoScrollMinSize = new System.Drawing.Size(100, 100);
			this.Controls.Add(this.panelAbstractDTMLifeView);
			this.Name = "AbstractDTMLifeView";
			this.Size = new System.Drawing.Size(184, 173);
			this.ResumeLayout(false);
		}

		#region Control parameters

		public void EnableConfigParameters(bool on)
		{
			EnableParams(mConfigParameters, on, OnConfigParameterChanged);
		}

		private void EnableParams(ArrayList paramList, bool on, ParameterValue.ParameterChangedHandler func)
		{
			foreach (Parameter p in paramList)
			{
				if (p != null)
				{
					// Handlers are attached to the ParameterValue read from mDTM2DataSet, not to
					// the Parameter itself.
					ParameterValue pValue = mDTM2DataSet.Read(p);
					if (on)
					{
						pValue.ParameterChangedEvent += func;
					}
					else
					{
						pValue.ParameterChangedEvent -= func;
					}
				}
			}
		}

		protected virtual bool StartCyclicalUpdate(ArrayList onlineParams)
		{
			if (mBo.Kernel.State == DTMState.Online)
			{
				ParameterDataSet parentDataSet = mDTM2DataSet.Parent;
				// Reads from the parent of mDTM2DataSet and tags each request with a fresh Guid
				// string; the method returns false on both paths.
				mGUIHelper.UploadCustomParameterList(onlineParams, parentDataSet, Guid.NewGuid().ToString(), false, false, true);
			}
			return false;
		}

		protected void CyclicalUpdateTimer_Tick(object sender, EventArgs e)
		{
			UploadCyclicalParameters();
		}

		protected virtual void UploadCyclicalParameters()
		{
			if (mUploadParameters != null && mUploadParameters.Count > 0)
			{
				StartCyclicalUpdate(mUploadParameters);
			}
			else
			{
				mBo.Kernel.OnError("List UploadParameters is null, periodic upload fails");
			}
		}

		#endregion

		#region Nested

		#region Manuell parameter setting

		public abstract void RedrawSystemConfiguration();

		#endregion

		#endregion
        
		#region Properties

		public int UploadTimerInterval
		{
			get
			{
				return mUploadTimerInterval;
			}
			// Windows Forms timers reject intervals below 1, so a non-positive value only stops
			// the timer. A positive value restarts it whether or not the device is online.
			set
			{
				mUploadTimerInterval = value;
				mCyclicalUpdateTimer.Stop();

				if (mUploadTimerInterval > 0)
				{
					mCyclicalUpdateTimer.Interval = mUploadTimerInterval;
					mCyclicalUpdateTimer.Start();
				}
			}
		}

        public HistoryManager HistoryManager
        {
            get { return mHistoryManager; }
            set { mHistoryManager = value;}
        }
        
		protected bool DTMIsOnline
		{
			get
			{
				if (mBo.Kernel.State == DTMState.Online)
				{
					return true;
				}
				else
				{
					return false;
				}
			}
		}

		#endregion
	}
}
