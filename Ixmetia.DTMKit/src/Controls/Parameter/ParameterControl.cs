/*
 * Base Windows Forms control that shows and edits one device parameter value, read from an edit
 * data set when the control is constructed. Derived classes build their widgets in the
 * ConfigControl hook and render the value in ShowContent, and BuildContent must be called to
 * subscribe to value and partner events and do the first render. Value-change events are handed to
 * OnParameterChangedGUIThread, which maps each change kind to ShowContent flags. Pressing Enter or
 * leaving the control can ask the user to confirm a change to a parameter that has a hint, and
 * restores the reference value if they refuse. For auto-refresh parameters an LED image pair
 * blinks once per finished cyclical upload, and PrepareToRelease removes the subscriptions made by
 * the constructor and BuildContent.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Resources;

using Ixmetia.GUILib;
using Ixmetia.Common.Localization;

using Ixmetia.DTMKit.Controls.BasicControls;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.DTMKit.Engine;
using Ixmetia.DTMKit.FDT;
using String = System.String;


namespace Ixmetia.DTMKit.Controls.Parameter
{
	/// <summary>
	/// This class creates individual parameter controls.
	/// </summary>
	[Serializable]
	public class ParameterControl : AbstractControl, Ixmetia.IDTMKitRemote.FactoryManager.ParameterControl.IParameterControl, Ixmetia.GUILib.IGUIView
	{
        // Enums

        public enum ParameterStateIcons
		{
			IconEdit,
            IconInvalid
		}

        // Internal references
		private System.ComponentModel.IContainer components;

        /// <summary>
        /// Supplies localization, the configuration whose Parameters hold the OnlineManager, and
        /// the DTMStateChanged event used for the auto-refresh LED.
        /// </summary>
        private Ixmetia.DTMKit.Engine.Kernel mKernel;
        /// <summary>
        /// Data set the value is read from; when its Parent is set, the parent supplies the
        /// reference value used for comparison and restore.
        /// </summary>
        protected Ixmetia.DTMKit.DeviceDescription.ParameterDataSet mEditDataSet;	// which paramDataSet is edited
        private Ixmetia.DTMKit.DeviceDescription.Parameter mParameter;			// Relation between Device DD and GUI
	    /// <summary>
	    /// Stored by Init and cleared by PrepareToRelease; nothing else in this class reads it.
	    /// </summary>
	    protected Ixmetia.GUILib.IGUI mIGui;

        // Members
        private Ixmetia.DTMKit.Util.Protector mProtector = new Ixmetia.DTMKit.Util.Protector();

        /// <summary>
        /// Gaining focus paints the control LightGray only while this is true; ReleaseSearchFocus
        /// resets it to false.
        /// </summary>
        bool mHasSearchFocus = false;
        bool mShowInternalID = false;
        bool mIsMyGUIGroupEnabled = true;
        private bool mShowGroupIdentifier = true;
		/// <summary>
		/// Captured after InitializeComponent and again in BuildContent; ReleaseSearchFocus
		/// restores it.
		/// </summary>
		private Color mDefaultBackColor = Color.Empty;
        private bool mConfirmAction = true;
        /// <summary>
        /// Created in BuildContent and cleared in PrepareToRelease; OnParameterChanged passes every
        /// event through it to OnParameterChangedGUIThread.
        /// </summary>
        private ParameterValue.ParameterChangedHandler mGUIDelegate;
        /// <summary>
        /// Taken from the kernel configuration only for auto-refresh parameters; it can stay null,
        /// and then no upload events are used.
        /// </summary>
        private Ixmetia.DTMKit.DeviceDescription.OnlineManager mOnlineManager;
        private OurToolTip mTooltip;
        /// <summary>
        /// Id of the most recently started cyclical upload; a finished event toggles the LED only
        /// when its Uuid equals this.
        /// </summary>
        private string mCyclicalUploadUuid;
        /// <summary>
        /// Chooses which of the two LED images is shown; it flips after each matching finished
        /// upload, so the LED blinks once per cycle.
        /// </summary>
        private bool mLEDStateOn = true;


        /// <summary>
        /// Shared by all instances and loaded once by the static constructor; Dispose removes it
        /// from the container first, so disposing one control leaves it intact for the others.
        /// </summary>
        private static ImageList imgListParameterStatus;


        /// <summary>
        /// Read once from the edit data set in the constructor; its events drive re-rendering and
        /// its Modified flag decides whether a hint dialog appears.
        /// </summary>
        public ParameterValue mParameterValue;

        /// <summary>
        /// ProcessCmdKey handles Return only when the message id equals this value; every other
        /// Return goes to the base class.
        /// </summary>
        public static int ENTER_KEY_MESSAGE_ID = 1000;

        /// <summary>
        /// Called after an Enter press whose change was accepted, or that needed no confirmation.
        /// </summary>
        public AcceptChangedParamDelegate OnAcceptChangedParameter;

        /// <summary>
        /// True only while ShowContent runs because another control sharing the same value changed
        /// it, so derived ShowContent can tell that case apart.
        /// </summary>
        protected bool mPartnerControlChanged = false;

		#region Construction

        /// <summary>
        /// Order matters: Localization must be set before anything shows text, mKernel and
        /// mParameter must be assigned before the LED registration reads them, and the default back
        /// color is taken only after InitializeComponent has set up the control.
        /// </summary>
        protected ParameterControl(Kernel kernel, ParameterDataSet editDataSet, Ixmetia.DTMKit.DeviceDescription.Parameter parameter)
		{
            mKernel = kernel;
		    Localization = mKernel.Localization;
			mEditDataSet = editDataSet;
            mParameter = parameter;
            // Subscribes to cyclical upload starts only when the parameter is auto-refresh.
            EnableLEDRefreshOnCyclicalUpload();

			InitializeComponent();
            mDefaultBackColor = BackColor;
		    
            // get paramter value
            mParameterValue = mEditDataSet.Read(mParameter);

            mTooltip = new OurToolTip();

            this.BackColorChanged += new EventHandler(OnBackColorChanged);
            
            this.LostFocus += LostFocusEventhandler;
            this.GotFocus += GotFocusEventhandler;

            Leave += OnParameterControl_Leave;
		}

        /// <summary>
        /// Never call this constructor; it is only for the designer.
        /// </summary>
		protected ParameterControl()
		{
			// Outside the designer, using this constructor would leave kernel, parameter and value
			// null, so it throws instead.
			if (LicenseManager.UsageMode != LicenseUsageMode.Designtime)
			{
				throw new Exception("Constructor without arguments is only for Designer!");
			}
		}


        /// <summary>
        /// Runs before any instance exists, so InitializeComponent can add the already loaded list
        /// to its container.
        /// </summary>
        static ParameterControl()
        {
            InitializeImageList();
        }


		#endregion Construction

        public bool ShowGroupIdentifier
        {
            get
            {
                return mShowGroupIdentifier;
            }
            set
            {
                mShowGroupIdentifier = value;
            }
        }

		/// <summary>
		/// Show/Hide the internal ID in the control. We are using this flag 
        /// in the derived classes case by case.
		/// </summary>
		public bool ShowInternalId
		{
            get { return mShowInternalID; }
            set { mShowInternalID = value; }
        }


        public bool IsMyGUIGroupEnabled
        {
            get
            {
                return mIsMyGUIGroupEnabled;
            }
            set
            {
                mIsMyGUIGroupEnabled = value;
                // Re-renders without changing text or validity, so derived ShowContent can apply
                // the new enabled state; CallShowContent moves the work to the UI thread when
                // needed.
                CallShowContent(false, false);
            }
        }



        protected delegate void AutoRefreshSwitchDelegate(bool onImage, bool offImage);


        private delegate void ShowContentDelegate(bool changeText, bool changeValidity);
        /// <summary>
        /// Off the UI thread it posts itself with BeginInvoke and returns before rendering; on the
        /// UI thread it renders and then updates TabStop.
        /// </summary>
        private void CallShowContent(bool changeText, bool changeValidity)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new ShowContentDelegate(CallShowContent), new object[] { changeText, changeValidity});
            }
            else
            {
                ShowContent(changeText, changeValidity);
                UpdateTabStopState();
            }
        }


        protected ILocalizationManager Localization { get; private set; }


        /// <summary>
        /// This method returns the LED images at the caller side.
        /// </summary>
        /// <returns>Images for parameter control.</returns>
        public ImageList.ImageCollection ImagesParameterStatus
        {
            get
            {
                return imgListParameterStatus.Images;
            }
        }



        protected OurToolTip Tooltip
        {
            get
            {
                return mTooltip;
            }
        }

        public bool HasSearchFocus
        {
            get
            {
                return mHasSearchFocus;
            }
            set
            {
                mHasSearchFocus = value;
            }
        }

        protected void SetSearchFocus()
        {
            if (HasSearchFocus)
            {
                BackColor = Color.LightGray;
            }
        }

        /// <summary>
        /// The flag is always cleared, so the next GotFocus paints nothing until HasSearchFocus is
        /// set again.
        /// </summary>
        protected void ReleaseSearchFocus()
        {
            if (HasSearchFocus)
            {
                BackColor = mDefaultBackColor;
            }

            mHasSearchFocus = false;
        }




        public Ixmetia.DTMKit.Engine.Kernel Kernel
        {
            get
            {
                return mKernel;
            }
        }

        public bool ConfirmAction
        {
            get
            {
                return mConfirmAction;
            }
            set
            {
                mConfirmAction = value;
            }
        }


        /// <summary>
        /// Parameter of this control. 
        /// </summary>
        public Ixmetia.DTMKit.DeviceDescription.Parameter Parameter
        {
            get
            {
                return mParameter;
            }
        }

        /// <summary>
        /// Property only indirectly accessible.
        /// </summary>
        public ParameterDataSet EditDataSet
        {
            get { return mEditDataSet; }
        }

		/// <summary>
		/// Returns parameter name, tag info or internal ID. 
		/// </summary>
        public virtual string ParameterSearchText
		{
			// The base returns null; derived controls override it to supply their searchable text.
			get 
			{
				return null;
			}
		}

        /// <summary>
        /// For the Enter message id, a confirmed or unhinted change triggers
        /// OnAcceptChangedParameter, a refused one is rolled back, and true marks the key as
        /// handled.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if ((keyData == (Keys.Return)) || (keyData == (Keys.Return)))
            {
                if (msg.Msg == ENTER_KEY_MESSAGE_ID)
                {
                    if (ApplyNewParameterValueDependsOnHintProperty(this))
                    {
                        if (OnAcceptChangedParameter != null)
                        {
                            OnAcceptChangedParameter(this);
                        }
                    }
                    else
                    {
                        RestoreOldParameterValue(); 
                    }

                    return true;
                }
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }



        /// <summary>
        /// Removing handlers with new delegate instances works because delegate equality compares
        /// target and method; after this the tooltip is disposed and must not be used.
        /// </summary>
        public override void PrepareToRelease()
        {
            mIGui = null;

            if (mParameterValue != null)
            {
                mParameterValue.ParameterChangedEvent -= new ParameterValue.ParameterChangedHandler(OnParameterChanged);
                mParameterValue.PartnerControlChanged -= new ParameterValue.PartnerControlChangedDelegate(OnPartnerControlChanged);
            }

            mGUIDelegate = null;
            
            BackColorChanged -= new EventHandler(OnBackColorChanged);

            LostFocus -= LostFocusEventhandler;
            GotFocus -= GotFocusEventhandler;

            mTooltip.RemoveAll();
            mTooltip.Dispose();

            DisableLEDRefreshOnCyclicalUpload();
        }


        /// <summary>
        ///  Checks whether the value str matches the currents parameter
        ///  value of the db or the parent.
        /// </summary>
        /// <param name="valstr">refers to parameter value string.</param>
        /// <returns>true if the value is match otherwise false.</returns>
        protected bool EqualToInstanceValue(string valstr)
        {
            // With a parent, the parent's value is the reference and a missing parent value gives
            // false; without one, the edit data set's own value is used.
            ParameterValue instanceParam=null;
            if (mEditDataSet.Parent != null)
            {
                instanceParam = mEditDataSet.Parent.Read(mParameter);
                if( instanceParam == null)
                {
                    return false;
                }
            }
            else
            {
                instanceParam = mEditDataSet.Read(mParameter);
            }

            // Exact string comparison of display text, so "12.0" does not equal "12".
            return instanceParam.DisplayValue.Equals(valstr);


        }



		#region GUI


		/// <summary>
		/// Starts creating content in Control.
		/// </summary>
        public void BuildContent()
		{
			// (re-)register for ParamChanged events
            mParameterValue.ParameterChangedEvent += new ParameterValue.ParameterChangedHandler(OnParameterChanged);
            // Must exist before the first change event arrives, since OnParameterChanged hands it
            // every event.
            mGUIDelegate = new ParameterValue.ParameterChangedHandler(OnParameterChangedGUIThread);
            mParameterValue.PartnerControlChanged += new ParameterValue.PartnerControlChangedDelegate(OnPartnerControlChanged);
            // Captured again here because the back color may have changed since construction.
            mDefaultBackColor = BackColor;

			// Derive class: create GUI depending on parameter type 
			// and configure settings (enabled, combi box enum settings, ...)
			ConfigControl();
			
			// Derive class: Make content in control. Parameters may have not 
			// been downloaded, just create appropriate empty controls.
			ShowContent(true, true);
            // TabStop is set only after content is shown, because derived TabStopState may depend
            // on the rendered state.
            UpdateTabStopState();
		}



        protected void RaisePartnerControlChangedEvent()
        {
            // Every control sharing this value is notified; OnPartnerControlChanged ignores the
            // sender itself.
            mParameterValue.RaisePartnerControlChangedEvent(this);
        }

        private void OnPartnerControlChanged(ParameterControl changedPartnerControl)
        {
            if (this != changedPartnerControl)
            {
                try
                {
                    mPartnerControlChanged = true;
                    ShowContent(true, true);
                }
                finally
                {
                    // Runs even if ShowContent throws, so the flag never stays set for later
                    // renders.
                    mPartnerControlChanged = false;
                }
            }
        }


        
        public void EnableDisableControl(bool isOnline, IAccessRights currentAccessRights, bool checkAccesRights)
        {
             // The online flag is passed for both online arguments, and the visibility result
             // becomes the enabled state, which triggers a re-render.
             IsMyGUIGroupEnabled = mParameter.CheckVisibility(isOnline, isOnline, currentAccessRights, checkAccesRights);
       }


		/// <summary>
		/// Derived classes have to implement the configuration of the 
		/// control like DTM editing, set up UI event handlers, etc. 
		/// Content of control is NOT set here.
		/// </summary>
		protected virtual void ConfigControl()
		{
		}

		/// <summary>
		/// Derived classes have to make content for parameter control.
		/// </summary>
		/// <param name="changeText">if true change the text of control. </param>
        /// <param name="changeValidity">if true, change the validity of control.</param>
        protected virtual void ShowContent(bool changeText, bool changeValidity)
		{
		}


        /// <summary>
        /// With no override the auto-property returns false, so TabStop stays off unless a derived
        /// class supplies a value.
        /// </summary>
        protected virtual bool TabStopState { get; }


		#endregion GUI




		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
        /// <param name="disposing">Can resources alreadt managed by the runtime be released.</param>
		protected override void Dispose( bool disposing )
		{
			if(disposing && (components != null))
			{
				// Keeps the static image list alive for the other instances.
				components.Remove(imgListParameterStatus);
				components.Dispose();
			}
			base.Dispose(disposing);
		}


		

		public void Init(Ixmetia.GUILib.IGUI iGui)
		{
		    mIGui = iGui;
		}
	

		/// <summary>
		/// The static list is added to the container here and removed again in Dispose before the
		/// container is disposed.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new Container();
			components.Add(imgListParameterStatus);
			//
			// ParameterControl
			//
			this.Name = "ParameterControl";
			this.Size = new Size(440, 24);
		}


		private static void InitializeImageList()
		{
			var resources = new ResourceManager(typeof(ParameterControl));
			imgListParameterStatus = new ImageList();
			imgListParameterStatus.ImageSize = new Size(16, 16);
			// The image list is loaded from the resources embedded for this type under this key.
			imgListParameterStatus.ImageStream = ((ImageListStreamer)resources.GetObject("imgListParameterStatus.ImageStream"));
			imgListParameterStatus.TransparentColor = Color.Transparent;
		}

		protected virtual void OnBackColorChanged(object obj, EventArgs args)
		{
		}

        public void OnParameterChanged(ParameterChangedEventArgs e)
        {
            // Events that arrive before the window handle exists are dropped, since nothing is
            // shown yet.
            if (IsHandleCreated)
            {
                InvokeBugfix.Invoke(this, mGUIDelegate, new object[] { e });
            }
        }


        private void OnParameterChangedGUIThread(ParameterChangedEventArgs e)
        {
            using (mProtector.Protect)
            {
                // A queued call can arrive after the control was disposed, and is then skipped.
                if (!IsDisposed)
                {
                    // A fresh id ties the start and end trace entries of this one event together.
                    string eventUUID = Guid.NewGuid().ToString();
                    Ixmetia.DTMKit.Trace.ParameterChangedEventLogger.EventHandlerStart(eventUUID, mParameterValue, e);

                    // Instance or upload changes redraw text and validity, validity changes only
                    // validity, unit, sibling and hint changes only text, a brother change goes to
                    // ChangeValueInControl, and any other kind redraws without either.
                    switch (e.ChangedElement)
                    {
                        case ChangeElement.InstanceValueChanged:
                        case ChangeElement.UploadValueChanged:
                            ShowContent(true, true);
                            break;
                        case ChangeElement.ValidityChanged:
                            ShowContent(false, true);
                            break;
                        case ChangeElement.BrotherValueChanged:
                            ChangeValueInControl();
                            break;
                        case ChangeElement.UnitChanged:
                        case ChangeElement.GlobalSiblingValueChanged:
                            ShowContent(true, false);
                            break;
                        case ChangeElement.ValueOfHintParameterChanged:
                            ShowContent(true, false);
                            break;
                        default:
                            ShowContent(false, false);
                            break;
                    }

                    Ixmetia.DTMKit.Trace.ParameterChangedEventLogger.EventHandlerEnd(eventUUID, mParameterValue, e);
                    UpdateTabStopState();
                }
            }
        }



        protected virtual void ChangeValueInControl()
        {
        }


        private void GotFocusEventhandler(object sender, EventArgs e)
        {
            SetSearchFocus();
        }

        private void LostFocusEventhandler(object sender, EventArgs e)
        {
            // Releases search focus only when SpecialControlFunctions.IsFocused reports this
            // control as not focused.
            if (!SpecialControlFunctions.IsFocused(this))
            {
                ReleaseSearchFocus();
            }
        }

        private void OnParameterControl_Leave(object sender, EventArgs e)
        {
            // A refused hint confirmation reverts the edit when focus leaves the control.
            if (!ApplyNewParameterValueDependsOnHintProperty(this))
            {
                RestoreOldParameterValue();
            }
        }


        private bool ApplyNewParameterValueDependsOnHintProperty(ParameterControl paramControl)
        {
            // Stays true unless the value is modified, the label has a non-empty hint, and the
            // user presses Cancel; an unmodified value never shows the dialog.
            bool acceptChanges = true;

            if (paramControl.mParameterValue.Modified)
            {
                if (mParameter.Label.Hint != null)
                {
                    if (mParameter.Label.Hint.Value.Length > 0)
                    {
                        if (MessageBox.Show(mParameter.Label.Hint.Value, Localization.GetResString(Config.DefaultResource + "MSG_TITLE_PARAMETER_HINT"), MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.Cancel)
                        {
                            acceptChanges = false;
                        }
                    }
                }
            }

            return acceptChanges;
        }



        private void RestoreOldParameterValue()
        {
            // Reverts to the parent data set's value; without a parent, as in EqualToInstanceValue,
            // the data set's own value stands.
            mParameterValue.Modified = false;
            mParameterValue.SetValue((mEditDataSet.Parent ?? mEditDataSet).Read(mParameter).Value);
        }




        private void EnableLEDRefreshOnCyclicalUpload()
        {
            if (mParameter.IsAutoRefresh)
            {
                // Only the cyclical upload start is subscribed here; the DTM state subscription
                // waits until a derived class calls RegisterForOnlineStateChangedEvent.
                RegisterForCyclicalUploadEvent();
            }
        }




        protected void SetAutoRefreshLEDTooltip(Control ledOnControl, Control ledOffControl)
        {
            String tooltip = Localization.GetResString(Config.DefaultResource + "AUTO_REFRESH_LED_TOOLTIP");
            Tooltip.SetToolTip(ledOnControl, tooltip);
            Tooltip.SetToolTip(ledOffControl, tooltip);
        }




        private void RegisterForCyclicalUploadEvent()
        {
            // The as-cast and a null OnlineManager both lead to no subscription.
            Ixmetia.DTMKit.DeviceDescription.Parameters parameters = mKernel.Configuration.Parameters as Ixmetia.DTMKit.DeviceDescription.Parameters;
            mOnlineManager = parameters.OnlineManager;
            if (mOnlineManager != null)
            {
                mOnlineManager.CyclicalUploadStartedEvent += new OnlineManager.CyclicalUploadStartedDelegate(OnCyclicalUploadStartedEventHandler);
            }
        }



        private void OnCyclicalUploadStartedEventHandler(string uuid, bool isupload)
        {
            mCyclicalUploadUuid = uuid;

            if (mOnlineManager != null)
            {
                // Each start adds a finished handler, which removes itself once the matching
                // upload finishes.
                mOnlineManager.UpDownloadFinishedEvent += new OnlineManager.UpDownloadFinishedDelegate(OnUpDownloadFinishedEventHandler);
            }
        }




        private void OnUpDownloadFinishedEventHandler(object sender, UpDownloadFinishedEventArgs e)
        {
            if (mCyclicalUploadUuid == e.Uuid)
            {
                // With mLEDStateOn true this shows (false, true) and then sets it to false, so the
                // shown pair always matches (mLEDStateOn, !mLEDStateOn) as used elsewhere.
                SetAutoRefreshLED(!mLEDStateOn, mLEDStateOn);
                mLEDStateOn = !mLEDStateOn;

                if (mOnlineManager != null)
                {
                    mOnlineManager.UpDownloadFinishedEvent -= new OnlineManager.UpDownloadFinishedDelegate(OnUpDownloadFinishedEventHandler);
                }
            }
        }




        private void DisableLEDRefreshOnCyclicalUpload()
        {
            // Both removals run under the same auto-refresh condition under which the handlers
            // were added.
            if (mParameter.IsAutoRefresh)
            {
                if (mOnlineManager != null)
                {
                    mOnlineManager.CyclicalUploadStartedEvent -= new OnlineManager.CyclicalUploadStartedDelegate(OnCyclicalUploadStartedEventHandler);
                }
                
                if (mKernel != null)
                {
                    mKernel.DTMStateChanged -= OnDTMStateChangedHandler;
                }
            }
        }



        private Image GetAutoRefreshIcon(bool isOnIcon)
        {
            if (isOnIcon)
            {
                // The resource id is the image resource prefix, the icon name and ".ico".
                string resourceId = Config.DefaultImageResource + Ixmetia.DTMKit.Localisation.FDTStateIcon.RefreshOn + ".ico";
                return Localization.GetResImage(resourceId);
            }
            else
            {
                string resourceId = Config.DefaultImageResource + Ixmetia.DTMKit.Localisation.FDTStateIcon.RefreshOff + ".ico";
                return Localization.GetResImage(resourceId);
            }
        }


        private void UpdateTabStopState()
        {
            TabStop = TabStopState;
        }


        private void OnDTMStateChangedHandler(FDT.DTMState newState)
        {
            // The LED is shown only when the DTM is online, the parameter is auto-refresh and the
            // data set holds online data; otherwise both images are hidden.
            if ((newState == FDT.DTMState.Online) && mParameter.IsAutoRefresh && mEditDataSet.IsOnlineData)
            {
                SetAutoRefreshLED(mLEDStateOn, !mLEDStateOn);
            }
            else
            {
                SetAutoRefreshLED(false, false);
            }
        }


        protected void InitAutoRefreshImages(PictureBox imageOff, PictureBox imageOn)
        {
            imageOff.SizeMode = PictureBoxSizeMode.StretchImage;
            // Images take the control's back color so they blend into the row.
            imageOff.BackColor = BackColor;
            imageOff.Image = GetAutoRefreshIcon(false);

            imageOn.SizeMode = PictureBoxSizeMode.StretchImage;
            imageOn.BackColor = BackColor;
            imageOn.Image = GetAutoRefreshIcon(true);

            if (mParameter.IsAutoRefresh && mEditDataSet.IsOnlineData)
            {
                SetAutoRefreshLED(mLEDStateOn, !mLEDStateOn);
                // The tooltip is set only when the LED is actually shown.
                SetAutoRefreshLEDTooltip(imageOn, imageOff);
            }
            else
            {
                SetAutoRefreshLED(false, false);
            }
        }

        /// <summary>
        /// Derived classes show or hide their on and off images from these two flags; the base does
        /// nothing.
        /// </summary>
        protected virtual void SetAutoRefreshLED(bool imageOn, bool imageOff)
        {
        }


        protected void RegisterForOnlineStateChangedEvent()
        {
            if (mParameter.IsAutoRefresh && (mEditDataSet != null))
            {
                // Derived classes must call this; it is removed in PrepareToRelease through
                // DisableLEDRefreshOnCyclicalUpload.
                mKernel.DTMStateChanged += OnDTMStateChangedHandler;
            }
        }


        public event Ixmetia.IDTMKitRemote.FactoryManager.ParameterControl.ParameterValidEventHandler ParameterValidEvent;

        protected void RaiseParameterValidEvent(string failureText)
        {
            if (ParameterValidEvent != null)
            {
                // Args carry the current validity, the slot address cast to int as the id, and the
                // failure text.
                Ixmetia.IDTMKitRemote.FactoryManager.ParameterControl.ParameterValidEventArgs args = new  Ixmetia.IDTMKitRemote.FactoryManager.ParameterControl.ParameterValidEventArgs(mParameterValue.Valid, (int)mParameterValue.ParameterRef.SlotAddress, failureText);

                ParameterValidEvent(args);
            }
        }

        #region IParameterControl Members

        bool Ixmetia.IDTMKitRemote.FactoryManager.ParameterControl.IParameterControl.Valid
        {
            get { return mParameterValue.Valid; }
        }

        bool Ixmetia.IDTMKitRemote.FactoryManager.ParameterControl.IParameterControl.Modified
        {
            get { return mParameterValue.Modified; }
        }


        int Ixmetia.IDTMKitRemote.FactoryManager.ParameterControl.IParameterControl.InternalId
        {
            // Same slot address cast as in RaiseParameterValidEvent, so event ids and this id
            // agree.
            get { return (int)mParameterValue.ParameterRef.SlotAddress; }
        }

        int Ixmetia.IDTMKitRemote.FactoryManager.ParameterControl.IParameterControl.DeviceIndex
        {
            get { return (int)mParameterValue.ParameterRef.DeviceAddressIndex; }
        }

        #endregion
    }
}
