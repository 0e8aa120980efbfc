using System;
using System.Globalization;


using Ixmetia.Common.Localization;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.DTMKit.Trace;
using String = System.String;

namespace DRASATOR.DTMLib.Parameter
{
    /// <summary>
    /// Adds a linear parameter scaling (Factor, Offset) on top of the unit scaling, so a stored
    /// device value becomes a displayed value in two affine steps.
    /// </summary>
    public class FactorValueParameter : ValueParameter
    {


        public static readonly double DEFAULT_UNIT_FACTOR = 1;
        public static readonly int DEFAULT_UNIT_OFFSET = 0;
 
        private double mFactor = 1;
        private int mFormat;
        private int mOffset;

        public FactorValueParameter(ILocalizationManager localization)
            : base(localization)
        {
        }

        public FactorValueParameter(ILocalizationManager localization, Dependency dependency)
            : base(localization, dependency)
        {
        }

        public int Format
        {
            get { return mFormat; }
            set { mFormat = value; }
        }

        public double Factor
        {
            get { return mFactor; }
            set { mFactor = value; }
        }

        public int Offset
        {
            get { return mOffset; }
            set { mOffset = value; }
        }


        /// <summary>
        /// Device value to display text. Example: raw 250, Factor 0.1, Offset 0, unit factor 1.8,
        /// unit offset 32, format 1 gives 250*0.1=25, 25*1.8+32=77, shown as "77.0".
        /// </summary>
        protected override string OnConvert(object o, ParameterDataSet ds, Unit unit)
        {
            // Without a unit the unit step is the identity (factor 1, offset 0) and the
            // parameter's own Format sets the precision.
            double factor = DEFAULT_UNIT_FACTOR; // multiplicative factor of a unit
            int format = Format; //precision of presented parameter content
            int offset = DEFAULT_UNIT_OFFSET; // additive factor of a unit          
            double parameterFactor = Factor; //multiplicative factor of a parameter
            int parameterOffset = Offset; //additve factor of a parameter

            if (unit != null)
            {
                factor = unit.Factor;
                // A unit's Format replaces the parameter's Format, so the decimals follow the
                // selected unit.
                format = unit.Format;
                offset = unit.Offset;
            }

            try
            {
                //convert value with parameterFactor, parameterOffset
                double devValue = System.Convert.ToDouble(o) * parameterFactor + parameterOffset;
                //convert value with unitIndex, unitOffset
                double userValue = devValue * factor + offset;

                double factorUserValue = Math.Round(userValue, format);
                String formtastr = "0.";
                // Builds "0." followed by one zero per decimal, e.g. format 2 gives "0.00"; with
                // format 0 the pattern is "0." and the text has no decimals.
                formtastr = formtastr.PadRight(formtastr.Length + format, '0');
                return factorUserValue.ToString(formtastr);
            }
            catch (Exception)
            {
                throw;
            }

        }

        /// <summary>
        /// returns a device value. Remind the factors and offsets of the unit and the parameter.<br/>
        /// This method is used to convert the value the user inserts in a textbox into the
        /// value you need to send over the bus. The unit index is used to convert the
        /// value into the right unit.
        /// </summary>
        /// <param name="value">the user value</param>
        /// <param name="unit">index of the unit</param>
        protected override object OnConvert(string value, ParameterDataSet ds, Unit unit)
        {
            double factor = DEFAULT_UNIT_FACTOR;
            int offset = DEFAULT_UNIT_OFFSET;
            double parameterFactor = Factor;
            int parameterOffset = Offset;

            if (unit != null)
            {
                factor = unit.Factor;
                offset = unit.Offset;
            }

            // Both '.' and ',' become the current culture's separator, so "1.5" and "1,5" parse
            // alike; a text with thousands separators becomes ambiguous and may fail to parse.
            value = value.Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
            value = value.Replace(",", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);

            // Throws on empty or non-numeric text before any conversion; callers are expected to
            // have checked the input against GetRegularExpression.
            double d = double.Parse(value);

            // A parameter factor of 0 is treated as 1 so the division below cannot yield infinity.
            // The unit factor has no such guard and a zero unit factor gives infinity or NaN.
            if (parameterFactor == 0.0)
            {
                parameterFactor = 1;
            }

            try
            {
                // Example: user 77, unit offset 32, unit factor 1.8, parameter factor 0.1 gives
                // ((77-32)/1.8-0)/0.1 = 250.
                double v = (((d - offset) / factor) - parameterOffset) / parameterFactor;

                if (DeviceDataType != Ixmetia.ProtocolContract.ParameterDataType.Float)
                {
                    // Non-float device types take whole numbers; Math.Round uses banker's
                    // rounding, so 2.5 becomes 2.
                    v = Math.Round(v, 0); //0 decimal places
                }
                return System.Convert.ToDouble(v);
            }
            catch (Exception ex)
            {
                KitLogger.GetErrorLogger().Error(ex.Message, ex);
                throw;
            }
        }

        /// <summary>
        /// A user-selected unit of the dimension takes priority over the unit found by the base
        /// class.
        /// </summary>
        protected override Label GetAvailableUnit(ParameterDataSet editDataSet)
        {
            UserSelectionDimension userSelectionDimension = Dimension as UserSelectionDimension;

            if (userSelectionDimension != null && userSelectionDimension.CurrentActiveUserUnit != null)
            {
                UserSelectionUnit userSelectionUnit =
                    userSelectionDimension.CurrentActiveUserUnit;
                return new Label(Localization,
                                 userSelectionUnit.Label.Text.Value, "");
            }

            return base.GetAvailableUnit(editDataSet);
        }

        /// <summary>
        /// returns the regular expresion for the textbox of this Parameter.
        /// </summary>
        /// <param name="ds"></param>
        /// <returns>reg ex for parameter</returns>
        public override string GetRegularExpression(ParameterDataSet ds)
        {
            if (Dimension != null)
            {
                if (Dimension.ID == "absTime")
                {
                    // Time format in 24-h: hh:mm:ss
                    return @"\A(?(?=2)(2[0-3])|([0-1][0-9]))(:[0-5][0-9]){2}$";
                }
                // Case-insensitive, unlike the "absTime" check above.
                if (String.Compare(Dimension.ID, "timeSpan", true) == 0)
                {
                    // Time span in format: dddddd:mm
                    return @"\A([0-9]){6}(:[0-5][0-9])$";
                }
                Unit u = Dimension.GetActiveUnit(ds);

                if (u != null)
                {
                    if (u.Format != 0)
                    {
                        // Accepts an integer or up to Format decimals with ',' or '.', matching
                        // the separators the parse step accepts.
                        return @"(^-?[0-9]+$)|(^-?[0-9]+(\,|\.)[0-9]{1," + u.Format + "}$)";
                    }
                    else if (DeviceDataType == Ixmetia.ProtocolContract.ParameterDataType.Float)
                    {
                        return GetFloatRegExpresion(string.Empty);
                    }
                }
            }
            if (DeviceDataType == Ixmetia.ProtocolContract.ParameterDataType.Float)
            {
                string decimalPlaces = string.Empty;
                // A Format of 0 passes an empty decimals count to the float pattern.
                if (Format != 0)
                {
                    //double decimal places
                    decimalPlaces = Format.ToString();
                }

                return GetFloatRegExpresion(decimalPlaces);
            }
            else
            {
                return @"^-?[0-9]+$";
            }
        }
    }
}
