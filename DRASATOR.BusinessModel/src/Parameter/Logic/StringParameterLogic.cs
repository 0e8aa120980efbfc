using System;
using System.Globalization;
using System.Linq;
using DRASATOR.DeviceDescription;
using DRASATOR.DeviceDescription.DataObjectDescriptors;
using DRASATOR.DeviceDescription.Dependency;
using DRASATOR.DeviceDescription.ParameterDescriptors;
using Ixmetia.Common.Remoting;
using Ixmetia.DTMKit.Engine;

namespace DRASATOR.BusinessModel.Parameter.Logic
{
    /// <summary>
    /// string parameter type check
    /// </summary>
    public class StringParameterLogic : RemotingObject, IParameterLogic
    {
        private readonly IKernel mKernel;
        private readonly IParameterManager mParameterManager;

        /// <summary>
        /// Initializes a new instance of the <see cref="StringParameterLogic" /> class.
        /// </summary>
        /// <param name="kernel">The kernel.</param>
        /// <param name="parameterManager">The parameter manager.</param>
        public StringParameterLogic(IKernel kernel, IParameterManager parameterManager)
        {
            mKernel = kernel;
            mParameterManager = parameterManager;
        }

        #region IParameterLogic Members

        /// <summary>
        /// Converts the value to display value.
        /// Default: value == displayValue
        /// PRE: -
        /// POST: -
        /// </summary>
        /// <param name="dataSet">The data set.</param>
        /// <param name="parameterDescriptor">The parameter descriptor.</param>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        public string ConvertFromValueToDisplayValue(IParameterDataSet dataSet,
                                                     ParameterDescriptor parameterDescriptor,
                                                     object value)
        {
            // The unit-less overload forwards a null unit; string values are never unit-converted,
            // so the unit argument is ignored.
            return ConvertFromValueToDisplayValue(dataSet, parameterDescriptor, null, value);
        }

        public string ConvertFromValueToCultureInvariantDisplayValue(IParameterDataSet dataSet,
                                                     ParameterDescriptor parameterDescriptor,
                                                     object value)
        {
            // Uses the invariant culture so the text does not change with the user's locale; a
            // null value yields an empty string.
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Converts the value to display value.
        /// Default: value == displayValue
        /// PRE: -
        /// POST: -
        /// </summary>
        /// <param name="dataSet">The data set.</param>
        /// <param name="parameterDescriptor">The parameter descriptor.</param>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        public string ConvertFromValueToDisplayValue(IParameterDataSet dataSet, ParameterDescriptor parameterDescriptor, UnitDescriptor unit, object value)
        {
            // A null value becomes an empty string rather than null, so callers can bind the
            // result directly.
            return (value != null) ? value.ToString() : String.Empty;
           
        }


        /// <summary>
        /// Converts the display value to value.
        /// Default: value == displayValue
        /// PRE: -
        /// POST: -
        /// </summary>
        /// <param name="dataSet">The data set.</param>
        /// <param name="parameterDescriptor">The parameter descriptor.</param>
        /// <param name="displayValue">The display value.</param>
        /// <returns></returns>
        public object ConvertFromDisplayValueToValue(IParameterDataSet dataSet, ParameterDescriptor parameterDescriptor, string displayValue)
        {
            return ConvertFromDisplayValueToValue(dataSet, parameterDescriptor, null, displayValue);
        }

        /// <summary>
        /// Converts the display value to value.
        /// </summary>
        /// <param name="dataSet">The data set.</param>
        /// <param name="parameterDescriptor">The parameter descriptor.</param>
        /// <param name="unit">The unit.</param>
        /// <param name="displayValue">The display value.</param>
        /// <returns></returns>
        public object ConvertFromDisplayValueToValue(IParameterDataSet dataSet, ParameterDescriptor parameterDescriptor, UnitDescriptor unit, string displayValue)
        {
            // The display text is passed through unchanged; the unit is ignored and no trimming or
            // length check happens here.
            return ConvertRawValueToLogicSpecificValue(displayValue);
        }

        /// <summary>
        /// Converts the value to the datatype required for FDT communication.
        /// </summary>
        /// <param name="rawValue">The rawValue.</param>
        public object ConvertRawValueToLogicSpecificValue(object rawValue)
        {
            // Strings need no conversion for FDT communication, so the raw value is returned as
            // is, including null.
            return rawValue;
        }

        /// <summary>
        /// Checks whether the dependency condition is fulfilled.
        /// Default: always fulfilled
        /// PRE: -
        /// POST: -
        /// </summary>
        /// <param name="dataSet">The data set.</param>
        /// <param name="dependencyCondition">The dependency condition.</param>
        /// <param name="valueFromDataSet">The actual value that has been read from 
        /// the data set of the given parameter.</param>
        /// <returns>True if the condition is fulfilled (or no condition at all), 
        /// false otherwise</returns>
        public bool IsDependencyFulfilled(IParameterDataSet dataSet, DependencyConditionDescriptor dependencyCondition, object valueFromDataSet)
        {
            // String parameters never block dependent parameters; any condition counts as
            // fulfilled.
            return true;
        }

        /// <summary>
        /// Converts the value to its string representation for download.
        /// </summary>
        /// <param name="dataSet">The data set.</param>
        /// <param name="dataObject">The data object.</param>
        /// <returns></returns>
        public string ConvertValueForDownload(IParameterDataSet dataSet, DataObjectDescriptor dataObject)
        {
            // Throws if the data set holds no value for this data object, because ToString is
            // called on the result directly.
            return dataSet.GetValue(dataObject).ToString();
        }

        /// <summary>
        /// Gets the regular expression according to the MAXLENGTH
        /// </summary>
        /// <param name="dataSet">The data set.</param>
        /// <param name="descriptor">The descriptor.</param>
        public string GetRegularExpressionPattern(IParameterDataSet dataSet, ParameterDescriptor descriptor)
        {
            //convert
            var dataObject = descriptor.Cast<StringParameterDescriptor>().DataObject as StringDataObjectDescriptor;
            // The descriptor's data object must be a string data object, since the pattern needs
            // its MaxLength.
            if (dataObject == null)
            {
                throw new ArgumentNullException("descriptor",
                                                                         "Unable to convert DataObject of StringParameterDescriptor to StringDataObjectDescriptor");
            }
            // The length is formatted with the invariant culture so the quantifier stays plain
            // digits in any locale.
            return  GetRegExpression(dataObject.MaxLength.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Builds a pattern that accepts one to length characters from a fixed printable ASCII set;
        /// for a MaxLength of 8 the quantifier is {1,8}. An empty string never matches.
        /// </summary>
        private string GetRegExpression(string length)
        {
            return "^[@A-Za-z[\\]\\\\^_ !\"#$%&'()*+,-./0-9:;<=>?]{1," + length +
                   "}$";
        }

        /// <summary>
        /// Validates the specified displayValue.
        /// Default: valid
        /// PRE: -
        /// POST: InvalidText contains an error message if invalid
        /// </summary>
        /// <param name="dataSet">The data set.</param>
        /// <param name="parameterDescriptor">The parameter descriptor.</param>
        /// <param name="displayValue">The display value.</param>
        /// <param name="invalidText">In case of invalid value, this string constains an error message</param>
        /// <returns>True if value is OK, false otherwise</returns>
        public bool IsValid(IParameterDataSet dataSet, ParameterDescriptor parameterDescriptor, string displayValue, out string invalidText)
        {
            return IsValid(dataSet, parameterDescriptor, displayValue, null, out invalidText);
        }

        /// <summary>
        /// Validates the specified display value.
        /// </summary>
        /// <param name="dataSet">The data set.</param>
        /// <param name="parameterDescriptor">The parameter descriptor.</param>
        /// <param name="displayValue">The display value.</param>
        /// <param name="unit">The unit.</param>
        /// <param name="invalidText">The invalid text.</param>
        /// <returns></returns>
        public bool IsValid(IParameterDataSet dataSet, ParameterDescriptor parameterDescriptor, string displayValue, UnitDescriptor unit, out string invalidText)
        {
            // Always valid here; length and character checks are left to the pattern from
            // GetRegularExpressionPattern.
            invalidText = "";
            return true;
        }

        /// <summary>
        /// Validates the specified value.
        /// Default: valid
        /// PRE: -
        /// POST: -
        /// </summary>
        /// <param name="dataObject">The data object.</param>
        /// <param name="value">The value.</param>
        /// <param name="invalidText">The invalid text.</param>
        /// <returns>True if value is OK, false otherwise</returns>
        public bool IsValid(DataObjectDescriptor dataObject, object value, out string invalidText)
        {
            // Values checked against the data object are always accepted for strings.
            invalidText = "";
            return true;
        }

        #endregion
    }; // class StringParameterLogic
}
