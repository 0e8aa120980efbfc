using System;
using System.Collections;
using Ixmetia.Common.Localization;
using Ixmetia.DTMKit.Trace;
using Ixmetia.IDTMKitRemote.Kernel;
using Ixmetia.ProtocolContract;
using String = System.String;

namespace Ixmetia.DTMKit.DeviceDescription
{
    ///-------------------------------------------------------------------------------------------------
    /// <summary>   The parameter number. </summary>
    ///-------------------------------------------------------------------------------------------------
    public abstract class ParameterNumber : Parameter
    {
        /// <summary>
        /// Fixed unit label, used whenever no unit parameter is linked or no data set is given. The
        /// constructor without a dependency creates it empty; the dependency constructor leaves it
        /// null.
        /// </summary>
        private Label mUnit;
        /// <summary>
        /// When set, the unit text is read from this parameter's display value in the active data
        /// set instead of the fixed label.
        /// </summary>
        private ParameterNumber mUnitParam;
        private Dimension mDimension;
        /// <summary>
        /// Parameters that use this one as their unit parameter; a non-empty list makes
        /// IsUnitParameter true.
        /// </summary>
        private ArrayList mUnitRefParams = new ArrayList();

        ///-------------------------------------------------------------------------------------------------
        /// <summary>
        /// Gets the unit.
        /// </summary>
        ///
        /// <param name="editDataSet">  Set the edit data belongs to. </param>
        ///
        /// <returns>   The unit. </returns>
        ///-------------------------------------------------------------------------------------------------
        public Label GetUnit(ParameterDataSet editDataSet)
        {
            return GetAvailableUnit(editDataSet);
        }

        ///-------------------------------------------------------------------------------------------------
        /// <summary>
        /// Gets the available unit.
        /// </summary>
        ///
        /// <param name="editDataSet">  Set that the value belongs to. </param>
        ///
        /// <returns>   The available unit. </returns>
        ///-------------------------------------------------------------------------------------------------
        protected virtual Label GetAvailableUnit(ParameterDataSet editDataSet)
        {
            // Both a data set and a linked unit parameter are needed to read the live unit;
            // otherwise the fixed label is returned, which may be null.
            if (editDataSet != null && mUnitParam != null)
            {
                // A new label is built on each call, so the result reflects the current value in
                // the data set. If Read returns null for the unit parameter, this throws.
                return new Label(this.Localization, editDataSet.Read(mUnitParam).DisplayValue);
            }
            else
                return mUnit;
        }

        ///-------------------------------------------------------------------------------------------------
        /// <summary>
        /// Sets a unit.
        /// </summary>
        ///
        /// <param name="unitLabel">    The unit label. </param>
        ///-------------------------------------------------------------------------------------------------
        public void SetUnit(Label unitLabel)
        {
            mUnit = unitLabel;
        }

        ///-------------------------------------------------------------------------------------------------
        /// <summary>
        /// Sets the unit.
        /// </summary>
        ///
        /// <param name="unitText"> The unit text. </param>
        /// <param name="unitHelp"> The unit help. </param>
        ///-------------------------------------------------------------------------------------------------
        public void SetUnit(string unitText, string unitHelp)
        {
            // Writes into the existing label, creating it first when the dependency constructor
            // left it null.
            if (mUnit == null)
                mUnit = new Label(this.Localization, "");
            mUnit.Text.Value = unitText;
            mUnit.Help.Value = unitHelp;
        }

        ///-------------------------------------------------------------------------------------------------
        /// <summary>   Gets or sets the unit parameter. </summary>
        ///
        /// <value> The unit parameter. </value>
        ///-------------------------------------------------------------------------------------------------
        public ParameterNumber UnitParam
        {
            get { return mUnitParam; }
            set { mUnitParam = value; }
        }
        /// <summary>
        /// Adds the unit parameter p
        /// </summary>
        /// <param name="p">the parameter</param>
        public void AddUnitParam(ParameterNumber p)
        {
            mUnitRefParams.Add(p);
        }
        /// <summary>
        /// Gets the unit ref params (list of parameters)
        /// </summary>
        public ArrayList UnitRefParams
        {
            get { return mUnitRefParams; }
        }
        /// <summary>
        /// Indicates if this parameter is the unit parameter of another parameter
        /// </summary>
        public bool IsUnitParameter
        {
            get { return mUnitRefParams.Count > 0; }
        }
        ///-------------------------------------------------------------------------------------------------
        /// <summary>   Gets or sets the dimension. </summary>
        ///
        /// <value> The dimension. </value>
        ///-------------------------------------------------------------------------------------------------
        public Dimension Dimension
        {
            get { return mDimension; }
            set { mDimension = value; }
        }

        /// <summary>
        /// A limit is either a fixed number (mMaximum) or a linked parameter whose current value is
        /// the limit. The linked parameter takes precedence when a data set is given.
        /// </summary>
        protected ParameterNumber mMaximumParam;
        protected double mMaximum = 0;
        /// <summary>
        /// Set by both SetMaximum and the MaximumParam setter, so assigning a null MaximumParam
        /// also clears a fixed maximum set earlier.
        /// </summary>
        protected bool mHasMaximum = false;

        protected ParameterNumber mMinimumParam;
        protected double mMinimum = 0;
        protected bool mHasMinimum = false;

        ///-------------------------------------------------------------------------------------------------
        /// <summary>   Gets or sets the maximum parameter. </summary>
        ///
        /// <value> The maximum parameter. </value>
        ///-------------------------------------------------------------------------------------------------
        public ParameterNumber MaximumParam
        {
            get
            {
                return mMaximumParam;
            }
            set
            {
                // Assigning null turns off the maximum entirely, even when SetMaximum supplied a
                // fixed value before.
                if (value != null)
                {
                    HasMaximum = true;
                }
                else
                {
                    HasMaximum = false;
                }
                mMaximumParam = value;
            }
        }
        ///-------------------------------------------------------------------------------------------------
        /// <summary>
        /// Gets the maximum.
        /// </summary>
        ///
        /// <param name="editDataSet">  Set that the value belongs to. </param>
        ///
        /// <returns>   The maximum. </returns>
        ///-------------------------------------------------------------------------------------------------
        public virtual double GetMaximum(ParameterDataSet editDataSet)
        {
            if (editDataSet != null && mMaximumParam != null && editDataSet.Read(mMaximumParam) != null)
            {
                // A non-numeric value is not guarded against and throws.
                return System.Convert.ToDouble(editDataSet.Read(mMaximumParam).Value);
            }
            else
            {
                // With no data set, or no value of the linked parameter in it, a linked maximum
                // falls back to mMaximum, which is 0 unless SetMaximum was called.
                return mMaximum;
            }
        }

        /// <summary>
        /// Gets the maximum as display value.
        /// </summary>
        /// <param name="dataSet">set that the value belongs to</param>
        /// <returns>the maximum as display value</returns>
        public string GetMaximumAsDisplayValue(ParameterDataSet dataSet)
        {
            // Stays empty when the linked parameter has no value object in the data set; the error
            // is only logged.
            String retVal = "";
            if (dataSet != null && mMaximumParam != null)
            {
                ParameterValue pVal = dataSet.Read(mMaximumParam);
                if (pVal != null)
                {
                    retVal = pVal.DisplayValue;
                }
                else
                {
                    string LOG_MSG = string.Format(
                        "Error on getting maximum display value: Could not find maximum parameter value object for parameter {0}.",
                        this.SlotAddress.ToString("x"));
                    KitLogger.GetErrorLogger().Error(LOG_MSG);

                }
            }
            else
            {
                // The fixed limit is formatted through Convert, so it appears in the active unit
                // of the dimension like a normal value.
                retVal = Convert(mMaximum, dataSet);
            }
            return retVal;
        }
        ///-------------------------------------------------------------------------------------------------
        /// <summary>
        /// Sets the maximum.
        /// </summary>
        ///
        /// <param name="val">  The value. </param>
        ///-------------------------------------------------------------------------------------------------
        public virtual void SetMaximum(double val)
        {
            mMaximum = val;
            HasMaximum = true;
        }

        ///-------------------------------------------------------------------------------------------------
        /// <summary>   Gets or sets a value indicating whether this object has maximum. </summary>
        ///
        /// <value> True if this object has maximum, false if not. </value>
        ///-------------------------------------------------------------------------------------------------
        public bool HasMaximum
        {
            get
            {
                return mHasMaximum;
            }
            set
            {
                mHasMaximum = value;
            }
        }
        ///-------------------------------------------------------------------------------------------------
        /// <summary>   Gets or sets the minimum parameter. </summary>
        ///
        /// <value> The minimum parameter. </value>
        ///-------------------------------------------------------------------------------------------------
        public ParameterNumber MinimumParam
        {
            get
            {
                return mMinimumParam;
            }
            set
            {
                // Assigning null turns off the minimum entirely, even when SetMinimum supplied a
                // fixed value before.
                if (value != null)
                {
                    HasMinimum = true;
                }
                else
                {
                    HasMinimum = false;
                }
                mMinimumParam = value;
            }
        }
        /// <summary>
        /// Gets the minimum.
        /// </summary>
        /// <param name="editDataSet">set that the value belongs to</param>
        /// <returns>the minimum</returns>
        public virtual double GetMinimum(ParameterDataSet editDataSet)
        {
            if (editDataSet != null && mMinimumParam != null && editDataSet.Read(mMinimumParam) != null)
            {
                // A non-numeric value is not guarded against and throws. Without a value of the
                // linked parameter, mMinimum is returned.
                return System.Convert.ToDouble(editDataSet.Read(mMinimumParam).Value);
            }
            else
            {
                return mMinimum;
            }
        }

        /// <summary>
        /// Gets the minimum as display value.
        /// </summary>
        /// <param name="dataSet">set that the value belongs to</param>
        /// <returns>the minimum as display value</returns>
        public string GetMinimumAsDisplayValue(ParameterDataSet dataSet)
        {
            // Stays empty when the linked parameter has no value object in the data set; the error
            // is only logged.
            String retVal = "";
            if (dataSet != null && mMinimumParam != null)
            {
                ParameterValue pVal = dataSet.Read(mMinimumParam);
                if (pVal != null)
                {
                    retVal = pVal.DisplayValue;
                }
                else
                {
                    string LOG_MSG = string.Format(
                        "Error on getting minimum display value: Could not find minimum parameter value object for parameter {0}.",
                        this.SlotAddress.ToString("x"));
                    KitLogger.GetErrorLogger().Error(LOG_MSG);

                }
            }
            else
            {
                retVal = Convert(mMinimum, dataSet);
            }
            return retVal;
        }

        /// <summary>
        /// Sets the minimum
        /// </summary>
        /// <param name="val">the minimum</param>
        public virtual void SetMinimum(double val)
        {
            mMinimum = val;
            HasMinimum = true;
        }

        ///-------------------------------------------------------------------------------------------------
        /// <summary>   Gets or sets a value indicating whether this object has minimum. </summary>
        ///
        /// <value> True if this object has minimum, false if not. </value>
        ///-------------------------------------------------------------------------------------------------
        public bool HasMinimum
        {
            get
            {
                return mHasMinimum;
            }
            set
            {
                mHasMinimum = value;
            }
        }
        /// <summary>
        /// Records a parameter whose minimum is given by this one, the reverse link of
        /// MinimumParam.
        /// </summary>
        public void AddMinimumParam(ParameterNumber p)
        {
            mMinimumRefParams.Add(p);
        }
        public bool IsMinimumParameter
        {
            get { return mMinimumRefParams.Count > 0; }
        }
        public void AddMaximumParam(ParameterNumber p)
        {
            mMaximumRefParams.Add(p);
        }
        public bool IsMaximumParameter
        {
            get { return mMaximumRefParams.Count > 0; }
        }
        /// <summary>
        /// Reverse links for limits, kept alongside mUnitRefParams. Duplicates are not filtered.
        /// </summary>
        private ArrayList mMinimumRefParams = new ArrayList();
        private ArrayList mMaximumRefParams = new ArrayList();
        ///-------------------------------------------------------------------------------------------------
        /// <summary>   Gets the minimum reference parameters. </summary>
        ///
        /// <value> A list of minimum reference parameters. </value>
        ///-------------------------------------------------------------------------------------------------
        public ArrayList MinimumRefParams
        {
            get { return mMinimumRefParams; }
        }
        public ArrayList MaximumRefParams
        {
            get { return mMaximumRefParams; }
        }
        /// <summary>
        /// default constructor
        /// </summary>
        /// <param name="localization">the localization manager</param>
        public ParameterNumber(ILocalizationManager localization)
            : base(localization)
        {
            // Only this constructor creates the fixed unit label.
            mUnit = new Label(this.Localization, "");
        }

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="localization">the localization manager</param>
        /// <param name="dependency">the dependency</param>
        public ParameterNumber(ILocalizationManager localization, Dependency dependency) : base(localization, dependency) { }

        protected override bool OnCopy(Parameter _other)
        {
            return true;
        }

        protected override int GetLengthInBytes()
        {
            // The byte size comes only from the device data type, so every numeric subtype of one
            // data type has the same length.
            return ParameterDataTypeUtil.GetParameterDataTypeByteSize(DeviceDataType);
        }

        protected override string OnConvert(object o, ParameterDataSet ds, Unit unit)
        {
            return o.ToString();
        }

        ///-------------------------------------------------------------------------------------------------
        /// <summary>
        /// Convert.
        /// </summary>
        ///
        /// <param name="val">  The value. </param>
        /// <param name="ds">   The parameter data set. </param>
        /// <param name="unit"> Unit to be converted to. </param>
        ///
        /// <returns>   A string. </returns>
        ///-------------------------------------------------------------------------------------------------
        public string Convert(object val, ParameterDataSet ds, Unit unit)
        {
            return ConvertToDisplayValueInternal(val, ds, unit);
        }

        /// <summary>
        /// With no dimension or no data set the unit stays null, and the value is formatted without
        /// unit conversion.
        /// </summary>
        public override string Convert(object val, ParameterDataSet ds)
        {
            Unit unit = null;
            if (Dimension != null && ds != null)
            {
                // The active unit depends on the data set, so the same raw value can display
                // differently per data set.
                unit = Dimension.GetActiveUnit(ds);
            }
            return ConvertToDisplayValueInternal(val, ds, unit);
        }

        public override object Convert(string val, ParameterDataSet ds)
        {
            Unit unit = null;
            if (Dimension != null && ds != null)
            {
                unit = Dimension.GetActiveUnit(ds);
            }
            return ConvertToValueInternal(val, ds, unit);
        }

        ///-------------------------------------------------------------------------------------------------
        /// <summary>
        /// Convert.
        /// </summary>
        ///
        /// <param name="val">  The value string. </param>
        /// <param name="ds">   The parameter data set. </param>
        /// <param name="unit"> The unit. </param>
        ///
        /// <returns>   An object. </returns>
        ///-------------------------------------------------------------------------------------------------
        public object Convert(string val, ParameterDataSet ds, Unit unit)
        {
            return ConvertToValueInternal(val, ds, unit);
        }

        protected override object OnConvert(string valuestr, ParameterDataSet ds, Unit unit)
        {
            // double.Parse uses the current culture; unparsable or null input gives null rather
            // than an exception.
            try { return double.Parse(valuestr); }
            catch { return null; }
        }

        protected override object GetDefaultValue()
        {
            return 0.0;
        }

        protected override bool HasHighLimit
        {
            get { return HasMaximum; }
        }

        protected override bool HasLowLimit
        {
            get { return HasMinimum; }
        }

        protected override double GetHighLimitDisplayValue(ParameterDataSet dataSet)
        {
            double max = GetMaximum(dataSet);
            return System.Convert.ToDouble(Convert(max, dataSet));
        }

        protected override double GetLowLimitDisplayValue(ParameterDataSet dataSet)
        {
            double min = GetMinimum(dataSet);
            return System.Convert.ToDouble(Convert(min, dataSet));
        }
        protected override string GetActiveUnitId(ParameterDataSet dataSet)
        {
            // GetActiveUnit is not checked for null here, unlike the null guards in UnitIds.
            if (Dimension != null)
                return Dimension.GetActiveUnit(dataSet).ID;
            return null;
        }
        protected override string[] UnitIds
        {
            get
            {
                if (Dimension != null)
                    if (Dimension.Units != null)
                        if (Dimension.Units.Keys != null)
                        {
                            // Builds one entry per key of Dimension.Units, in key enumeration
                            // order. Each value must be a Unit, or the cast throws.
                            string[] result = new string[Dimension.Units.Keys.Count];
                            int index = 0;
                            foreach (object unitId in Dimension.Units.Keys)
                            {
                                Unit u = (Unit)Dimension.Units[unitId];
                                result[index] = u.ID;
                                index++;
                            }
                            return result;
                        }
                // Null, not an empty array, when there is no dimension or unit table.
                return null;
            }
        }
        protected override ParameterType ParameterType
        {
            get
            {
                // A numeric parameter that has an enumeration is reported as ENUM.
                if (Enum != null)
                    return ParameterType.ENUM;
                return ParameterType.NUMBER;
            }
        }
        protected string GetFloatRegExpresion(string format)
        {
            // Accepts an optional minus sign, an integer part, and either ',' or '.' followed by 1
            // to format decimals. For example, with format "2", "-3,14" matches and "3.141" does
            // not. format is inserted unescaped as the upper quantifier bound.
            return @"(^-?[0-9]+$)|(^-?[0-9]+(\,|\.)[0-9]{1," + format + @"}$)";
        }



    }
}
