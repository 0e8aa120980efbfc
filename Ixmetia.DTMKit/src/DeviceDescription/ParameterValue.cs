using System;
using System.Collections;
using System.Xml;
using Ixmetia.Common.Localization;
using Ixmetia.Common.Remoting;
using Ixmetia.DTMKit.Controls.Parameter;
using Ixmetia.DTMKit.Controls.Parameter.DerivedParameterControls;
using Ixmetia.DTMKit.Trace;
using Ixmetia.DTMKit.XML;

namespace Ixmetia.DTMKit.DeviceDescription
{
    /// <summary>
    /// The ParameterValue class represents the value of a parameter of a device DTM for a parameter that is
    /// relative to a specific situation (topology position or instance)
    /// </summary>
    /// 
    public class ParameterValue : RemotingObject
    {
        private bool mModified = false;
        /// <summary>
        /// Setting this flag also raises ValidityChanged on this value and on every global sibling,
        /// even when the flag keeps its old value.
        /// </summary>
        public bool Modified
        {
            get { return mModified; }
            set
            {
                // set the new value
                mModified = value;
                // raise a change event for the ChangeElement "ValidityChanged"
                // this will cause the parameters of the device instances to readjust
                // their values regarding the changed validity status.
                OnParameterChanged(new ParameterChangedEventArgs(ChangeElement.ValidityChanged, mParameterRef, Value));
                // update the modified property in all parameter values which are part of the same global parameter group
                foreach (Parameter siblingParameter in ParameterRef.GlobalSiblingParameters)
                {
                    // Each sibling's flag is written through the field, not the property, so this
                    // loop does not start again for the siblings of each sibling. The data set
                    // must hold a value for every sibling, or parameterValue is null here.
                    ParameterValue parameterValue = mDataSetRef.Read(siblingParameter);
                    parameterValue.mModified = value;
                    parameterValue.OnParameterChanged(new ParameterChangedEventArgs(ChangeElement.ValidityChanged, parameterValue.ParameterRef, parameterValue.Value));
                }
            }
        }

        /// <summary>
        /// All values are of type object. (FDT 1.2 specification reference table 5-4)
        /// </summary>
        private object mValue;

        public object Value
        {
            get { return mValue; }
        }

        private Parameter mParameterRef;

        public Parameter ParameterRef
        {
            get { return mParameterRef; }
            set { mParameterRef = value; }
        }




        private ParameterDataSet mDataSetRef;

        public ParameterDataSet DataSetRef
        {
            get { return mDataSetRef; }
            set { mDataSetRef = value; }
        }

        private bool mValid = true;

        /// <summary>
        /// An event is raised only when the flag really changes. Writing the same value twice does
        /// not notify the controls.
        /// </summary>
        public bool Valid
        {
            get { return mValid; }
            set
            {
                if (mValid != value)
                {
                    mValid = value;
                    // raise a parameter changed event if the validity status has changed
                    // so all dependent graphical controls can be refreshed.
                    OnParameterChanged(new ParameterChangedEventArgs(ChangeElement.ValidityChanged, mParameterRef, Value));
                }
            }
        }

        private bool mValueIsLower;
        public bool ValueIsLower
        {
            get
            {
                return mValueIsLower;
            }
        }
        private bool mValueIsHigher;
        public bool ValueIsHigher
        {
            get
            {
                return mValueIsHigher;
            }
        }


        /// <summary>
        /// The text comes from GetDisplayValueFromValue and is then handed to GetDisplayValueEvent,
        /// which may replace it, for example to add a unit. A null result from that handler becomes
        /// an empty string, so this property never returns null.
        /// </summary>
        public virtual string DisplayValue
        {
            get
            {
                string strTemp = "";
                strTemp = GetDisplayValueFromValue(Value);
                // raise the GetDisplayValueEvent so derived classes can modify the displayValue (ex. detailparameter with units)
                if (GetDisplayValueEvent != null)
                    strTemp = GetDisplayValueEvent(mParameterRef, strTemp.ToString());
                if (strTemp == null)
                    strTemp = "";
                return strTemp;
            }
            // hide the setter because the devicedtm should not be able to change a display value
            // the display value depends on the unit and can therefore not exist only once for a value.
        }

        /// <summary>
        /// This throws a FormatException when the display text is not numeric, for example an
        /// enumeration label.
        /// </summary>
        public double DisplayValueDouble
        {
            get { return Convert.ToDouble(DisplayValue); }
        }

        #region Events

        public delegate void ParameterChangedHandler(ParameterChangedEventArgs e);
        public event ParameterChangedHandler ParameterChangedEvent;

        // create a delegate so we can fire events when the partnerControl has changed
        public delegate void PartnerControlChangedDelegate(ParameterControl changedPartnerControl);
        public event PartnerControlChangedDelegate PartnerControlChanged;
        public delegate string GetDisplayValueDelegate(Parameter _p, string value);
        public event GetDisplayValueDelegate GetDisplayValueEvent;
        
        // create a delegate so a textbox control can tell his partner that no regular expression has matched
        public delegate void OnNoRegExMatchPartnerControlDelegate(ParameterTextControl partnerControl, string partnerTextBoxValue);
        public event OnNoRegExMatchPartnerControlDelegate OnNoRegExMatchPartnerControl;
        #endregion

        #region Contructors

        private readonly ILocalizationManager mLocalization;
        public ParameterValue(ILocalizationManager localization)
        {
            mLocalization = localization ?? throw new ArgumentNullException(nameof(localization));
        }
        /// <summary>
        /// The value starts at the parameter's default for index 0. No flags are set, so only a
        /// ValueChanged event is raised and the global siblings are left alone.
        /// </summary>
        public ParameterValue(ILocalizationManager localization, Parameter parameter, ParameterDataSet dataSetRef) : this(localization)
        {
            mParameterRef = parameter;
            mDataSetRef = dataSetRef;
            // the value is initialized with the default value of its parameter 
            SetValue(parameter.GetDefaultValue(0), false, false, false);
        }
        /// <summary>
        /// The text is parsed as a display value. Because mValue is still null at this point, a
        /// failed conversion leaves the value null.
        /// </summary>
        public ParameterValue(ILocalizationManager localization, Parameter parameter, ParameterDataSet dataSetRef, string strValue) : this(localization)
        {
            mParameterRef = parameter;
            mDataSetRef = dataSetRef;
            SetDisplayValue(strValue, false);
        }
        public ParameterValue(ILocalizationManager localization, Parameter parameter, ParameterDataSet dataSetRef, object objValue) : this(localization)
        {
            mParameterRef = parameter;
            mDataSetRef = dataSetRef;
            this.SetValue(objValue, false, false, false);
        }
        #endregion
        #region "OnSomethingChanged"-Methods

        /// <summary>
        /// This method may be fired by a parameters group to raise its own event.
        /// So other controls in other groups may handle this event and change.
        /// For example an enumeration parameter which depends on other values.
        /// </summary>
        /// <param name="e"></param>

        public void OnParameterChanged(ParameterChangedEventArgs e)
        {
            // The delegate is copied to a local first, so a handler that unsubscribes between the
            // null check and the call cannot cause a NullReferenceException. The same GUID tags
            // both log entries so the before and after records can be paired.
            ParameterChangedHandler temp = ParameterChangedEvent;
            if (temp != null)
            {
                string eventUUID = Guid.NewGuid().ToString();
                ParameterChangedEventLogger.BeforeParameterChangedEvent(eventUUID, this, e, 0,
                    temp.GetInvocationList());
                temp(e);
                ParameterChangedEventLogger.AfterParameterChangedEvent(eventUUID, this, e, 0);
            }
        }

        /// <summary>
        /// The args that are passed in are ignored. A new DependentParameterChanged event is raised
        /// with this value's own parameter and its current value.
        /// </summary>
        public void OnDependentparameterChanged(ParameterChangedEventArgs e)
        {
            ParameterChangedHandler temp = ParameterChangedEvent;
            if (temp != null)
            {
                ParameterChangedEventArgs args;
                args = new ParameterChangedEventArgs(ChangeElement.DependentParameterChanged, mParameterRef, mValue);
                temp(args);
            }
        }

        public void OnParameterEnumChanged(ParameterChangedEventArgs e)
        {
            string eventUUID = Guid.NewGuid().ToString();
            ParameterChangedEventLogger.EventHandlerStart(eventUUID, this, e);
            mParameterRef.OnParameterEnumChanged();
            ParameterChangedEventLogger.EventHandlerEnd(eventUUID, this, e);
        }



        /// <summary>
        /// This handler runs when another parameter has raised a change. It copies the new value
        /// only for plain value kinds and only when the event is about this parameter.
        /// InstanceValueChanged, DependentParameterChanged and ValidityChanged are left out, so
        /// re-raising InstanceValueChanged below cannot overwrite the value again.
        /// </summary>
        public void OnInstanceParameterChanged(ParameterChangedEventArgs e)
        {
            string eventUUID = Guid.NewGuid().ToString();
            ParameterChangedEventLogger.EventHandlerStart(eventUUID, this, e);
            // this method will be called when a ParameterChangedEvent has been fired by another parameter
            // an argument "by device reference" is necessary to update the device instances to the new value (only needed for single instances/nodes)
            mModified = false;
            // change the value if neccessary
            if (e.ChangedElement != ChangeElement.InstanceValueChanged && e.ChangedElement != ChangeElement.DependentParameterChanged && e.ChangedElement != ChangeElement.ValidityChanged)
            {
                if (e.Parameter == ParameterRef)
                {
                    mValue = e.NewValue;
                }
            }
            if (!mParameterRef.ReadOnly)
            {
                mValid = Check();
                if (!mValid)
                {
                    // One invalid value marks the whole data set invalid. This line never sets the
                    // data set back to valid.
                    mDataSetRef.Valid = false;
                }
            }
            // fire a new event for this group so the dependent controls will be able to react on the value change
            OnParameterChanged(new ParameterChangedEventArgs(ChangeElement.InstanceValueChanged, e.Parameter, mValue));
            ParameterChangedEventLogger.EventHandlerEnd(eventUUID, this, e);
        }

        public void OnUnitChanged(ParameterChangedEventArgs e)
        {
            string eventUUID = Guid.NewGuid().ToString();
            ParameterChangedEventLogger.EventHandlerStart(eventUUID, this, e);
            OnParameterChanged(new ParameterChangedEventArgs(ChangeElement.UnitChanged, e.Parameter, e.NewValue));
            ParameterChangedEventLogger.EventHandlerEnd(eventUUID, this, e);
        }

        #endregion
        #region Set- and Getmethods for Values

        /// <summary>
        /// The value is stored directly and the value is marked modified. Global siblings are not
        /// updated.
        /// </summary>
        public void SetBrotherValue(object objValue)
        {
            this.mValue = objValue;
            mModified = true;
            if (!mParameterRef.ReadOnly)
            {
                mValid = Check();
            }
            this.OnParameterChanged(new ParameterChangedEventArgs(ChangeElement.BrotherValueChanged, mParameterRef, mValue));
        }


        /// <summary>
        /// Sets the primary value of this parameter.
        /// </summary>
        /// <param name="objValue"		>The value to be set.</param>
        /// <param name="isUpload"		>If the value has been set by the Controller, this flag must be set to true,
        /// so the parameter are notified, that this parameter has been uploaded. If the flag is
        /// false, the parameter are raising a ParameterChanged-event.</param>
        /// <param name="updateGlobalSiblingParameterValues"	>If this flag is set to true, the global siblings of this		ParameterValue are updated. CAUTION: may run into a recursion!</param>
        /// <param name="changedByGlobalSiblingParameterValue"	>This flag is set to true, if a GlobalSiblingParameter has changed its value
        /// and just informed - via this PV - the other global sibling PVs.</param>
        public void SetValue(object objValue, bool isUpload, bool updateGlobalSiblingParameterValues, bool changedByGlobalSiblingParameterValue)
        {
            // Event kinds: an upload raises UploadValueChanged. A change from a sibling raises
            // GlobalSiblingValueChanged. Anything else raises ValueChanged. Validity is checked
            // again only for uploads and sibling changes, and only when the parameter is not
            // read-only.
            mValue = objValue;
            if (isUpload)
            {
                // only check the validity and raise an event if the parameter is editable by the dtm user.
                if (!mParameterRef.ReadOnly)
                    mValid = Check();
                OnParameterChanged(new ParameterChangedEventArgs(ChangeElement.UploadValueChanged, mParameterRef, mValue));

            }
            if (!isUpload && !changedByGlobalSiblingParameterValue)
            {
                OnParameterChanged(new ParameterChangedEventArgs(ChangeElement.ValueChanged, mParameterRef, mValue));
            }

            // if the value is changed by this parameter value because it is part of a global sibling group
            // the ParameterValue must raise a GlobalSiblingValueChanged event and set it's valid flag.
            if (changedByGlobalSiblingParameterValue)
            {
                // only check the validity and raise an event if the parameter is editable by the dtm user.
                if (!mParameterRef.ReadOnly)
                    mValid = Check();
                OnParameterChanged(new ParameterChangedEventArgs(ChangeElement.GlobalSiblingValueChanged, mParameterRef, mValue));
            }
            // Each sibling is called with updateGlobalSiblingParameterValues false and
            // changedByGlobalSiblingParameterValue true, so it does not spread the change further.
            // Passing true here would recurse between the siblings.
            if (updateGlobalSiblingParameterValues)
            {
                foreach (Parameter siblingParameter in ParameterRef.GlobalSiblingParameters)
                {
                    ParameterValue parameterValue = mDataSetRef.Read(siblingParameter);

                    parameterValue.SetValue(objValue, false, false, true);       // OnParameterChanged() will be called
                }
            }
        }

        /// <summary>
        /// This overload skips validation and siblings, and always raises
        /// ValueOfHintParameterChanged.
        /// </summary>
        public void SetValue(object objValue)
        {
            mValue = objValue;
            OnParameterChanged(new ParameterChangedEventArgs(ChangeElement.ValueOfHintParameterChanged, mParameterRef, mValue));
        }

        /// <summary>
        /// Siblings are always updated here. If the text cannot be converted, the old value is
        /// written again and the events still fire.
        /// </summary>
        public void SetDisplayValue(string strDisplayValue, bool isUpload)
        {
            object objValue = GetValueFromDisplayValue(strDisplayValue);
            SetValue(objValue, isUpload, true, false);
        }

        /// <summary>
        /// The result starts as the current value, so text that matches no enumeration label, or
        /// that fails to convert, leaves the value unchanged. Enumeration labels are matched by
        /// exact, case-sensitive comparison with the localized text.
        /// </summary>
        private object GetValueFromDisplayValue(string strDisplayValue)
        {
            // initialize to old value for the case conversion will not be possible.
            object objValue = mValue;

            if (mParameterRef.Enum != null && mParameterRef is ParameterNumber)
            {
                //Enums
                foreach (long key in mParameterRef.Enum.Keys)
                {
                    if (mParameterRef.Enum[key].Text.Value.Equals(strDisplayValue))
                    {
                        objValue = key;
                        break;
                    }
                }
            }
            else
            {
                try
                {
                    objValue = mParameterRef.Convert(strDisplayValue, DataSetRef);
                }
                catch (Exception convertException)
                {
                    string convertMsg = string.Format(
                        "Error on converting the display value '{0}' for parameter '{1}'({2}). The old value '{3}' will not be changed.",
                        strDisplayValue, mParameterRef.ID, mParameterRef.SlotAddress.ToString("x"), mValue);
                    var errorLogger = KitLogger.GetErrorLogger();
                    errorLogger.Error(convertMsg, convertException);
                }
            }
            return objValue;
        }

        /// <summary>
        /// If the parameter is not numeric, the error is logged and the display value in the active
        /// unit is returned instead. A null unit is logged but still passed on to Convert.
        /// </summary>
        public string GetDisplayValueFromUnit(object value, ParameterDataSet dataSet, Unit unit)
        {
            string strDisplValue;
            ParameterNumber parameterNumber;

            if (unit == null)
            {
                string errorMsg = "unit can not be null";
                var errorLogger = KitLogger.GetErrorLogger();
                errorLogger.Error(errorMsg);
            }

            strDisplValue = "";

            parameterNumber = mParameterRef as ParameterNumber;

            if (parameterNumber != null)
            {
                strDisplValue = parameterNumber.Convert(value, dataSet, unit);
            }
            else
            {
                string errorMsg = string.Format("This ParameterValue '{0}' has no unit.", mParameterRef.SlotAddress.ToString("x"));
                var errorLogger = KitLogger.GetErrorLogger();
                errorLogger.Error(errorMsg);
                strDisplValue = DisplayValue;
            }

            return strDisplValue;
        }

        /// <summary>
        /// For an enumeration, a value that is not a key, or cannot be converted to long, gives a
        /// localized "not in enumeration" message instead of throwing.
        /// </summary>
        public string GetDisplayValueFromValue(object value)
        {
            string strTemp = "";
            // Enums
            if (mParameterRef.Enum != null && mParameterRef is ParameterNumber)
            {
                try
                {
                    long lValue = Convert.ToInt64(value);
                    strTemp = mParameterRef.Enum[lValue].Text.Value;
                }
                catch (Exception)
                {
                    strTemp = mLocalization.GetResString(Config.DefaultResource + "ERR_TEXT_NOT_IN_ENUMERATION", Convert.ToString(value));
                }
            }
            else
                strTemp = mParameterRef.Convert(value, mDataSetRef);
            return strTemp;
        }
        #endregion

        #region "Validation"

        public bool Check()
        {
            string strInfo = "";
            return Check(ref strInfo);
        }

        public bool Check(ref string info)
        {
            mValueIsLower = false;
            mValueIsHigher = false;
            return Check(Value, ref info, ref mValueIsLower, ref mValueIsHigher);
        }

        /// <summary>
        /// Parameters that do not have to be saved always pass. For enumerations, only the keys
        /// available in the current data set are accepted. Numbers are compared as display values
        /// against the display limits. String length is counted on the display text of the value
        /// argument.
        /// </summary>
        private bool Check(object value, ref string info, ref bool valueIsLower, ref bool valueIsHigher)
        {
            if (mParameterRef != null)
            {
                if (!mParameterRef.HasToBeSaved)
                    return true;
                ParameterNumber parameterNumber = mParameterRef as ParameterNumber;
                if (parameterNumber != null)
                {
                    if (parameterNumber.Enum != null)
                    {
                        ArrayList availableKeys =
                            new ArrayList(parameterNumber.Enum.GetAvailableKeys(mDataSetRef));

                        if (availableKeys.Contains(Convert.ToInt64(value)))
                        {
                            return true;
                        }
                        else
                        {
                            info = info + mLocalization.GetResString(Config.DefaultResource + "ERR_TEXT_NOT_IN_ENUMERATION", value.ToString());
                            return false;
                        }
                    }
                    // parameter is no enum
                    else
                    {
                        // conversion will throw a FormatException if gracefully
                        Convert.ToDouble(mDataSetRef.Read(parameterNumber).Value);

                        // get the right double or datetime value
                        double newRequsiteDouble = Convert.ToDouble(value);
                        string displayValue = GetDisplayValueFromValue(newRequsiteDouble);
                        // check min max
                        if (parameterNumber.HasMinimum)
                        {
                            string min = parameterNumber.GetMinimumAsDisplayValue(mDataSetRef);
                            try
                            {
                                // If the limit texts are not numbers, they are compared as dates.
                                // When the text is neither a number nor a date, the exception
                                // escapes Check.
                                valueIsLower = Convert.ToDouble(displayValue) < Convert.ToDouble(min);
                            }
                            catch (FormatException)
                            {
                                // if the string is not a number it must be a datetime
                                valueIsLower = Convert.ToDateTime(displayValue) < Convert.ToDateTime(min);
                            }
                            if (valueIsLower)
                            {
                                info = info + string.Format("{0}<{1}", displayValue, min);
                            }
                        }
                        if (parameterNumber.HasMaximum)
                        {
                            string max = parameterNumber.GetMaximumAsDisplayValue(mDataSetRef);
                            try
                            {
                                valueIsHigher = Convert.ToDouble(displayValue) > Convert.ToDouble(max);
                            }
                            catch (Exception)
                            {
                                // if the string is not a number it must be a datetime
                                valueIsHigher = Convert.ToDateTime(displayValue) > Convert.ToDateTime(max);
                            }
                            if (valueIsHigher)
                            {
                                info = info + string.Format("{0}>{1}", displayValue, max);
                            }
                        }
                        // Messages are appended to info, so one call can report both a minimum and
                        // a maximum violation.
                        return !(valueIsLower || valueIsHigher);

                    }

                }
                else
                {
                    ParameterString parameterString = mParameterRef as ParameterString;
                    if (parameterString != null)
                        if (parameterString.MaxCharacterCount < GetDisplayValueFromValue(value).Length)
                        {
                            info = info + string.Format("{0}>{1}", GetDisplayValueFromValue(value), parameterString.MaxCharacterCount);
                            return false;
                        }

                }

            }
            return true;
        }
        #endregion

        #region Serialization and Persistence

        /// <summary>
        /// The fields are copied directly, so cloning raises no events. The value object is shared,
        /// not copied.
        /// </summary>
        public ParameterValue Clone(ParameterDataSet newDataSetRef)
        {
            ParameterValue cloneValue = new ParameterValue(mLocalization)
            {
                ParameterRef = this.ParameterRef,
                DataSetRef = newDataSetRef,
                mValid = this.Valid,
                mModified = this.Modified,
                mValue = this.Value
            };
            return cloneValue;
        }

        /// <summary>
        /// This writes one &lt;P&gt; element: n=ID, deviceIndex, id=slot address, v=display text,
        /// unitId=active unit or empty, and valid. The v and unitId texts go through
        /// Util.AddString. The other attributes are appended as they are.
        /// </summary>
        internal string Serialize()
        {
            System.Text.StringBuilder strParmRet = new System.Text.StringBuilder("");
            strParmRet.Append("<P n=\"");
            strParmRet.Append(mParameterRef.ID);
            strParmRet.Append("\" deviceIndex=\"");
            strParmRet.Append(mParameterRef.DeviceAddressIndex.ToString());
            strParmRet.Append("\" id=\"");
            strParmRet.Append(mParameterRef.SlotAddress.ToString());
            strParmRet.Append("\" v=\"");
            DTMKit.XML.Util.AddString(strParmRet, mParameterRef.Convert(Value, DataSetRef));
            strParmRet.Append("\" unitId=\"");
            string unitId = GetUnitId(mParameterRef, mDataSetRef);
            DTMKit.XML.Util.AddString(strParmRet, unitId);
            strParmRet.Append("\" valid=\"");
            strParmRet.Append(Valid.ToString());
            strParmRet.Append("\" />");
            return strParmRet.ToString();

        }

        private string GetUnitId(Parameter parameter, ParameterDataSet dataSet)
        {
            if (parameter != null)
            {
                ParameterNumber paraNumb = parameter as ParameterNumber;
                if (paraNumb != null && paraNumb.Dimension != null)
                {
                    Unit unit = paraNumb.Dimension.GetActiveUnit(dataSet);
                    if (unit != null)
                    {
                        return unit.ID;
                    }
                }
            }
            return "";
        }

        /// <summary>
        /// Conversion is tried through SetDisplayValue first. If an enumeration label still does
        /// not match, the text is compared with the label in every language, so a file saved under
        /// a different UI language can still be restored.
        /// </summary>
        private void DeserializeStringValue(XmlNode xmlNodeSavedParameter)
        {
            string newDisplayValue = xmlNodeSavedParameter.Attributes["v"].Value;
            if (!DisplayValue.Equals(newDisplayValue))
            {
                SetDisplayValue(newDisplayValue, true);
                if (mParameterRef.Enum != null)
                {
                    if (!DisplayValue.Equals(newDisplayValue))
                    {
                        // kick out all chars which might be unsolved by a regular expression
                        foreach (long key in mParameterRef.Enum.Keys)
                        {
                            Ixmetia.Common.Localization.String str = mParameterRef.Enum[key].Text;

                            foreach (string keyStr in str.Values.Keys)
                            {
                                if (str.Values[keyStr].Equals(newDisplayValue))
                                {
                                    SetValue(key, true, false, false);

                                    return;
                                }
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// The result is -1 for a non-numeric parameter without an enumeration. A conversion error
        /// is logged and thrown again.
        /// </summary>
        private double GetUnscaledValue(XmlNode xmlNodeSavedParameter)
        {
            double d = -1;//Fail
            try
            {
                string newDisplayValue = xmlNodeSavedParameter.Attributes["v"].Value;
                // double check since DD and DTMs might be different
                if (mParameterRef.Enum == null)
                {
                    ParameterNumber parameterNumber = mParameterRef as ParameterNumber;
                    if (parameterNumber != null)
                    {
                        // When a unitId is stored, the text is read in that unit. Otherwise it is
                        // read in the active unit.
                        if (ConstainsUnitIdAttribute(xmlNodeSavedParameter))
                        {
                            Unit unit = GetUnit(xmlNodeSavedParameter);
                            return Convert.ToDouble(parameterNumber.Convert(newDisplayValue, DataSetRef, unit));
                        }
                        else
                        {
                            return Convert.ToDouble(parameterNumber.Convert(newDisplayValue, DataSetRef));
                        }
                    }
                }
                else
                {
                    // For an enumeration, v holds the key as text, not the label.
                    return Convert.ToDouble(newDisplayValue);
                }
            }
            catch (Exception eConvert)
            {
                var errorLogger = KitLogger.GetErrorLogger();
                errorLogger.Error(eConvert.Message, eConvert);
                throw;
            }
            return d;
        }

        private Boolean ConstainsUnitIdAttribute(XmlNode xmlNodeSavedParameter)
        {
            return xmlNodeSavedParameter.Attributes["unitId"] != null;
        }

        /// <summary>
        /// Validity is restored first, through the property, so a change raises ValidityChanged
        /// before the value is restored. The value is set as an upload only when it differs, to
        /// avoid needless events.
        /// </summary>
        public void DeSerialize(XmlNode xmlNodeSavedParameter)
        {
            Valid = GetValidity(xmlNodeSavedParameter);
            if (!ParameterDataTypeUtil.IsStringOrPackedString(ParameterRef.DeviceDataType))
            {
                try
                {
                    // check NumericParameter for double values.  
                    double newUnscaledValue = GetUnscaledValue(xmlNodeSavedParameter);
                    double currentValue = Convert.ToDouble(Value);
                    if (newUnscaledValue != currentValue)
                    {
                        SetValue(newUnscaledValue, true, false, false);
                    }
                }
                catch (Exception eConvert)
                {
                    var errorLogger = KitLogger.GetErrorLogger();
                    errorLogger.Error(eConvert.Message, eConvert);
                }
            }
            else if (ParameterDataTypeUtil.IsStringOrPackedString(ParameterRef.DeviceDataType))
            {
                DeserializeStringValue(xmlNodeSavedParameter);
            }
            else
            {
                string strInfo = string.Format(
                    "Error on deserializing parameter '{0}'. The datatype '{1}' of this parameter is not deserializable.",
                    ParameterRef.SlotAddress.ToString("x"), ParameterRef.DeviceDataType.ToString());
                var errorLogger = KitLogger.GetErrorLogger();
                errorLogger.Error(strInfo);
            }
        }

        private Unit GetUnit(XmlNode xmlNodeSavedParameter)
        {

            string unitId = GetUnitId(xmlNodeSavedParameter);
            if (unitId != null && unitId.Length > 0)
            {
                if (mParameterRef != null)
                {
                    ParameterNumber parameterNumber = mParameterRef as ParameterNumber;
                    if (parameterNumber != null && parameterNumber.Dimension != null)
                    {
                        return parameterNumber.Dimension.GetUnit(unitId);
                    }
                }
            }

            return null;
        }

        private string GetUnitId(XmlNode xmlNodeSavedParameter)
        {
            string unitId = "";
            XmlAttribute unitIdAttribute = xmlNodeSavedParameter.Attributes["unitId"];
            if (unitIdAttribute != null)
            {
                unitId = unitIdAttribute.Value;
            }
            return unitId;
        }

        /// <summary>
        /// A missing valid attribute counts as valid. Text other than True or False throws a
        /// FormatException.
        /// </summary>
        private bool GetValidity(XmlNode xmlNodeSavedParameter)
        {
            XmlAttribute xa = xmlNodeSavedParameter.Attributes["valid"];
            // if there is no valid attribute for this parameter the parameter must be valid
            return xa == null || Convert.ToBoolean(xa.Value);
        }

        #endregion

        #region methods for remote control

        public bool CheckValidityForRemote(string displayValue, out string info)
        {
            // 1. evaluate using Convert(displayValue, mDataSet) to get a double value
            object objValue = GetValueFromDisplayValue(displayValue);
            // 2. Parameter.Check() to verify if the resulting value is within parameter's constraints
            info = null;
            bool valueIsLower = false;
            bool valueIsHigher = false;
            return Check(objValue, ref info, ref valueIsLower, ref valueIsHigher);
        }

        /// <summary>
        /// An unknown unit, or a parameter that is not numeric, is reported as valid with info set
        /// to null. A numeric parameter without a Dimension throws.
        /// </summary>
        public bool CheckValidityForRemote(string displayValue, string unitId, out string info)
        {
            bool valid = true;
            info = null;
            ParameterNumber parameterNumber = mParameterRef as ParameterNumber;
            if (parameterNumber != null)
            {
                Unit unit = parameterNumber.Dimension.GetUnit(unitId);
                if (unit != null)
                {
                    object doubleValue = parameterNumber.Convert(displayValue, DataSetRef, unit);
                    bool valueIsLower = false;
                    bool valueIsHigher = false;
                    valid = Check(doubleValue, ref info, ref valueIsLower, ref valueIsHigher);
                }
            }

            return valid;
        }

        public double GetDisplayValueByUnitForRemote(string unitId)
        {
            return GetValueFromUnit(false, false, false, Value, unitId);
        }

        public double GetHighLimitByUnitForRemote(string unitId)
        {
            return GetValueFromUnit(true, false, false, "0", unitId);
        }

        public double GetLowLimitByUnitForRemote(string unitId)
        {
            return GetValueFromUnit(false, true, false, "0", unitId);
        }

        /// <summary>
        /// The value is converted from the given unit into the active unit, then stored as an
        /// upload with siblings updated.
        /// </summary>
        public void SetDisplayValueByUnitForRemote(string unitId, string displayValue)
        {
            string value =
                Convert.ToString(GetValueFromUnit(false, false, true, displayValue, unitId));
            SetDisplayValue(value, true);
        }

        /// <summary>
        /// This returns the value or a limit expressed in the given unit. For a new display value,
        /// the text is parsed in the given unit and then formatted in the active unit. If the
        /// active unit is null, objValue stays null. If the unit is unknown, or the parameter is
        /// not numeric, the current DisplayValue is returned.
        /// </summary>
        private double GetValueFromUnit(bool isMaxValue, bool isMinValue, bool isNewDisplayValue, object paramValue,
            string unitId)
        {
            object objValue = null;
            ParameterNumber parameterNumber = mParameterRef as ParameterNumber;
            if (parameterNumber != null)
            {
                Unit unit = parameterNumber.Dimension.GetUnit(unitId);
                if (unit != null)
                {
                    if (isMaxValue)
                    {
                        objValue = parameterNumber.GetMaximum(DataSetRef);
                    }
                    else if (isMinValue)
                    {
                        objValue = parameterNumber.GetMinimum(DataSetRef);
                    }
                    else if (isNewDisplayValue)
                    {
                        Unit activeUnit = parameterNumber.Dimension.GetActiveUnit(DataSetRef);
                        if (activeUnit != null)
                        {
                            objValue = parameterNumber.Convert((string)paramValue, DataSetRef, unit); // 3. new Unit has to be used
                            unit = activeUnit;
                        }
                    }
                    else
                    {
                        objValue = paramValue;
                    }

                    string displayValue = GetDisplayValueFromUnit(objValue, DataSetRef, unit);

                    return Convert.ToDouble(displayValue);
                }
            }
            return Convert.ToDouble(DisplayValue);
        }

        /// <summary>
        /// only the partner of the changedParameterControl have to be informed that own changedParameterControl's value has been changed
        /// </summary>
        /// <param name="changedParameterControl"></param>
        public void RaisePartnerControlChangedEvent(ParameterControl changedParameterControl)
        {
            if (PartnerControlChanged != null)
            {
                PartnerControlChanged(changedParameterControl);
            }
        }

        /// <summary>
        /// if the textbox could not find a matching regular expression to its partner the parameterpartnervalue VisibilityHelper will be informed
        /// by raising this event. Thereupon the partnercontrol will be invisible.
        /// </summary>
        /// <param name="parameterTextControl"></param>
        /// <param name="partnerTextBoxValue"></param>
        public void RaiseOnNoRegExMatchPartnerControlEvent(ParameterTextControl parameterTextControl, string partnerTextBoxValue)
        {
            if (OnNoRegExMatchPartnerControl != null)
            {
                OnNoRegExMatchPartnerControl(parameterTextControl, partnerTextBoxValue);
            }
        }
        #endregion
    }

    // this is a helper class for passing a value from one partnercontrol to another partnercontrol
    [Serializable()]
    public class ParameterChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Each event's ChangeTime is the local time at which it was built.
        /// </summary>
        private Parameter mParameter;
        private ChangeElement mElementChanged;
        private object mNewValue;
        private DateTime mChangeTime;

        public Parameter Parameter
        {
            get { return mParameter; }
            private set { mParameter = value; }
        }
        public ChangeElement ChangedElement
        {
            get { return mElementChanged; }
            private set { mElementChanged = value; }
        }
        public object NewValue
        {
            get { return mNewValue; }
            private set { mNewValue = value; }
        }
        public DateTime ChangeTime
        {
            get { return mChangeTime; }
            private set { mChangeTime = value; }
        }
        public ParameterChangedEventArgs(ChangeElement changedElement, Parameter parameter, object newValue)
        {
            mElementChanged = changedElement;
            this.mParameter = parameter;
            mNewValue = newValue;
            mChangeTime = DateTime.Now;
        }
    }
}
