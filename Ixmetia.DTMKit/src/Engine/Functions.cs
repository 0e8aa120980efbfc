/*
 * Handler that owns the device's FunctionList and links FDT requests to the functions. Function
 * calls arrive as XML, are parsed by XMLFunctionCall and looked up by function id. Non-GUI
 * functions are invoked through Function.OnInvokeRequested and their completion is reported to
 * IDtmEvents, while GUI functions are resolved to an ActiveX ProgID and CLSID. Opened GUI objects
 * are tracked by invoke id, and enabling or disabling a function notifies the frame through
 * Changed.
 */
using System;
using System.Runtime.InteropServices;
using System.Diagnostics;
using Ixmetia.DTMKit.Engine;
using System.Collections.Generic;
using Ixmetia.DTMKit.XML;
using Ixmetia.DTMKit.FDT;
using Ixmetia.IDTMKit;

namespace Ixmetia.DTMKit.Engine
{
	public class Functions:Handler
	{
		protected DTMBObase mBO;
		private FunctionList mFunctions;

		public FunctionList List
		{
			get
			{
				return mFunctions;
			}
		}

        //
        // -- GUI Functions Handling -------------------
        private Dictionary<string, Ixmetia.IDTMKit.DtmFunctions.IDtmPo> mOpenedGUIFunctions = new Dictionary<string, Ixmetia.IDTMKit.DtmFunctions.IDtmPo>();
		
		public Functions(DTMBObase bo):base(bo)
		{
			mBO = bo;
			mFunctions = new FunctionList();
		}
		/// <summary>
		/// Gives every listed function its release hook before the base handler's.
		/// </summary>
		public override void OnPrepareToRelease()
		{
			foreach(Function f in this.List.Values)
			{
				f.OnPrepareToRelease();
			}

			base.OnPrepareToRelease();
		}
		
		public override bool OnSetDevice(DTMDeviceType _devicetype)
		{
			return true;
		}

        public virtual string GetFunctions(string xmldoc)
        {
        	XMLFunctions xml = new XMLFunctions(mBO.Kernel.XMLManager);
            return xml.ToXML(this);
        }

		/// <summary>
		/// Checks run in order: validity, a communication interface when online access is needed,
		/// then the user's rights when the function has any. Only when all of these pass does the
		/// subclass hook decide.
		/// </summary>
		internal bool CanExecute(Function f)
		{
			if(!f.IsValid)
			{
				return false;
			}
			if((f.RequiresOnlineAccess) && (this.BO.Kernel.IFdtCommunication == null))
			{
				return false;
			}
			if((f.Rights != null) &&(!f.Rights.Check(mBO.Kernel.UserInformation.Rights)))
			{
				return false;
			}
			return OnCanExecute(f);
		}

		protected virtual bool OnCanExecute(Function f)
		{
			return true;
		}

        /// <summary>
        /// Unknown ids, unparsable documents and exceptions all yield false. The uuid is stored on
        /// the function before invoking. When the subscriber returns true synchronously,
        /// OnInvokedFunctionFinished is sent at once with success; an asynchronous run sends
        /// nothing from this method.
        /// </summary>
        public virtual bool InvokeFunctionRequest(String uuid, String doc)
        {
            try
            {
                XMLFunctionCall call = new XMLFunctionCall(mBO.Kernel.XMLManager);
                if (!call.Load(doc))
                {
                    return false;
                }

                int functionID = call.FunctionId;
                Function f = this.List.Get(functionID);

                if(f != null)
                {
                    // Do not invoke a function via DTM.InvokeFunction() if it has a user interface or
				    // it is a standard function which can only be invoked by OnOpenFunction()
                    if(f.HasGUI || f.IsStandard)
					{
						return false;
					}
					f.InvokeID = uuid;
					bool isAsync = false;
					if(f.OnInvokeRequested(functionID, ref isAsync))
					{
						if(!isAsync)
						{
						    this.mBO.Kernel.IDtmEvents.OnInvokedFunctionFinished(f.InvokeID, true);
						}
						return true;
					}
                }
            }
            catch (Exception ex)
            {
                mBO.Kernel.ErrorLogger.Error("Unknown error in method InvokeFunctionRequest!", ex);
            }
            return false;
        }
		
		/// <summary>
		/// Tells the frame that the function list changed, logging process and thread details
		/// around the call. Any exception is logged under the FDT logger name and not rethrown.
		/// </summary>
		public void Changed()
		{
            try
            {
                string threadInfo = String.Format("Current Prozess:{0}:{1}; Current Thread:{2}:{3}", Process.GetCurrentProcess().Id, Process.GetCurrentProcess().MainWindowTitle, System.Threading.Thread.CurrentThread.ManagedThreadId, System.Threading.Thread.CurrentThread.Name);
                mBO.FdtLogger.Info("IDtmEvents.OnFunctionChanged() " + threadInfo);
                
                mBO.Kernel.IDtmEvents.OnFunctionChanged(this.mBO.Kernel.Systemtag);
                
                mBO.FdtLogger.Info("IDtmEvents.OnFunctionChanged() succeeded");
            }
            catch (Exception e)
            {
                mBO.Kernel.GetLogger(this.mBO.FdtLoggerName).Error("Error while IDtmEvent 'OnFunctionChanged' \n" + e.ToString());
            }
		}

		/// <summary>
		/// Looks the id up in the list first and then through OnGetChannelSpecificFunction. A found
		/// non-GUI function gives an empty string, and a missing one reports a localized error.
		/// Parse failures and exceptions also give an empty string.
		/// </summary>
		public string GetActiveXProgId(string fcall)
		{
			try
			{
                XMLFunctionCall call = new XMLFunctionCall(mBO.Kernel.XMLManager);
				if(!call.Load(fcall))
				{
					return "";
				}
				int funcId = call.FunctionId;
				Function f = this.List.Get(funcId);

                if (f==null)
                {
                    f = OnGetChannelSpecificFunction(funcId);
                }    

                if (f != null)
                {
					return f.HasGUI ? f.OCXProgId : "";
				}
				else
				{
				    mBO.Kernel.OnError(mBO.Kernel.Localization.GetResString(Config.DefaultResource + "ERR_TEXT_FUNCTION_NOT_FOUND"));
				    return "";
				}
			}
			catch(Exception)
			{}
			
			return "";
		}

        /// <summary>
        /// Hook for ids not in the main list; the default returns null.
        /// </summary>
        protected virtual Function OnGetChannelSpecificFunction(int functionId)
        {
            return null;
        }
		
		/// <summary>
		/// Resolves the ProgID from GetActiveXProgId into a COM class id through ole32 and returns
		/// it in Guid.ToString's format.
		/// </summary>
		public string GetActiveXGuid(string fcall)
		{
			Guid clsid;
			CLSIDFromProgID(GetActiveXProgId(fcall), out clsid);
			return clsid.ToString();
		}

		[DllImport("ole32.dll")]
		private static extern int CLSIDFromProgID([MarshalAs(UnmanagedType.LPWStr)] String lpszProgID,out Guid pclsid);

        /// <summary>
        /// Adds a GUI function to the list of opened GUI functions
        /// </summary>
        /// <param name="invokeId">The invoke Id of the gui function</param>
        /// <param name="dtmpo">A reference to the dtm GUI Object</param>
        public void RegisterGUIFunction(string invokeId, Ixmetia.IDTMKit.DtmFunctions.IDtmPo dtmpo)
        {
            // A second registration under the same invoke id keeps the first object.
            if (!this.mOpenedGUIFunctions.ContainsKey(invokeId))
            {
                this.mOpenedGUIFunctions.Add(invokeId, dtmpo);
            }
        }

        public event EventHandler AllGUIFunctionsClosed;

        /// <summary>
        /// Removes the given GUI function from the list of opened GUI functions
        /// </summary>
		/// <param name="invokeid">Invokeid of the gui function to remove from the list of opened gui functions</param>
        public void UnregisterGUIFunction(string invokeid)
        {
            if (this.mOpenedGUIFunctions.ContainsKey(invokeid)) 
            {
                this.mOpenedGUIFunctions.Remove(invokeid);
            }

            // Fires whenever the table is empty after the call, even when the id was never
            // registered.
            if (this.mOpenedGUIFunctions.Count == 0 && this.AllGUIFunctionsClosed != null)
            {
                this.AllGUIFunctionsClosed(this, new EventArgs());
            }
        }

        /// <summary>
        /// Gets the collectin of opened GUI functions
        /// </summary>
        public Dictionary<string, Ixmetia.IDTMKit.DtmFunctions.IDtmPo> OpenedGUIFunctions
        {
            get
            {
                return this.mOpenedGUIFunctions;
            }
        }

        public void DisableDtmFunction(int functionId)
        {
            this.EnableFunction(functionId, false);
        }

        /// <summary>
        /// Only a function that exists is changed, and only then is the frame notified through
        /// Changed; the result tells whether it was found.
        /// </summary>
        private bool EnableFunction(int functionId, bool enable)
        {
            Function foundFunction = this.mFunctions.Get(functionId);
            if (foundFunction != null)
            {
                foundFunction.IsEnabled = enable;
                Changed();
                return true;
            }
            else
                return false;
        }

        public void EnableDtmFunction(int functionId)
        {
            this.EnableFunction(functionId, true);
        }

	}
}
