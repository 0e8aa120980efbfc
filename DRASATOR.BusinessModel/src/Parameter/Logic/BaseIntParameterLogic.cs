/*
 * Converts integer parameter values to display text and back, supporting decimal, hexadecimal and
 * binary display formats on top of NumberParameterLogic. Each display and parse override wraps the
 * matching base call in a callback and passes it to a shared helper. That helper reads the
 * descriptor's DisplayFormat and either runs the callback for decimal or does the radix conversion
 * itself. Hexadecimal and binary text comes from the abstract ConvertObjectToString and is parsed
 * by the abstract ConvertStringToIntType, so a subclass supplies the concrete integer type and its
 * base-2 and base-16 handling.
 */
using System;
using Ixmetia.DTMKit.Engine;
using DRASATOR.DeviceDescription;
using DRASATOR.DeviceDescription.Dependency;
using DRASATOR.DeviceDescription.ParameterDescriptors;

namespace DRASATOR.BusinessModel.Parameter.Logic
{
  /// <summary>
  /// Every incoming descriptor is cast to ParameterDescriptorType. IntType is the value type
  /// returned when hexadecimal or binary text is parsed.
  /// </summary>
  public abstract class BaseIntParameterLogic<ParameterDescriptorType, IntType> : NumberParameterLogic
    where ParameterDescriptorType : BaseIntParameterDescriptor
    where IntType : struct
  {
    private const int BinaryBase = 2;
    private const int HexadecimalBase = 16;


    public BaseIntParameterLogic(IKernel kernel, IParameterManager parameterManager) : base(kernel)
    {
    }

    protected override string OnConvertFromValueToDisplayValue(IParameterDataSet dataSet, ParameterDescriptor parameterDescriptor, object value)
    {
      return OnConvertFromValueToDisplayValueInternal(parameterDescriptor, value, () =>
      {
        return base.OnConvertFromValueToDisplayValue(dataSet, parameterDescriptor, value);
      });
    }

    protected override string OnConvertFromValueToDisplayValue(IParameterDataSet dataSet, ParameterDescriptor parameterDescriptor, UnitDescriptor unit, object value)
    {
      return OnConvertFromValueToDisplayValueInternal(parameterDescriptor, value, () =>
      {
        return base.OnConvertFromValueToDisplayValue(dataSet, parameterDescriptor, unit, value);
      });
    }

    /// <summary>
    /// For Decimal, fn() is returned unchanged. For Hexadecimal or Binary, the parameter must first
    /// have WriteLevel Nobody, and the value is then formatted in that radix with
    /// DisplayDigitsAtAll padding.
    /// </summary>
    protected string OnConvertFromValueToDisplayValueInternal(ParameterDescriptor parameterDescriptor, object value, Func<string> fn)
    {
      var intParameterDescriptor = parameterDescriptor.Cast<ParameterDescriptorType>();

      if (intParameterDescriptor.DisplayFormat == DisplayFormatType.Decimal)
      {
        return fn();
      }

      // A hex or binary parameter that is writable at any level throws here, so the device
      // description must mark it read-only. The matching OnConvertFromDisplayValueToValue hook has
      // no non-decimal path.
      if (intParameterDescriptor.WriteLevel != Ixmetia.IDTMKitRemote.AccessRights.Nobody)
      {
        throw new InvalidOperationException($"Parameter with id '{intParameterDescriptor.Id}' and with display format '{Enum.GetName(typeof(DisplayFormatType), intParameterDescriptor.DisplayFormat)}' must be readonly.");
      }

      return ConvertToFormattedDisplayValue(intParameterDescriptor.DisplayFormat, intParameterDescriptor.DisplayDigitsAtAll, value);
    }

    /// <summary>
    /// Only Hexadecimal and Binary are accepted. Any other format, Decimal included, throws
    /// ArgumentOutOfRangeException, so callers must handle Decimal first.
    /// </summary>
    private string ConvertToFormattedDisplayValue(DisplayFormatType displayFormat, int? displayDigitsAtAll, object value)
    {
      string result;

      switch (displayFormat)
      {
        case DisplayFormatType.Hexadecimal:
          result = ConvertObjectToString(value, HexadecimalBase).ToUpper();
          break;

        case DisplayFormatType.Binary:
          result = ConvertObjectToString(value, BinaryBase);
          break;

        default:
          throw new ArgumentOutOfRangeException("Formatting is not defined for DisplayFormatType '" + Enum.GetName(typeof(DisplayFormatType), displayFormat) + "'");
      }

      // Padding only lengthens the text. With DisplayDigitsAtAll set to 4, "A" becomes "000A". A
      // result that already has 4 or more characters, or a null digit count, is left as it is and
      // never truncated.
      if (displayDigitsAtAll.HasValue && result.Length < displayDigitsAtAll.Value)
      {
        result = result.PadLeft(displayDigitsAtAll.Value, '0');
      }

      return result;
    }

    protected override object OnConvertFromDisplayValueToValue(IParameterDataSet dataSet, ParameterDescriptor parameterDescriptor, UnitDescriptor unit,
      string displayValue)
    {
      return OnConvertFromDisplayValueToValue(parameterDescriptor, () =>
      {
        return base.OnConvertFromDisplayValueToValue(dataSet, parameterDescriptor, unit, displayValue);
      });
    }

    protected override object OnConvertFromDisplayValueToValue(IParameterDataSet dataSet, ParameterDescriptor parameterDescriptor, string displayValue)
    {
      return OnConvertFromDisplayValueToValue(parameterDescriptor, () =>
      {
        return base.OnConvertFromDisplayValueToValue(dataSet, parameterDescriptor, displayValue);
      });
    }

    /// <summary>
    /// Decimal delegates to the base parse through fn. Hexadecimal, Binary or any other format
    /// throws NotSupportedException.
    /// </summary>
    protected object OnConvertFromDisplayValueToValue(ParameterDescriptor parameterDescriptor, Func<object> fn)
    {
      var intParameterDescriptor = parameterDescriptor.Cast<ParameterDescriptorType>();

      if (intParameterDescriptor.DisplayFormat == DisplayFormatType.Decimal)
      {
        return fn();
      }

      throw new NotSupportedException("The conversion from display value to value ist not supported for display format '" + Enum.GetName(typeof(DisplayFormatType), intParameterDescriptor.DisplayFormat) + "'");
    }

    protected override string OnConvertValueForDownload(IParameterDataSet dataSet, DataObjectDescriptor dataObject)
    {
      // Math.Round without a mode rounds halves to even, so 2.5 is downloaded as "2" and 3.5 as
      // "4". The stored value must be convertible to double.
      return Math.Round(Convert.ToDouble(dataSet.GetValue(dataObject)), 0).ToString();
    }

    /// <summary>
    /// Applies factor and offset, then casts to long, which drops the fraction toward zero. Value
    /// 10, factor 0.25 and offset 0.5 give 3.0, shown as 3. Value -7, factor 1 and offset 0.5 give
    /// -6.5, shown as -6.
    /// </summary>
    protected override double CalculateDisplayValue(double value, double factor, float offset, int decimals)
    {
      var scaledValue = (value * factor) + offset;
      var truncatedValue = (long)(scaledValue);

      return truncatedValue;
    }

    public override object ConvertFromDisplayValueToValue(IParameterDataSet dataSet, ParameterDescriptor parameterDescriptor, string displayValue)
    {
      return ConvertFromDisplayValueToValue(dataSet, parameterDescriptor, null, displayValue);
    }

    /// <summary>
    /// Unlike the protected hook, this public path parses hexadecimal and binary text itself and
    /// returns the boxed IntType. Decimal text goes to the base parse, using the unit overload only
    /// when a unit is given.
    /// </summary>
    public override object ConvertFromDisplayValueToValue(IParameterDataSet dataSet, ParameterDescriptor parameterDescriptor, UnitDescriptor unit, string displayValue)
    {
      return ConvertDisplayFormat(parameterDescriptor, 
        (i) =>
        {
          return ConvertStringToIntType(displayValue, i);
        },
        (_) =>
        {
          return unit == null ? 
            base.ConvertFromDisplayValueToValue(dataSet, parameterDescriptor, displayValue) : 
            base.ConvertFromDisplayValueToValue(dataSet, parameterDescriptor, unit, displayValue);
        });
    }

    /// <summary>
    /// Hexadecimal or binary input is parsed and converted to double without any unit conversion.
    /// Only decimal input reaches the base unit conversion.
    /// </summary>
    protected override double ConvertToValueOfDefaultUnitFromUnit(string displayValue, ParameterDescriptor parameterDescriptor, UnitDescriptor unit)
    {
      return ConvertDisplayFormat(parameterDescriptor, 
        (i) =>
        {
          return Convert.ToDouble(ConvertStringToIntType(displayValue, i));
        },
        (intParameterDescriptor) =>
        {
          return base.ConvertToValueOfDefaultUnitFromUnit(displayValue, parameterDescriptor, unit);
        });
    }

    /// <summary>
    /// Hexadecimal and Binary call convertBinaryHexFn with 16 or 2. Every other format, Decimal
    /// included, calls convertDecimalFn with the cast descriptor.
    /// </summary>
    protected TResult ConvertDisplayFormat<TResult>(ParameterDescriptor parameterDescriptor, Func<int, TResult> convertBinaryHexFn, Func<ParameterDescriptorType, TResult> convertDecimalFn)
    {
      var intParameterDescriptor = parameterDescriptor.Cast<ParameterDescriptorType>();
      var displayFormat = intParameterDescriptor.DisplayFormat;

      switch (displayFormat)
      {
        case DisplayFormatType.Hexadecimal:
          return convertBinaryHexFn(HexadecimalBase);

        case DisplayFormatType.Binary:
          return convertBinaryHexFn(BinaryBase);

        default:
          return convertDecimalFn(intParameterDescriptor);
      }
    }

    protected abstract IntType ConvertStringToIntType(string value, int fromBase);
    protected abstract string ConvertObjectToString(object value, int toBase);
  }
}
