/*
 * Maps boolean parameter values to the localized true and false texts of the
 * BoolParameterDescriptor, and back. Display picks TextTrue or TextFalse, either as the current
 * text or, for culture-invariant output, the "en" entry of the localized string. Parsing compares
 * the input against the current TextTrue text only. Raw string values are read with bool.Parse,
 * downloads use bool's ToString, and validation and dependency checks always succeed.
 */
using System;
using Ixmetia.Common.Localization;
using Ixmetia.DTMKit.Engine;
using DRASATOR.DeviceDescription;
using DRASATOR.DeviceDescription.Dependency;
using DRASATOR.DeviceDescription.ParameterDescriptors;


namespace DRASATOR.BusinessModel.Parameter.Logic
{
  public class BoolParameterLogic : IParameterLogic
  {
    private readonly IKernel mKernel;
    private readonly IParameterManager mParameterManager;


    public BoolParameterLogic(IKernel kernel, IParameterManager parameterManager)
    {
      mKernel = kernel;
      mParameterManager = parameterManager;
    }

    /// <summary>
    /// dataSet must be non-null even though only the descriptor is read. displayValue must not be
    /// null because Equals is called on it.
    /// </summary>
    public object ConvertFromDisplayValueToValue(IParameterDataSet dataSet, ParameterDescriptor parameterDescriptor, string displayValue)
    {
      if (dataSet == null)
      {
        throw new ArgumentNullException(nameof(dataSet));
      }

      var boolParameterDescriptor = parameterDescriptor.Cast<BoolParameterDescriptor>();

      // This is an ordinal, case-sensitive comparison. Only an exact match of the current TextTrue
      // text yields true; TextFalse, text in another language or any other string yields false.
      return displayValue.Equals(boolParameterDescriptor.TextTrue.Text.Value);
    }

    /// <summary>
    /// The unit has no meaning for a boolean and is dropped.
    /// </summary>
    public object ConvertFromDisplayValueToValue(IParameterDataSet dataSet, ParameterDescriptor parameterDescriptor, UnitDescriptor unit, string displayValue)
    {
      return ConvertFromDisplayValueToValue(dataSet, parameterDescriptor, displayValue);
    }

    public string ConvertFromValueToDisplayValue(IParameterDataSet dataSet, ParameterDescriptor parameterDescriptor, object value)
    {
      if (dataSet == null)
      {
        throw new ArgumentNullException(nameof(dataSet));
      }

      var boolParameterDescriptor = parameterDescriptor.Cast<BoolParameterDescriptor>();

      // value must be a boxed bool; null or any other type throws when unboxed.
      if (!(bool)value)
      {
        return boolParameterDescriptor.TextFalse.Text.Value;
      }

      return boolParameterDescriptor.TextTrue.Text.Value;
    }

    /// <summary>
    /// Returns the "en" text of the localized string, whatever the user's culture is.
    /// </summary>
    public string ConvertFromValueToCultureInvariantDisplayValue(IParameterDataSet dataSet, ParameterDescriptor parameterDescriptor, object value)
    {
      return ConvertFromValueToLocalizedString(dataSet, parameterDescriptor, value).Values["en"];
    }

    public string ConvertFromValueToDisplayValue(IParameterDataSet dataSet, ParameterDescriptor parameterDescriptor, UnitDescriptor unitDescriptor,
      object value)
    {
      // Uses the current-culture text, which the unit-aware parse compares against.
      return ConvertFromValueToLocalizedString(dataSet, parameterDescriptor, value).Value;
    }

    public object ConvertRawValueToLogicSpecificValue(object rawValue)
    {
      var value = rawValue as string;

      if (value != null)
      {
        // bool.Parse accepts "true" or "false" in any case, with surrounding whitespace, and
        // throws FormatException for anything else. Non-string raw values are returned as they
        // are.
        return bool.Parse(value);
      }

      return rawValue;
    }

    public string ConvertValueForDownload(IParameterDataSet dataSet, DataObjectDescriptor dataObject)
    {
      // A bool is downloaded as "True" or "False".
      return dataSet.GetValue(dataObject).ToString();
    }

    public string GetRegularExpressionPattern(IParameterDataSet dataSet, ParameterDescriptor descriptor)
    {
      return string.Empty;
    }

    public bool IsDependencyFulfilled(IParameterDataSet dataSet, DependencyConditionDescriptor dependencyCondition, object valueFromDataSet)
    {
      return true;
    }

    public bool IsValid(IParameterDataSet dataSet, ParameterDescriptor parameterDescriptor, string displayValue,
      out string invalidText)
    {
      // Validation always passes and reports success with an empty invalidText rather than null.
      invalidText = string.Empty;

      return true;
    }

    public bool IsValid(IParameterDataSet dataSet, ParameterDescriptor parameterDescriptor, string displayValue,
      UnitDescriptor unit, out string invalidText)
    {
      invalidText = string.Empty;

      return true;
    }

    public bool IsValid(DataObjectDescriptor dataObject, object value, out string invalidText)
    {
      invalidText = string.Empty;

      return true;
    }

    /// <summary>
    /// Returns the whole localized string, so one caller can take the current-culture Value and
    /// another the "en" entry.
    /// </summary>
    private Ixmetia.Common.Localization.String ConvertFromValueToLocalizedString(IParameterDataSet dataSet, ParameterDescriptor parameterDescriptor, object value)
    {
      if (dataSet == null)
      {
        throw new ArgumentNullException(nameof(dataSet));
      }

      var boolParameterDescriptor = parameterDescriptor.Cast<BoolParameterDescriptor>();

      if (!(bool)value)
      {
        return boolParameterDescriptor.TextFalse.Text;
      }

      return boolParameterDescriptor.TextTrue.Text;
    }
  }
}
