using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Xml;
using Ixmetia.Common.Remoting;
using Ixmetia.DTMKit.FDT;
using Ixmetia.IDTMKitRemote;
using Ixmetia.IDTMKitRemote.FactoryManager;
using Ixmetia.IDTMKitRemote.Kernel;
using Ixmetia.Common.Localization;
using String = System.String;

namespace Ixmetia.DTMKit.DeviceDescription
{
    /// <summary>
    /// Represents a parameter manager for the DTM
    /// </summary>
    public abstract class Manager : RemotingObject, IParameters, IParameters2, IParameters3, IParameters4, IParameters5, IParameters6
    {
        #region Data Members

        #region Protected Members

        /// <summary>
        /// Localization manager
        /// </summary>
        protected ILocalizationManager Localization;

        #endregion

        #region Private Members

        /// <summary>
        /// Blocks the thread that called IParameterDeviceIOHandler until
        /// OnOnlineManager_UpDownloadFinished reports that the matching transfer is done. It is an
        /// AutoResetEvent, so each Set releases exactly one wait and then resets.
        /// </summary>
        private AutoResetEvent mAREvent = new AutoResetEvent(false);

        //used to overwrite addresses of protocol errors
        private string mUpDownloadGuid = String.Empty;
        //used to overwrite addresses of protocol errors
        private Hashtable mOverwrittenParameterAddresses = new Hashtable();

        #endregion

        #endregion

        #region Properties

        /// <summary>
        /// Gets the parameter views
        /// </summary>
        public ParameterViews Views { get; } = new ParameterViews();

        /// <summary>
        /// Gets a reference to the container of parameters
        /// </summary>
        public ArrayList Parameters { get; } = new ArrayList();

        /// <summary>
        /// Gets the BO for the manager
        /// </summary>
        public DTMBObase BO { get; }

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor of class Manager
        /// </summary>
        /// <param name="bo">The BO that owns this manager</param>
        /// <param name="localization">The localization manager</param>
        public Manager(DTMBObase bo, ILocalizationManager localization)
        {
            BO = bo;
            // The localization manager is required, while the BO is stored without a check.
            Localization = localization ?? throw new ArgumentNullException(nameof(localization));
            InstanceDataSet = new ParameterDataSet(localization, null, false);

        }
        #endregion Constructor

        #region Functions

        /// <summary>
        /// Builds the parameter views
        /// </summary>
        public abstract void BuildViews();

        /// <summary>
        /// Clear the manager
        /// </summary>
        /// <returns>true if the manager cleared successfully</returns>
        public bool Clear()
        {
            // Clearing means rebuilding the views. It always reports success.
            BuildViews();
            return true;
        }

        /// <summary>
        /// Gets the instance data set
        /// </summary>
        public ParameterDataSet InstanceDataSet { get; }

        /// <summary>
        /// Adds a parameter to the manager and the instance data set
        /// </summary>
        /// <param name="_p">the parameter to add</param>
        /// <param name="paramValue">the parameter value</param>
        /// <returns>true if the parameter added to the manager and instance data set successfully</returns>
        public bool Add(Parameter _p, ParameterValue paramValue)
        {
            // The can-be-changed check is only hooked up for parameters that request it. Remove
            // mirrors this same condition when unhooking.
            if(_p.CheckCanBeChanged)
            {
                _p.CanBeChangedEvent += CanBeChangedHandler;
            }
            _p.ParameterIORequestEvent += ParameterIORequestHandler;
            _p.IParameterDeviceIOEvent += IParameterDeviceIOHandler;

            // The parameter and its value are registered in both the list and the data set, and
            // OnAdded runs last, once both are in place.
            Parameters.Add(_p);
            InstanceDataSet.Add(_p, paramValue);
            OnAdded(_p);
            return true;
        }

        /// <summary>
        /// Called when a new parameter has been added to the manager
        /// </summary>
        /// <param name="_p">the parameter that has been added</param>
        protected virtual void OnAdded(Parameter _p)
        {
        }

        /// <summary>
        /// Removes the parameter from the manager and from the instance data set
        /// </summary>
        /// <param name="parameter">the parameter to remove</param>
        public void Remove(Parameter parameter)
        {
            // Removing a parameter that was never added does nothing.
            if(Parameters.Contains(parameter))
            {
                if (parameter.CheckCanBeChanged)
                {
                    parameter.CanBeChangedEvent -= CanBeChangedHandler;
                }
                parameter.ParameterIORequestEvent -= ParameterIORequestHandler;
                parameter.IParameterDeviceIOEvent -= IParameterDeviceIOHandler;

                Parameters.Remove(parameter);
                InstanceDataSet.Remove(parameter);
            }
        }
        
        /// <summary>
        /// Assigns a new slot address to a register
        /// </summary>
        /// <param name="register">the register address holding the faulty slot address</param>
        /// <param name="newAddress">the new address to assign to thew register</param>
        /// <returns>true, if the address has been assigned, otherwise false</returns>
        protected bool AssignNewAddress(UInt32 register, UInt32 newAddress)
        {
            //check if the mapping isn't already assigned
            var bOK = !mOverwrittenParameterAddresses.ContainsKey(register);
            // The first mapping for a register wins. A second assignment for the same register is
            // refused and returns false, leaving the existing mapping in place.
            if (bOK)
            {
                mOverwrittenParameterAddresses.Add(register, newAddress);
            }

            return bOK;
        }

        /// <summary>
        /// Overwrite the parameter address if the parameter is referenced to a special register
        /// </summary>
        /// <param name="parameterAddress"></param>
        /// <returns></returns>
        private UInt32 GetMappedParameterAddress(UInt32 parameterAddress)
        {
            if (mOverwrittenParameterAddresses.ContainsKey(parameterAddress))
            {
                    // The table stores boxed UInt32 values, so the unboxing cast needs exactly
                    // that type.
                    return (UInt32)mOverwrittenParameterAddresses[parameterAddress];
            }

            return parameterAddress;
        }

        /// <summary>
        /// Gets the parameter that matches the specified menu Id
        /// </summary>
        /// <param name="menuId">the menu id</param>
        /// <returns>the parameter if found, otherwise null</returns>
        public Parameter GetParameter(string menuId)
        {
            // IDs are compared across all device indexes, so with several devices the first one
            // added wins.
            foreach (Parameter parameter in Parameters)
            {
                if (parameter.ID.Equals(menuId))
                {
                    return parameter;
                }
            }
            return null;
        }

        /// <summary>
        /// Gets the first parameter found for all slot addresses with the specified slot address
        /// </summary>
        /// <param name="slotAddress">the slot address</param>
        /// <returns>the parameter specified if found, otherwise null</returns>
        public Parameter GetFirstParameterOfAllSubdevices(UInt32 slotAddress)
        {
            // Matches on the raw slot address in any device index, without the address mapping.
            // The first parameter in insertion order is returned.
            foreach (Parameter parameter in Parameters)
            {
                if (parameter.SlotAddress == slotAddress)
                {
                    return parameter;
                }
            }


            return null;
        }

        /// <summary>
        /// Gets the first parameter found for all slot addresses with the specified slot address
        /// </summary>
        /// <param name="slotAddress">the slot address</param>
        /// <returns>the parameter specified if found, otherwise null</returns>
        public Parameter GetParameter(UInt32 slotAddress)
        {
            // This overload only searches device address index 0, and goes through the address
            // mapping.
            return GetParameter(0, slotAddress);
        }

        /// <summary>
        /// Gets the parameter that matches the specified address index and slot address
        /// </summary>
        /// <param name="addressIndex">the device address index</param>
        /// <param name="slotAddress">the slot address</param>
        /// <returns>the parameter specified if found, otherwise null</returns>
        public Parameter GetParameter(UInt32 addressIndex, UInt32 slotAddress)
        {
            // The requested slot address is replaced by its mapped address, if one exists, before
            // matching. The index and the address must both match.
            UInt32 address = GetMappedParameterAddress(slotAddress);
            foreach (Parameter parameter in Parameters)
            {
                if ((parameter.DeviceAddressIndex == addressIndex)
                && (parameter.SlotAddress == address))
                {
                    return parameter;
                }
            }
            return null;
        }

        /// <summary>
        /// Gets the parameter that matches the specified address index and slot address
        /// </summary>
        /// <param name="addressIndex">the device address index</param>
        /// <param name="menuId">the menu identifier</param>
        /// <returns>the parameter specified if found, otherwise null</returns>
        public Parameter GetParameter(UInt32 addressIndex, string menuId)
        {
            foreach (Parameter parameter in Parameters)
            {
                if ((parameter.DeviceAddressIndex == addressIndex)
                && (parameter.ID.Equals(menuId)))
                {
                    return parameter;
                }
            }
            return null;
        }

        /// <summary>
        /// Gets the display ID of the parameter
        /// </summary>
        /// <param name="_id">the display ID</param>
        public virtual void GetDisplayId(ref string _id)
        {
        }

        #endregion Functions

        #region Events

        /// <summary>
        /// Called to check if the parameter can be changed
        /// </summary>
        /// <param name="p">the parameter to check</param>
        /// <param name="ds">the data set to use with the value</param>
        /// <returns>true if the parameter can be changed</returns>
        protected virtual bool CanBeChangedHandler(Parameter p, ParameterDataSet ds)
        {
            return true;
        }

        /// <summary>
        /// Called when the specified parameter requests loading to or saving from a device
        /// </summary>
        /// <param name="p">the parameter</param>
        /// <param name="ds">the data set to use with the value</param>
        /// <param name="upload">true for saving to the device, false for loading from the device</param>
        protected virtual void ParameterIORequestHandler(Parameter p, ParameterDataSet ds, bool upload)
        {
            OnlineManager om = (BO.Kernel.Configuration.Parameters as Parameters).OnlineManager;
            
            ArrayList ar = new ArrayList();
            ar.Add(p);
            if(upload) // Upload from Parameter
            {
                // The transfer gets its own new id and is not waited on. Completion is left to the
                // online manager.
                om.Upload(Guid.NewGuid().ToString(), ar, ds, true);
            }
            else // Download to Instance (dataset)
            {
                om.Download(Guid.NewGuid().ToString(), ar, ds, true, false, true, false);
            }
            // Save requests raised by the instance data set are forwarded to the FDT container for
            // this DTM's system tag.
            InstanceDataSet.DataSetSaveRequestEvent -= new ParameterDataSet.DataSetSaveRequestDelegate(InstanceDataSetSaveRequest);
            InstanceDataSet.DataSetSaveRequestEvent += new ParameterDataSet.DataSetSaveRequestDelegate(InstanceDataSetSaveRequest);
        }

        /// <summary>
        /// Called when the IParameter requested an IO to or from the device, async process by events (used by PCS)
        /// </summary>
        /// <param name="par">the IParameter to read from</param>
        /// <param name="upload">true if from IParameter to device, otherwise from device to IParameter</param>
        private void IParameterDeviceIOHandler(Parameter par, bool upload)
        {
            if(BO.Kernel.State == DTMState.Online)
            {
                OnlineManager om = (BO.Kernel.Configuration.Parameters as Parameters).OnlineManager;
                om.UpDownloadFinishedEvent += OnOnlineManager_UpDownloadFinished;

                ArrayList ar = new ArrayList();
                ar.Add(par);

                // The fresh id is kept in a field so the finished handler can tell this transfer's
                // completion apart from other transfers on the same online manager.
                mUpDownloadGuid = Guid.NewGuid().ToString();
                if(upload)
                {
                    // Upload from Parameter
                    if (om.Upload(mUpDownloadGuid, ar, InstanceDataSet, true) != null)
                    {
                        // Waits only when Upload returned non-null. With a null result no finished
                        // event for this id is expected, so the call returns at once.
                        mAREvent.WaitOne();
                    }
                }
                else
                {
                    // Download to Instance (dataset)
                    if (par.ReadOnly)
                    {
                        // A read-only parameter is rejected before any transfer starts and before
                        // the finished handler would be waited on.
                        throw new DownloadFailedException("Parameter can't be downloaded, case its read-only.");
                    }
                    // Waits only when Download reports true. On false the caller continues without
                    // waiting.
                    if (om.Download(mUpDownloadGuid, ar, InstanceDataSet, false, false, true, false))
                    {
                        mAREvent.WaitOne();
                    }
                }
                InstanceDataSet.DataSetSaveRequestEvent -= new ParameterDataSet.DataSetSaveRequestDelegate(InstanceDataSetSaveRequest);
                InstanceDataSet.DataSetSaveRequestEvent += new ParameterDataSet.DataSetSaveRequestDelegate(InstanceDataSetSaveRequest);
            }
            else
            {
                // Transfers are only started while the kernel state is Online. In any other state
                // the caller gets an exception instead of a silent no-op.
                throw new NoConnectToDeviceException("No connection to device available, DTM isn't online!");
            }
        }

        /// <summary>
        /// Prepare the I/O by the online manager to or from the PCS
        /// </summary>
        private void OnOnlineManager_UpDownloadFinished(object sender, UpDownloadFinishedEventArgs e)
        {
            // Completions for other ids are ignored. For a match, the handler first unsubscribes,
            // then releases the waiting thread, then clears the id, so a later completion can't be
            // taken for this one.
            if(e.Uuid == mUpDownloadGuid)
            {
                (BO.Kernel.Configuration.Parameters as Parameters).OnlineManager.UpDownloadFinishedEvent -= OnOnlineManager_UpDownloadFinished;
                mAREvent.Set();
                mUpDownloadGuid = String.Empty;
            }
        }

        /// <summary>
        /// Called when a data set has been modified and a save operation is requested
        /// </summary>
        /// <param name="ds">the data set that requested a save operation</param>
        private void InstanceDataSetSaveRequest(ParameterDataSet ds)
        {
            BO.Kernel.IFdtContainer.SaveRequest(BO.Kernel.Systemtag);
        }
        #endregion Events

        #region Serialization

        /// <summary>
        /// Serializes the manager
        /// </summary>
        /// <returns>an XML string that contains all stored parameters</returns>
		internal string Serialize()
        {
			StringBuilder parms = new StringBuilder();
			parms.Append("<InstanceData>");
			
			parms.Append("<Parms>");
			foreach (Parameter parameter in Parameters)
			{
				// Only parameters marked HasToBeSaved are written. The others keep whatever value
				// the data set gives them after loading.
				if (parameter.HasToBeSaved)
				{
					ParameterValue value = InstanceDataSet.Read(parameter);
					parms.Append(value.Serialize());
				}
			}
			parms.Append("</Parms>");

			// INTERN
			OnSerialize(ref parms);

			parms.Append("</InstanceData>");
			
			// An invalid data set is only reported. The XML is still returned and saved as is.
			if (!InstanceDataSet.Check())
			{
				BO.Kernel.OnError(BO.Kernel.Localization.GetResString(Config.DefaultResource + "ERR_TEXT_PROJECT_SAVE_INVALID_PARAMS"));
			}

			return (parms.ToString());
		}

        /// <summary>
        /// Modifies the given string builder with the current state of the manager
        /// </summary>
        /// <param name="_sb">the string builder to use for the buffer</param>
        protected virtual void OnSerialize(ref StringBuilder _sb)
        {
            // does nothing
        }

        /// <summary>
        /// Deserializes a parameter string
        /// </summary>
        /// <param name="_parms">the parameter string to deserialize</param>
		internal void DeSerialize(string _parms)
		{
            try
            {
                XmlDocument doc = new XmlDocument();
                // With no resolver, the XML loader does not fetch external DTDs or entities while
                // parsing project data.
                doc.XmlResolver = null;
                doc.LoadXml(_parms);

                XmlNodeList nl = null;

                // INTERN look for old and new format in project file
                if (doc.SelectNodes("//InstanceData").Count == 0)
                {
                    // OLD format
                    nl = doc.SelectNodes("/Parms/P");
                }
                else
                {
                    // new format
                    nl = doc.SelectNodes("/InstanceData/Parms/P");
                }

                if (nl != null)
                {
                    // Restore values
                    for (int i = 1; i <= 2; i++)
                    {
                        foreach (XmlNode no in nl)
                        {
                            // A node that throws is reported with its inner text and skipped. The
                            // remaining nodes and the second pass still run.
                            try
                            {
                                // A null result means the saved entry matches no known parameter.
                                // Such entries are dropped without any report.
                                Parameter Parameter = GetParameterByXmlNode(no);
                                if (Parameter != null)
                                {
                                    ParameterValue value = InstanceDataSet.Read(Parameter);
                                    if (value != null)
                                    {
                                        value.DeSerialize(no);
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                BO.Kernel.OnError("Read Error parameter=" + no.InnerText + ":" + ex.Message);
                            }
                        }
                    }
                }

                OnDeSerialize(doc);
                // The data set is checked only after the subclass hook has run, so values restored
                // by OnDeSerialize are included in the check.
                if (!InstanceDataSet.Check())
                {
                    BO.Kernel.OnError(BO.Kernel.Localization.GetResString(Config.DefaultResource + "ERR_TEXT_PROJECT_LOAD_INVALID_PARAMS"));
                }
            }
            catch (Exception ex)
            {
                // Malformed XML, or any failure outside the per-node handling, is reported rather
                // than thrown. Values restored before the failure stay in the data set.
                BO.Kernel.OnError("Read Error:" + ex.Message);
            }
        }

        /// <summary>
        /// Gets the parameter that matches the saved parameter
        /// </summary>
        /// <param name="xmlNodeSavedParameter">the xml node that contains the saved parameter</param>
        /// <returns>the parameter mathcing the saved parameter information</returns>
	    private Parameter GetParameterByXmlNode(XmlNode xmlNodeSavedParameter)
	    {
		    Parameter parameter = null;
		    // The saved id is tried first, as a slot address within the saved device index. The
		    // name attribute "n" is used only when the id is missing, empty or resolves to
		    // nothing.
		    XmlAttribute xmlAttributeId = xmlNodeSavedParameter.Attributes["id"];
		    if (xmlAttributeId != null && xmlAttributeId.Value.Length > 0)
		    {
                // Entries without a deviceIndex attribute are looked up under device index 0.
                UInt32 deviceIndex = 0;
                XmlAttribute xmlAttributeDeviceIndex = xmlNodeSavedParameter.Attributes["deviceIndex"];
                if (xmlAttributeDeviceIndex != null)
                {
                    // This conversion is outside the local try. A non-numeric deviceIndex throws
                    // to the per-node catch in DeSerialize, so the name fallback is not tried for
                    // that node.
                    deviceIndex = Convert.ToUInt32(xmlAttributeDeviceIndex.Value);
                }
                UInt32 savedInternalId = 0;
                // A non-numeric or out-of-range id is swallowed here, so lookup falls through to
                // the name attribute.
                try
                {
                    savedInternalId = GetInternalId(xmlAttributeId);
                    parameter = GetParameter(deviceIndex, savedInternalId);
                }
                catch (Exception)
                {
                }
            }

            if (parameter == null)
            {
                XmlAttribute xmlAttributeMethodName = xmlNodeSavedParameter.Attributes["n"];
                if (xmlAttributeMethodName != null && xmlAttributeMethodName.Value.Length > 0)
                {
                    string savedParameterName = xmlAttributeMethodName.Value;
                    // The name is matched against parameter IDs across all devices, and the first
                    // match wins.
                    parameter = GetParameter(savedParameterName);
                }
            }

			return parameter;
		}

        /// <summary>
        /// Returns a valid UInt32 internal id from the given XmlAttribute.
        /// </summary>
        /// <param name="xmlAttributeInternalId">the xml attribute that contains the internal id</param>
        /// <returns>the internal id that was contained in the xml attribute</returns>
	    private UInt32 GetInternalId(XmlAttribute xmlAttributeInternalId)
	    {
		    if (xmlAttributeInternalId != null && xmlAttributeInternalId.Value.Length > 0)
		    {
			    // Throws for text that isn't an unsigned 32-bit number. An absent or empty
			    // attribute yields 0.
			    return Convert.ToUInt32(xmlAttributeInternalId.Value);
		    }
		    return 0;
	    }

        /// <summary>
        /// Called when the de-serialize operation is performed
        /// </summary>
        /// <param name="doc">the xml document that represents the state of the manager</param>
        protected virtual void OnDeSerialize(XmlDocument doc)
        {
            // does nothing
        }
        #endregion

        /// <summary>
        /// Compares the current parameter values with the default values
        /// </summary>
        /// <param name="defaultSetIndex">the index of the default value set</param>
        /// <returns>an integer array representing the slotadresses of the changed values</returns>
        public int[] CompareValues(int defaultSetIndex)
        {
            ArrayList changedValueAddresses = new ArrayList();

            if (Parameters.Count > 0)
            {
                for (int i = 0; i < Parameters.Count; i++)
                {
                    Parameter par = (Parameter)Parameters[i];
                    if (par != null)
                    {
                        ParameterValue val = InstanceDataSet.Read(par);
                        // Values are compared by their display text, not their raw values, against
                        // the default from the given default set.
                        if ((val != null) && (val.DisplayValue != val.GetDisplayValueFromValue(par.GetDefaultValue(defaultSetIndex))))
                        {
                            changedValueAddresses.Add(par);
                        }
                    }
                }

                if (changedValueAddresses.Count > 0)
                {
                    int[] ret = new int[changedValueAddresses.Count];
                    for (int j = 0; j < changedValueAddresses.Count; j++)
                    {
                        // The slot address is cast from UInt32 to int without a check. For
                        // example, 0x80000000 (2147483648) comes back as -2147483648.
                        ret[j] = (int)((Parameter)changedValueAddresses[j]).SlotAddress;
                    }
                    return ret;
                }
            }
            // When no value differs, the result is an empty array, never null.
            return new int[0];
        }

        #region IParameters Members

        int[] IParameters.CompareProjectValuesToDefault(int defaultSetIndex)
        {
            return CompareValues(defaultSetIndex);
        }

        IFunction IParameters.GetFunction(int deviceIndex, int internalId)
        {
            return GetParameterFunction(deviceIndex, internalId);
        }

        /// <summary>
        /// Gets a function for a parameter by its slot address
        /// </summary>
        /// <param name="deviceIndex">the device index</param>
        /// <param name="internalId">the internal identifier</param>
        /// <returns>the function specified</returns>
        protected virtual IFunction GetParameterFunction(int deviceIndex, int internalId)
        {
            return null;
        }

        IFunction IParameters.GetFunction(int internalId)
        {
            IBO BO = this.BO;
            // Calls without a device index are only answered when exactly one device index is
            // enabled. With none or several, they return null.
            if (BO.EnabledDeviceIndexes.Length == 1)
            {
                return GetParameterFunction(BO.EnabledDeviceIndexes[0], internalId);
            }
            return null;
        }

        IParameter IParameters.GetParameter(string id)
        {
            IBO BO = this.BO;
            if (BO.EnabledDeviceIndexes.Length == 1)
            {
                Parameter parameter = GetParameter(((uint)BO.EnabledDeviceIndexes[0]), id);
                if (parameter != null)
                {
                    return GetParameter(parameter);
                }
            }
            return null;
        }

        IParameter IParameters.GetParameter(int deviceIndex, string menuId)
        {
            Parameter parameter = GetParameter((uint)deviceIndex, menuId);
            if (parameter != null)
            {
                return GetParameter(parameter);
            }
            return null;
        }

        IParameter IParameters.GetParameter(int deviceIndex, int internalId)
        {
            Parameter parameter = GetParameter((uint)deviceIndex, (uint)internalId);
            if (parameter != null)
            {
                return GetParameter(parameter);
            }
            return null;
        }

        IParameter IParameters.GetParameter(int internalId)
        {
            IBO BO = this.BO;
            if (BO.EnabledDeviceIndexes.Length == 1)
            {
                Parameter parameter = GetParameter((uint)BO.EnabledDeviceIndexes[0], (uint)internalId);
                if (parameter != null)
                {
                    return GetParameter(parameter);
                }
            }
            return null;
        }

        /// <summary>
        /// Gets an indirect reference to a parameter
        /// </summary>
        /// <param name="parameter">the parameter to get the indirect reference for</param>
        /// <returns>the indirect reference of the parameter</returns>
        private IParameter GetParameter(Parameter parameter)
        {
            if (parameter != null)
            {
                ParameterValue val = InstanceDataSet.Read(parameter);
                if (val != null)
                {
                    // The value from the instance data set is attached to the shared Parameter
                    // object itself, so every holder of that parameter sees the latest attached
                    // value.
                    parameter.IParameterValue = val;
                    return parameter;
                }
            }
            return null;
        }



        IParameter[] IParameters.GetParameters()
        {
            // An empty manager yields null, not an empty array. An entry stays null when its
            // parameter has no value in the data set.
            if (Parameters.Count > 0)
            {
                IParameter[] ret = new IParameter[Parameters.Count];
                for (int i = 0; i < Parameters.Count; i++)
                {
                    Parameter pm = (Parameter)Parameters[i];
                    IParameter iPar = null;
                    if (pm != null)
                    {
                        ParameterValue val = InstanceDataSet.Read(pm);
                        if (val != null)
                        {
                            pm.IParameterValue = val;
                            iPar = pm;
                            if (iPar != null)
                            {
                                ret[i] = iPar;
                            }
                        }
                    }
                }
                return ret;
            }
            return null;
        }

        public string ConvertToDisplayValue(object rawValue, Unit unit, Parameter parameter, ParameterDataSet dataSet)
        {
            // NOTE: this hack is to display the right unit in the online mode
            if (parameter is ParameterNumber parameterNumber)
            {
                // Numbers are converted with the given unit. All other parameter types ignore the
                // unit.
                return parameterNumber.Convert(rawValue, dataSet, unit);
            }
            return parameter.Convert(rawValue, dataSet);
        }

        string IParameters2.GetPrintHtml(string project, string pumpName, string customerName, string customerPhone, string languageKey, bool showMinMaxRangeOfParameter)
        {
            return this.GetPrintHtml(project, pumpName, customerName, customerPhone, languageKey, showMinMaxRangeOfParameter);
        }

        string IParameters2.GetPrintHtml()
        {
            return this.GetPrintHtml();
        }

        string IParameters3.GetPrintHtml(ParameterAddressing[] paramAddresses, string project, string pumpName, string customerName, string customerPhone, string languageKey, bool showMinMaxRangeOfParameter)
        {
            // A null or empty address list yields this plain message in place of HTML.
            if( paramAddresses == null || paramAddresses.Length == 0)
                return "ParameterAddressing NULL or empty";

            return this.GetPrintHtml(paramAddresses, project, pumpName, customerName, customerPhone, languageKey, showMinMaxRangeOfParameter);
        }

        /// <summary>
        /// Creates the print html.
        /// </summary>
        /// <param name="project">The project.</param>
        /// <param name="pumpName">Name of the pump.</param>
        /// <param name="customerName">Name of the customer.</param>
        /// <param name="customerPhone">The customer phone.</param>
        /// <param name="languageKey">The language key.</param>
        /// <param name="showMinMaxRangeOfParameter">if set to <c>true</c> [show minimum maximum range of parameter].</param>
        /// <returns>
        /// The original html GetPrintHtml-method!
        /// </returns>
        protected abstract string GetPrintHtml(string project, string pumpName, string customerName, string customerPhone, string languageKey, bool showMinMaxRangeOfParameter);

        protected abstract string GetPrintHtml();

        /// <summary>
        /// Creates the print html.
        /// </summary>
        /// <param name="paramAddresses">The parameter addresses.</param>
        /// <param name="project">The project.</param>
        /// <param name="pumpName">Name of the pump.</param>
        /// <param name="customerName">Name of the customer.</param>
        /// <param name="customerPhone">The customer phone.</param>
        /// <param name="languageKey">The language key.</param>
        /// <param name="showMinMaxRangeOfParameter">if set to <c>true</c> [show minimum maximum range of parameter].</param>
        /// <returns></returns>
        protected abstract string GetPrintHtml(ParameterAddressing[] paramAddresses, string project, string pumpName, string customerName, string customerPhone, string languageKey, bool showMinMaxRangeOfParameter);

        IFunction[] IParameters4.GetFunctions()
        {
            IBO BO = this.BO;
            if (BO.EnabledDeviceIndexes.Length == 1)
            {
                return GetParameterFunctions(BO.EnabledDeviceIndexes[0]);
            }
            return null;
        }

        IFunction[] IParameters4.GetFunctions(int deviceIndex)
        {
            return GetParameterFunctions(deviceIndex);
        }

        private IFunction[] GetParameterFunctions(int deviceIndex)
        {
            ArrayList retList = new ArrayList();
            foreach (Parameter parameter in this.Parameters)
            {
                if (parameter.IsFunction)
                {
                    // The slot address is passed as the internal id. Parameters whose function
                    // lookup returns null are left out.
                    IFunction func = GetParameterFunction(deviceIndex, ((int)parameter.SlotAddress));
                    if (func != null)
                    {
                        retList.Add(func);
                    }
                }
            }
            // Returns null, not an empty array, when no function is found.
            if (retList.Count > 0)
            {
                return (IFunction[])retList.ToArray(typeof(IFunction));
            }
            return null;
        }

        string IParameters5.GetFailureText(int failureId)
        {
            IBO bo = BO;
            if (bo.EnabledDeviceIndexes.Length == 1)
            {
                return GetFailureTextByBusId(failureId, GetBusIdByDeviceIndex(bo.EnabledDeviceIndexes[0]));
            }
            return null;
        }

        string IParameters5.GetFailureText(int failureId, int busId)
        {
            return GetFailureTextByBusId(failureId, busId);
        }

        List<IParameterMenu> IParameters6.GetRootMenus(int deviceIndex)
        {
            List<IParameterMenu> rootMenus = new List<IParameterMenu>();
            if (Views != null)
            {
                // The root menus are the direct child groups of the view for this device index.
                ParameterView pv = Views[deviceIndex];
                if (pv.Group.Groups.Count > 0)
                {
                    foreach (ParameterGroup pg in pv.Group.Groups)
                    {
                        IParameterMenu pm = pg;
                        if (pm != null)
                        {
                            rootMenus.Add(pm);
                        }
                    }
                }
            }
            return rootMenus;
        }

        /// <summary>
        /// Gets the failure text by busId.
        /// </summary>
        /// <param name="failureId">The failure id.</param>
        /// <param name="busId">The bus id.</param>
        /// <returns>The text or null if id not found on device with fdtBusId</returns>
        private string GetFailureTextByBusId(int failureId, int busId)
        {
            string failureText = GetFailureText(failureId, busId);
            // A missing text is reported, but null or empty is still returned to the caller.
            if (string.IsNullOrEmpty(failureText))
            {
                BO.Kernel.OnError(string.Format("No failure-ID '{0}' found on the divice with bus-ID '{1}' ", failureId, busId));
            }
            return failureText;
        }

        /// <summary>
        /// Gets the bus identifier by device index.
        /// </summary>
        /// <param name="deviceIndex">Index of the device.</param>
        /// <returns>The busId of device</returns>
        protected virtual int GetBusIdByDeviceIndex(int deviceIndex)
        {
            // Without an override, the bus id is -1, and it is passed on unchanged to
            // GetFailureText.
            return -1;
        }

        /// <summary>
        /// Gets the failure text.
        /// </summary>
        /// <param name="failureId">The failure id.</param>
        /// <param name="busId">The bus id.</param>
        /// <returns>The failure text or null if id not found on device with fdtBusId</returns>
        protected virtual string GetFailureText(int failureId, int busId)
        {
            // to be changed in subclasses
            return null;
        }

        #endregion

    }
}
