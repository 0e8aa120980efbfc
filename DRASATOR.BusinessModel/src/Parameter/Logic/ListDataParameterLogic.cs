/*
 * Handles parameters whose value is a List<UInt16> written as semicolon-separated text, with
 * SemicolonSeparatedValues doing the splitting, joining and pattern. The same text form is used
 * for display, culture-invariant display and download, so neither unit nor culture changes it.
 * Parsing enforces the parameter descriptor's MaxNumberOfAllowedViews. The data-object check
 * enforces the ListDataObjectDescriptor's MaxListSize.
 */
using System;
using System.Collections.Generic;
using Ixmetia.DTMKit.Engine;
using DRASATOR.DeviceDescription;
using DRASATOR.DeviceDescription.DataObjectDescriptors;
using DRASATOR.DeviceDescription.Dependency;
using DRASATOR.DeviceDescription.ParameterDescriptors;

namespace DRASATOR.BusinessModel.Parameter.Logic
{
  public class ListDataParameterLogic : IParameterLogic
  {
    private readonly IKernel mKernel;

    public ListDataParameterLogic(IKernel kernel)
    {
      mKernel = kernel;
    }

    public object ConvertFromDisplayValueToValue(IParameterDataSet dataSet, ParameterDescriptor parameterDescriptor, string displayValue)
    {
      return this.ConvertFromDisplayValueToValue(dataSet, parameterDescriptor, null, displayValue);
    }

    public object ConvertFromDisplayValueToValue(IParameterDataSet dataSet, ParameterDescriptor parameterDescriptor, UnitDescriptor unit, string displayValue)
    {
      // The descriptor must be a MultipleListViewNodeDescriptor; any other type throws
      // InvalidCastException.
      var multipleListViewNodeDescriptor = (MultipleListViewNodeDescriptor)parameterDescriptor;
      var resultList = SemicolonSeparatedValues.ToUInt16List(displayValue);

      var maxListSize = multipleListViewNodeDescriptor.MaxNumberOfAllowedViews;
      // A list exactly at the limit is accepted. With a limit of 3, text that yields four numbers
      // throws.
      if (resultList.Count > maxListSize)
      {
        throw new ArgumentOutOfRangeException(nameof(displayValue), string.Format("List contains more than {0} elements", maxListSize));
      }

      return resultList;
    }

    public string ConvertFromValueToCultureInvariantDisplayValue(IParameterDataSet dataSet, ParameterDescriptor parameterDescriptor, object value)
    {
      // value must be a List<UInt16>; the cast throws for any other type.
      return SemicolonSeparatedValues.ToString((List<UInt16>)value);
    }

    public string ConvertFromValueToDisplayValue(IParameterDataSet dataSet, ParameterDescriptor parameterDescriptor, object value)
    {
      return this.ConvertFromValueToCultureInvariantDisplayValue(dataSet, parameterDescriptor, value);
    }

    public string ConvertFromValueToDisplayValue(IParameterDataSet dataSet, ParameterDescriptor parameterDescriptor, UnitDescriptor unitDescriptor, object value)
    {
      return this.ConvertFromValueToCultureInvariantDisplayValue(dataSet, parameterDescriptor, value);
    }

    public object ConvertRawValueToLogicSpecificValue(object rawValue)
    {
      // Raw values must be strings. They are parsed into the list form that the other methods
      // expect.
      return SemicolonSeparatedValues.ToUInt16List((string)rawValue);
    }

    public string ConvertValueForDownload(IParameterDataSet dataSet, DataObjectDescriptor dataObject)
    {
      return SemicolonSeparatedValues.ToString((List<UInt16>)dataSet.GetValue(dataObject));
    }

    public string GetRegularExpressionPattern(IParameterDataSet dataSet, ParameterDescriptor descriptor)
    {
      return SemicolonSeparatedValues.Regex.ToString();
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
    /// Only the shape of the text is checked against the pattern, and the element limit is enforced
    /// later by the parse. The failure text comes from the kernel's localized string resources.
    /// </summary>
    public bool IsValid(IParameterDataSet dataSet, ParameterDescriptor parameterDescriptor, string displayValue, UnitDescriptor unit, out string invalidText)
    {
      if (SemicolonSeparatedValues.Regex.IsMatch(displayValue))
      {
        invalidText = null;
        return true;
      }
      else
      {
        invalidText = mKernel.Localization.GetResString(Config.StringResource, "INVALID_TEXT_SEMICOLON_SEPARATED_LIST");
        return false;
      }
    }

    public bool IsValid(DataObjectDescriptor dataObject, object value, out string invalidText)
    {
      invalidText = null;
      
      // A null value, or any type other than List<UInt16>, fails with the type message. A list
      // fails only when it holds more than MaxListSize entries. invalidText stays null on success,
      // and that null decides the result.
      var list = value as List<UInt16>;
      if (list != null)
      {
        if (list.Count > ((ListDataObjectDescriptor)dataObject).MaxListSize)
        {
          invalidText = "maximum list size exceeded.";
        }
      }
      else
      {
        invalidText = string.Format("value must be of type {0}.", typeof(List<UInt16>));
      }

      return invalidText == null;
    }
  }
}
