/*
 * Describes one DTM function: its label and name, flags for GUI, printing, sizing and menu
 * placement, access rights, and the application id that decides whether online access is needed.
 * Invocation is handed to subscribers of FunctionInvokeRequested through OnInvokeRequested.
 * IsOpened raises FunctionOpened or FunctionClosed when it changes. Functions sort by
 * ContextMenuIndex, highest first.
 */
using System;
using Ixmetia.DTMKit.Engine;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.DTMKit.FDT;
using Ixmetia.Common.Remoting;
using Ixmetia.IDTMKit;
using Ixmetia.Common.Localization;

namespace Ixmetia.DTMKit.Engine
{
	public class Function : RemotingObject, IComparable
	{
		bool mChecked = false;
		bool mToogle = false;
        bool mIsSeperator = false;
        bool mShowIdentificationArea = false;
        public Label Label = null;
		private string mName = null;
		public bool HasGUI = false;
		public bool IsStandard = false;
        bool mIsPrintable = false;
		/// <summary>
		/// -1 means no id; FunctionList.Add rejects functions that still carry it.
		/// </summary>
		public int FunctionId = -1;
		public int ContextMenuIndex = -1;
		/// <summary>
		/// Set by Functions.InvokeFunctionRequest to the caller's uuid and used to report
		/// completion.
		/// </summary>
		public string InvokeID= null;
		private string mOCXProgId = null;
		private ParameterDataSet mDataSet = null;
		private ApplicationID mApplicationId = ApplicationID.fdtConfiguration;
		public bool IsValid = false;
		public bool IsEnabled = false;
		public bool RequiresOnlineAccess = false;
		public bool DirectDeviceAccess = false;
		public bool DirectMode = false;
		public string RequiredFirmwareVersion = null;
		private IAccessRights mRights = null;
		private IAccessRights mWriteRights = null;
        private bool mVisible = true;
        private bool mResizeable = true;
        private string mXMLData = string.Empty;

		public Function(ILocalizationManager localization)
		{
			if(localization == null)
			{
				throw new System.ArgumentNullException("localization");
			}

			HasGUI = false;
			IsStandard = false;
			// Label must exist before Name is assigned, because the Name setter reads Label.Text.
			Label = new Label(localization, "", "");
			// With the label text still empty, this also sets the label text to the empty string.
			Name = "";
			IsEnabled = true;
			IsValid = true;
			FunctionId = -1;
			OCXProgId = "";
			// fdtConfiguration goes to the setter's default branch, so no access flags are raised.
			ApplicationId = ApplicationID.fdtConfiguration;
			Resizeable = true;
			Visible = true;
			Checked = false;
			Toggle = false;
			IsSeperator = false;
			ShowIdentificationArea = false;
			ContextMenuIndex = -1;

		}

		public bool Checked
		{
			get
			{
				return this.mChecked;
			}
			set
			{
				this.mChecked = value;
			}
		}
        public bool Visible
        {
            get
            {
                return mVisible;
            }
            set
            {
                mVisible = value;
            }
        }
		public bool Toggle
		{
			get
			{
				return this.mToogle;
			}
			set
			{
				this.mToogle = value;
			}
		}
        public bool IsSeperator
        {
            get
            {
                return this.mIsSeperator;
            }
            set
            {
                this.mIsSeperator = value;
            }
        }
        public bool ShowIdentificationArea
        {
            get
            {
                return this.mShowIdentificationArea;
            }
            set
            {
                this.mShowIdentificationArea = value;
            }
        }

		/// <summary>
		/// A name becomes the label text only while the label is still empty: after Name "A" and
		/// then Name "B", the label stays "A", and a label set beforehand is kept.
		/// </summary>
		public string Name
		{
			get
			{
				return mName;	
			}
			set
			{
				mName = value;
				if(Label.Text.Value.Length == 0)
				{
					Label.Text.Value = mName;
				}
			}
		}

		public bool Resizeable
		{
			get
			{
				// Always false for functions without a GUI, whatever value was stored.
				return (HasGUI && mResizeable);
			}
			set
			{
				mResizeable = value;
			}
		}

        public bool IsPrintable
        {
            get
            {
                // Standard functions count as printable regardless of the stored flag.
                if (IsStandard) return true;
                return mIsPrintable;
            }
            set
            {
                mIsPrintable = value; 
            }
        }

		public string OCXProgId
		{
			get
			{
				return mOCXProgId;
			}
			set
			{
				mOCXProgId = value;
			}
		}

		public ParameterDataSet DataSet
		{
			get
			{
				return mDataSet;
			}
			set
			{
				mDataSet = value;
			}
		}
        public string XMLData
        {
            get
            {
                return mXMLData;
            }
            set
            {
                mXMLData = value;
            }
        }
		
		public ApplicationID ApplicationId
		{
			get
			{
				return mApplicationId;
			}
			set
			{
				mApplicationId = value;
				// fdtOnlineCompare sets only RequiresOnlineAccess, and fdtOnlineParameterize sets
				// it and DirectDeviceAccess. No branch clears them, so a later switch to another
				// id keeps the flags.
				switch(mApplicationId)
				{
					case ApplicationID.fdtOnlineCompare:
						RequiresOnlineAccess = true;
						break;
					case ApplicationID.fdtOnlineParameterize:
						DirectDeviceAccess = true;
						RequiresOnlineAccess = true;
						break;
					default:
						break;
				}
			}
		}

		public IAccessRights Rights
		{
			get
			{
				return mRights;
			}
			set
			{
				mRights = value;
			}
		}

		public IAccessRights WriteRights
		{
			get
			{
				return mWriteRights;
			}
			set
			{
				mWriteRights = value;
			}
		}

		public virtual bool OnInvokeRequested(int functionID, ref bool isAsync)
		{
			// isAsync is reset first, so a subscriber must set it to report an asynchronous run;
			// with no subscriber the request returns false.
			isAsync = false;
			if(FunctionInvokeRequested != null)
			{
				return FunctionInvokeRequested(this, functionID, ref isAsync);
			}
			return false;
		}

		public virtual void OnPrepareToRelease()
	    {
		
	    }

        public delegate bool FunctionInvokeRequestedDelegate(Function f, int functionID, ref bool isasync);
        public event FunctionInvokeRequestedDelegate FunctionInvokeRequested;

        #region Opened/Closed Events
        private bool _isOpened;
        public bool IsOpened
        {
            get
            {
                return this._isOpened;
            }
            set
            {
                // Events fire only on an actual change, so setting the same value twice raises
                // nothing.
                if (value != this._isOpened)
                {
                    this._isOpened = value;

                    if (this._isOpened)
                    {
                        // Function opened
                        this.OnOpened(this);
                    }
                    else
                    {
                        // Function closed
                        this.OnClosed(this);
                    }
                }
            }
        }
        public delegate void FunctionOpenedDelegate(Function function);
        public event FunctionOpenedDelegate FunctionOpened;
        private void OnOpened(Function function)
        {
            if (this.FunctionOpened != null)
            {
                this.FunctionOpened(function);
            }
        }
        public delegate void FunctionClosedDelegate(Function function);
        public event FunctionClosedDelegate FunctionClosed;
        private void OnClosed(Function function)
        {
            if (this.FunctionClosed != null)
            {
                this.FunctionClosed(function);
            }
        }
		#endregion

		#region IComparable Member
		/// <summary>
		/// Reversed order: a higher ContextMenuIndex sorts first, so indexes 5 and 2 give 5 before
		/// 2. obj must be a Function or the cast throws.
		/// </summary>
		int IComparable.CompareTo(object obj)
		{
			Function cmpFunction = (Function)obj;
			if(this.ContextMenuIndex > cmpFunction.ContextMenuIndex)
			{
				return -1;
			}
			else if(this.ContextMenuIndex < cmpFunction.ContextMenuIndex)
			{
				return 1;
			}
			else
			{
				return 0;
			}
		}
		#endregion

		/// <summary>
		/// Public entry point that runs the OnInit hook for subclasses.
		/// </summary>
		public void Init()
		{
			OnInit();
		}

		protected virtual void OnInit()
		{
		}
	}
}
