/*
 * Handles bit-mask parameters as unsigned 32-bit numbers that are entered and shown in decimal.
 * Parsing uses uint.Parse, display uses ToString, and raw values pass through unchanged.
 * Dependency and validity checks all return true, so the only input guards are the digit pattern
 * offered for input and the parse itself.
 */
using System;
using System.Globalization;
using Ixmetia.Common.Remoting;
using DRASATOR.DeviceDescription;
using DRASATOR.DeviceDescription.Dependency;

namespace DRASATOR.BusinessModel.Parameter.Logic
{
  public class BitMaskParameterLogic : RemotingObject, IParameterLogic
  {
    public object ConvertFromDisplayValueToValue(IParameterDataSet dataSet, ParameterDescriptor parameterDescriptor,
      string displayValue)
    {
      // Throws FormatException for empty or non-numeric text and OverflowException above
      // 4294967295. The descriptor and the unit are not consulted.
      return uint.Parse(displayValue);
    }

    public object ConvertFromDisplayValueToValue(IParameterDataSet dataSet, ParameterDescriptor parameterDescriptor,
      UnitDescriptor unit, string displayValue)
    {
      return uint.Parse(displayValue);
    }

    public string ConvertFromValueToCultureInvariantDisplayValue(IParameterDataSet dataSet, ParameterDescriptor parameterDescriptor,
      object value)
    {
      return Convert.ToString(value, CultureInfo.InvariantCulture);
    }

    public string ConvertFromValueToDisplayValue(IParameterDataSet dataSet, ParameterDescriptor parameterDescriptor,
      object value)
    {
      return value.ToString();
    }

    public string ConvertFromValueToDisplayValue(IParameterDataSet dataSet, ParameterDescriptor parameterDescriptor, 
      UnitDescriptor unitDescriptor, object value)
    {
      return value.ToString();
    }

    public object ConvertRawValueToLogicSpecificValue(object rawValue)
    {
      return rawValue;
    }

    public string ConvertValueForDownload(IParameterDataSet dataSet, DataObjectDescriptor dataObject)
    {
      // The download text is the stored value's own ToString, so a uint is sent in decimal.
      return dataSet.GetValue(dataObject).ToString();
    }

    public string GetRegularExpressionPattern(IParameterDataSet dataSet, ParameterDescriptor descriptor)
    {
      // One or more decimal digits, with no hex prefix or separators.
      return "\\d+";
    }

    public bool IsDependencyFulfilled(IParameterDataSet dataSet, DependencyConditionDescriptor dependencyCondition, object valueFromDataSet)
    {
      return true;
    }

    public bool IsValid(IParameterDataSet dataSet, ParameterDescriptor parameterDescriptor, string displayValue, out string invalidText)
    {
      return IsValid(dataSet, parameterDescriptor, displayValue, null, out invalidText);
    }

    /// <summary>
    /// Every IsValid overload succeeds with a null invalidText, so bad input surfaces only as a
    /// parse exception.
    /// </summary>
    public bool IsValid(IParameterDataSet dataSet, ParameterDescriptor parameterDescriptor, string displayValue, UnitDescriptor unit,
      out string invalidText)
    {
      invalidText = null;

      return true;
    }

    public bool IsValid(DataObjectDescriptor dataObject, object value, out string invalidText)
    {
      invalidText = null;

      return true;
    }
  }
}
