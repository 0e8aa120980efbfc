/*
 * Converts numeric device parameters between stored values and display strings in a chosen unit,
 * checks input against configured limits, and works out which unit and dimension conversion are
 * active. On the way to the display, a stored value can first be read as a percentage of a
 * conversion item's min..max range. The derived CalculateDisplayValue then applies the unit factor
 * and offset, and the result is formatted with the unit's decimals. ConvertToValue reverses the
 * same steps. Units, conversion items and some bounds are chosen by values read from the
 * IParameterDataSet, so results follow the data set's current state. Validation messages and limit
 * queries reuse the display conversion to show bounds in a unit.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using DRASATOR.DeviceDescription;
using DRASATOR.DeviceDescription.DataObjectDescriptors;
using DRASATOR.DeviceDescription.Dependency;
using DRASATOR.DeviceDescription.MultipleConversion;
using DRASATOR.DeviceDescription.ParameterDescriptors;

using Ixmetia.Common.Remoting;
using Ixmetia.DTMKit.Engine;

namespace DRASATOR.BusinessModel.Parameter.Logic
{
	/// <summary>
	/// Implements several logic interfaces in one class, so conversion, validation, limit and
	/// pattern queries share one set of unit, decimal and conversion lookups. Derived types decide
	/// only how a base value becomes a display number and how a value is formatted for download.
	/// </summary>
	public abstract class NumberParameterLogic : RemotingObject, IParameterLogic, IBaseLogic, INumberLogic, IValidityLogic
	{
		/// <summary>
		/// Anchored whole-string patterns returned when no fractional digits are allowed; the
		/// signed variant permits one leading minus.
		/// </summary>
		private const string UnsignedIntegerPattern = "^[0-9]+$";
		private const string SignedIntegerPattern = "^-?[0-9]+$";
		/// <summary>
		/// Used only to fetch localized message templates for validation texts.
		/// </summary>
		private readonly IKernel mKernel;

		protected NumberParameterLogic(IKernel kernel)
		{
			mKernel = kernel;
		}

		#region IParameterLogic

		#region Convert

		//" From Value To Display Value
		public string ConvertFromValueToDisplayValue(IParameterDataSet dataSet, ParameterDescriptor parameterDescriptor, object value)
		{
			// Public entry points only forward to virtual On... methods, so derived classes can
			// replace a step while callers keep the same interface.
			return OnConvertFromValueToDisplayValue(dataSet, parameterDescriptor, value);
		}

		public string ConvertFromValueToCultureInvariantDisplayValue(IParameterDataSet dataSet, ParameterDescriptor parameterDescriptor, object value)
		{
			return OnConvertFromValueToCultureInvariantDisplayValue(dataSet, parameterDescriptor, value);
		}

		/// <summary>
		/// Resolves the active unit from the data set before delegating, so the display string
		/// follows whichever unit the data set currently selects.
		/// </summary>
		protected virtual string OnConvertFromValueToDisplayValue(IParameterDataSet dataSet, ParameterDescriptor parameterDescriptor, object value)
		{
			if (dataSet == null) throw new ArgumentNullException("dataSet");
			if (parameterDescriptor == null) throw new ArgumentNullException("parameterDescriptor");
			if (value == null) throw new ArgumentNullException("value");

			var unit = GetUnit(dataSet, parameterDescriptor);
			return OnConvertFromValueToDisplayValue(dataSet, parameterDescriptor, unit, value);
		}

		public string ConvertFromValueToDisplayValue(IParameterDataSet dataSet, ParameterDescriptor parameterDescriptor, UnitDescriptor unit, object value)
		{
			return OnConvertFromValueToDisplayValue(dataSet, parameterDescriptor, unit, value);
		}

		/// <summary>
		/// Uses the descriptor's own DimensionConversion, so a caller-supplied unit changes only
		/// factor and offset, not the percentage mapping.
		/// </summary>
		protected virtual string OnConvertFromValueToDisplayValue(IParameterDataSet dataSet, ParameterDescriptor parameterDescriptor,
			UnitDescriptor unit, object value)
		{
			if (unit == null) throw new ArgumentNullException("unit");

			var numberParameterDescriptor = parameterDescriptor.Cast<NumberParameterDescriptor>();
			return ConvertFromValueToDisplayValueInternal(dataSet, numberParameterDescriptor, numberParameterDescriptor.DimensionConversion, unit, value);
		}

		/// <summary>
		/// Same path as the culture-sensitive overload but formatted with the invariant number
		/// format, so the decimal separator is always '.'; no null checks are made here.
		/// </summary>
		protected virtual string OnConvertFromValueToCultureInvariantDisplayValue(IParameterDataSet dataSet, ParameterDescriptor parameterDescriptor, object value)
		{
			var numberParameterDescriptor = parameterDescriptor.Cast<NumberParameterDescriptor>();
			var unit = GetUnit(dataSet, parameterDescriptor);
			
			return ConvertFromValueToDisplayValueInternal(dataSet, numberParameterDescriptor, numberParameterDescriptor.DimensionConversion, unit, value, NumberFormatInfo.InvariantInfo);
		}

		/// <summary>
		/// Formats with the current culture; ConvertAndHandleSeparators accepts that separator when
		/// the text is read back.
		/// </summary>
		private string ConvertFromValueToDisplayValueInternal(IParameterDataSet dataSet, ParameterDescriptor parameterDescriptor,
			DimensionConversionDescriptor dimensionConversion, UnitDescriptor unit, object value)
		{
			return ConvertFromValueToDisplayValueInternal(dataSet, parameterDescriptor, dimensionConversion, unit, value, NumberFormatInfo.CurrentInfo);
		}

		private string ConvertFromValueToDisplayValueInternal(IParameterDataSet dataSet, ParameterDescriptor parameterDescriptor,
			DimensionConversionDescriptor dimensionConversion, UnitDescriptor unit, object value, IFormatProvider formatProvider)
		{
			// A zero factor is treated as 1 so that a unit without a factor leaves the value
			// unscaled; ConvertToValueOfDefaultUnitFromUnit applies the same rule in reverse.
			var factor = unit.Factor == 0 ? 1 : unit.Factor;
			double baseResult;

			// Without dimension conversion the stored value is already the base quantity.
			if (dimensionConversion == null)
			{
				baseResult = ConvertAndHandleSeparators(value);
			}
			else
			{
				// The item comes from the end of the conversion chain; each bound is a fixed value
				// or, when that is absent, a value read from a data object in the data set.
				var conversionItem = GetDimensionConversionItem(dataSet, dimensionConversion);

				var minValue = conversionItem.MinValue.HasValue
					? conversionItem.MinValue.Value
					: Convert.ToDouble(dataSet.GetValue(conversionItem.MinimumDataObject));

				var maxValue = conversionItem.MaxValue.HasValue
					? conversionItem.MaxValue.Value
					: Convert.ToDouble(dataSet.GetValue(conversionItem.MaximumDataObject));

				// The stored value is a percentage of the item's range. Interval conversion scales
				// a span and does not add the minimum: with min 4, max 20 and value 50 it gives 8,
				// while the absolute branch gives 8 + 4 = 12.
				if (dimensionConversion.IntervalConversion)
				{
					baseResult = (maxValue - minValue) * ConvertAndHandleSeparators(value) / 100;
				}
				else
				{
					baseResult = (maxValue - minValue) * ConvertAndHandleSeparators(value) / 100 + minValue;
				}
			}

			// Decimals come from the active unit plus AdditionalDecimals, even when a different
			// unit was passed in; rounding and the unit math are left to the derived
			// CalculateDisplayValue.
			var decimals = GetDecimals(dataSet, parameterDescriptor);
			var result = CalculateDisplayValue(baseResult, factor, unit.Offset, decimals);
			// Builds a fixed-point format with one '0' per decimal, so 2 decimals give "0.00" and
			// trailing zeros are always shown.
			var format = "0.";
			format = format.PadRight(format.Length + decimals, '0');
			return result.ToString(format, formatProvider);
		}

		// " From Display Value To Value
		public virtual object ConvertFromDisplayValueToValue(IParameterDataSet dataSet, ParameterDescriptor parameterDescriptor, string displayValue)
		{
			return OnConvertFromDisplayValueToValue(dataSet, parameterDescriptor, displayValue);
		}

		/// <summary>
		/// Unlike the display direction, the descriptor is cast directly, so a non-number
		/// descriptor throws InvalidCastException.
		/// </summary>
		protected virtual object OnConvertFromDisplayValueToValue(IParameterDataSet dataSet, ParameterDescriptor parameterDescriptor, string displayValue)
		{
			if (dataSet == null) throw new ArgumentNullException("dataSet");
			if (parameterDescriptor == null) throw new ArgumentNullException("parameterDescriptor");
			if (displayValue == null) throw new ArgumentNullException("displayValue");
			
			var unit = GetUnit(dataSet, parameterDescriptor);
			return ConvertToValue(dataSet, (NumberParameterDescriptor)parameterDescriptor, displayValue, unit);
		}

		public virtual object ConvertFromDisplayValueToValue(IParameterDataSet dataSet, ParameterDescriptor parameterDescriptor, UnitDescriptor unit,
			string displayValue)
		{
			return OnConvertFromDisplayValueToValue(dataSet, parameterDescriptor, unit, displayValue);
		}

		/// <summary>
		/// dataSet and the descriptor are not null-checked here; dataSet is read only when the
		/// descriptor has a dimension conversion.
		/// </summary>
		protected virtual object OnConvertFromDisplayValueToValue(IParameterDataSet dataSet, ParameterDescriptor parameterDescriptor,
			UnitDescriptor unit, string displayValue)
		{
			if (unit == null) throw new ArgumentNullException("unit");
			if (displayValue == null) throw new ArgumentNullException("displayValue");

			return ConvertToValue(dataSet, (NumberParameterDescriptor)parameterDescriptor, displayValue, unit);
		}

		/// <summary>
		/// Inverse of ConvertFromValueToDisplayValueInternal. The text is first brought to the base
		/// unit and then, if a dimension conversion exists, expressed as a percentage of the item's
		/// range. With min 0 and max 200, a base value of 100 gives 50 in the absolute branch.
		/// </summary>
		private object ConvertToValue(IParameterDataSet dataSet, NumberParameterDescriptor numberParameterDescriptor, string displayValue,
			UnitDescriptor unit)
		{
			var defaultUnitValue = ConvertToValueOfDefaultUnitFromUnit(displayValue, numberParameterDescriptor, unit);
			double result;

			if (numberParameterDescriptor.DimensionConversion == null)
			{
				result = defaultUnitValue;
			}
			else
			{
				var conversionItem = GetDimensionConversionItem(dataSet, numberParameterDescriptor.DimensionConversion);

				double minValue = conversionItem.MinValue.HasValue
					? conversionItem.MinValue.Value
					: Convert.ToDouble(dataSet.GetValue(conversionItem.MinimumDataObject));

				double maxValue = conversionItem.MaxValue.HasValue
					? conversionItem.MaxValue.Value
					: Convert.ToDouble(dataSet.GetValue(conversionItem.MaximumDataObject));

				if (numberParameterDescriptor.DimensionConversion.IntervalConversion)
				{
					var interval = maxValue - minValue;
					// A zero-width range yields 0 instead of dividing by zero; as in the display
					// direction, the interval branch leaves out the minimum.
					result = (interval == 0) ? 0 : defaultUnitValue * 100 / interval;
				}
				else
				{
					var interval = maxValue - minValue;
					result = (interval == 0) ? 0 : (defaultUnitValue - minValue) * 100 / interval;
				}
			}

			return result;
		}

		/// <summary>
		/// Undoes the unit's linear mapping: with factor 1.8 and offset 32, "212" gives (212 - 32)
		/// / 1.8 = 100. Either '.' or ',' is accepted as the decimal separator.
		/// </summary>
		protected virtual double ConvertToValueOfDefaultUnitFromUnit(string displayValue, ParameterDescriptor parameterDescriptor, UnitDescriptor unit)
		{
			var factor = unit.Factor == 0 ? 1 : unit.Factor;
			return ((ConvertAndHandleSeparators(displayValue) - unit.Offset) / factor);
		}

		#endregion Convert

		#region Units, Dimensions

		/// <summary>
		/// Without dimension conversion the dimension is fixed on the number data object. Otherwise
		/// it belongs to the conversion item selected in the data set, so changing that selection
		/// changes the dimension and its units.
		/// </summary>
		public DimensionDescriptor GetDimension(IParameterDataSet dataSet, ParameterDescriptor descriptor)
		{
			if (dataSet == null) throw new ArgumentNullException("dataSet");

			var numberParameterDescriptor = descriptor.Cast<NumberParameterDescriptor>();

			if (numberParameterDescriptor.DimensionConversion == null)
			{
				return ((NumberDataObjectDescriptor)numberParameterDescriptor.DataObject).Dimension;
			}

			var conversionItem = GetDimensionConversionItem(dataSet, numberParameterDescriptor.DimensionConversion);
			return conversionItem.Dimension;
		}

		/// <summary>
		/// Follows the chain through the currently selected item of each conversion and collects
		/// each selection data object in chain order. A conversion without one adds nothing to the
		/// list, but its link is still followed.
		/// </summary>
		public EnumDataObjectDescriptor[] GetDimensionConversionEnumDataObjects(IParameterDataSet dataSet, ParameterDescriptor descriptor)
		{
			if (dataSet == null) throw new ArgumentNullException("dataSet");

			var numberParameterDescriptor = descriptor.Cast<NumberParameterDescriptor>();
			var retval = new List<EnumDataObjectDescriptor>();
			for(var dimensionConversion = numberParameterDescriptor.DimensionConversion; dimensionConversion != null; )
			{
				if(dimensionConversion.ConversionSelectionDataObject != null)
					retval.Add(dimensionConversion.ConversionSelectionDataObject);
				dimensionConversion = GetDimensionConversionItemWithinOneDimensionConversion(dataSet, dimensionConversion).OtherDimensionConversion;
			}

			return retval.ToArray();
		}
		#endregion Units, Dimensions

		#region IsValid

		/// <summary>
		/// Passes no unit, so the overload below falls back to the active unit.
		/// </summary>
		public bool IsValid(IParameterDataSet dataSet, ParameterDescriptor parameterDescriptor, string displayValue, out string invalidText)
		{
			return IsValid(dataSet, parameterDescriptor, displayValue, null, out invalidText);
		}

		/// <summary>
		/// Null or empty input returns false and leaves invalidText null; otherwise the first
		/// failing limit check sets the localized message.
		/// </summary>
		public virtual bool IsValid(IParameterDataSet dataSet, ParameterDescriptor parameterDescriptor, string displayValue, UnitDescriptor unit, out string invalidText)
		{
			invalidText = null;
			if (dataSet == null) throw new ArgumentNullException("dataSet");
			if (parameterDescriptor == null) throw new ArgumentNullException("parameterDescriptor");

			if (string.IsNullOrEmpty(displayValue))
			{
				return false;
			}

			var numberParameterDescriptor = parameterDescriptor.Cast<NumberParameterDescriptor>();
			var numberDataObjectDescriptor = parameterDescriptor.DataObject as NumberDataObjectDescriptor;

			if (numberDataObjectDescriptor == null)
			{
				throw new InvalidCastException("ParameterDescriptor.DataObject should be of type NumberDataObjectDescriptor");
			}

			// Input is brought to the base unit before comparison, so limits are compared in base
			// units and only the messages use the unit.
			var activeUnit = unit ?? GetActiveUnit(dataSet, parameterDescriptor);
			var value = ConvertAndHandleSeparators(ConvertToValueOfDefaultUnitFromUnit(displayValue, parameterDescriptor, activeUnit));

			// Three limit sources are checked in order: the parameter's fixed bounds, the data
			// object's bounds, then bounds read from data objects in the data set. A null bound is
			// skipped.
			if (numberParameterDescriptor.DimensionConversion == null)
			{
				// No dimension-conversion
				if (!IsValueWithinLimits(dataSet, parameterDescriptor, value, numberParameterDescriptor.MinimumValue,
					numberParameterDescriptor.MaximumValue, activeUnit, out invalidText))
				{
					return false;
				}
				if (!IsValueWithinLimits(dataSet, parameterDescriptor, value, numberDataObjectDescriptor.MinValue,
					numberDataObjectDescriptor.MaxValue, activeUnit, out invalidText))
				{
					return false;
				}
				if (!IsValueWithinLimits(dataSet, parameterDescriptor, value, numberParameterDescriptor.MinimumDataObject,
					numberParameterDescriptor.MaximumDataObject, activeUnit, out invalidText))
				{
					return false;
				}
			}
			else 
			{
				var conversionItem = GetDimensionConversionItem(dataSet, numberParameterDescriptor.DimensionConversion);
				if (conversionItem == null)
				{
					throw new Exception(string.Format("No matching conversion item found. DimensionConversion: '{0}'.", numberParameterDescriptor.DimensionConversion.Name));
				}

				// Messages in this branch are formatted in the unit selected for the conversion
				// item's dimension, not the unit passed in.
				var activeConversionUnit = GetUnit(dataSet, numberParameterDescriptor, conversionItem.Dimension);

				// For interval conversion the accepted range is 0 up to the item's span; an item
				// range of 4..20 accepts 0..16.
				if (numberParameterDescriptor.DimensionConversion.IntervalConversion)
				{
					var maximum = CalculateMaximumValueForIntervalConversion(dataSet, conversionItem);
					if (!IsValueWithinLimits(dataSet, parameterDescriptor, value, 0, maximum, activeConversionUnit, out invalidText))
					{
						return false;
					}

				}
				else
				{
					if (!IsValueWithinLimits(dataSet, parameterDescriptor, value, conversionItem.MinValue,
						conversionItem.MaxValue, activeConversionUnit, out invalidText))
					{
						return false;
					}
					if (!IsValueWithinLimits(dataSet, parameterDescriptor, value, conversionItem.MinimumDataObject,
						conversionItem.MaximumDataObject, activeConversionUnit, out invalidText))
					{
						return false;
					}
				}
			}

			return true;
		}

		/// <summary>
		/// Checks a raw value against the data object's own bounds only, with no unit or rounding.
		/// The message shows the bound as is, and on success invalidText is an empty string rather
		/// than null.
		/// </summary>
		public virtual bool IsValid(DataObjectDescriptor dataObject, object rawValue, out string invalidText)
		{
			invalidText = "";

			if (dataObject == null) throw new ArgumentNullException("dataObject");

			var numberDataObjectDescriptor = dataObject as NumberDataObjectDescriptor;

			if (numberDataObjectDescriptor == null)
			{
				throw new InvalidCastException("dataObject should be of type NumberDataObjectDescriptor");
			}

			var value = ConvertAndHandleSeparators(rawValue);

			if (value > numberDataObjectDescriptor.MaxValue)
			{
				invalidText = string.Format(mKernel.Localization.GetResString(Config.StringResource + "INVALID_TEXT_VALUE_CANNOT_BE_GREATER_THAN"), numberDataObjectDescriptor.MaxValue);
				return false;
			}

			if (value < numberDataObjectDescriptor.MinValue)
			{
				invalidText = string.Format(mKernel.Localization.GetResString(Config.StringResource + "INVALID_TEXT_VALUE_CANNOT_BE_LESS_THAN"), numberDataObjectDescriptor.MinValue);
				return false;
			}

			return true;
		}

		/// <summary>
		/// Both bounds must come from the same source, both fixed values or both data objects; any
		/// other combination throws InvalidOperationException.
		/// </summary>
		private static double CalculateMaximumValueForIntervalConversion(IParameterDataSet dataSet, DimensionConversionItemDescriptor conversionItem)
		{
			double result;
			double minValue;

			if(conversionItem.MinValue.HasValue && conversionItem.MaxValue.HasValue)
			{
				minValue = conversionItem.MinValue.Value;
				result = conversionItem.MaxValue.Value - minValue;
			}
			else if (conversionItem.MinimumDataObject != null && conversionItem.MaximumDataObject != null)
			{
				minValue = ConvertAndHandleSeparators(dataSet.GetValue(conversionItem.MinimumDataObject));
				result = ConvertAndHandleSeparators(dataSet.GetValue(conversionItem.MaximumDataObject)) - minValue;
			}
			else
			{
				throw new InvalidOperationException(string.Format("Maximum value for interval conversion can't be calculated. Both, minimum and maximum value must be defined for dimension conversion item '{0}'.", conversionItem.Id));
			}
			return result;
		}

		#endregion

		#region GetUnit

		/// <summary>
		/// An explicit unit on the parameter always wins; otherwise the unit is looked up through
		/// the current dimension.
		/// </summary>
		public UnitDescriptor GetUnit(IParameterDataSet dataSet, ParameterDescriptor parameterDescriptor)
		{
			if (dataSet == null) throw new ArgumentNullException("dataSet");
			var numberParameterDescriptor = parameterDescriptor.Cast<NumberParameterDescriptor>();
			if (numberParameterDescriptor.Unit != null)
			{
				return numberParameterDescriptor.Unit;
			}

			var dimension = GetDimension(dataSet, numberParameterDescriptor);
			return GetUnit(dataSet, numberParameterDescriptor, dimension);
		}

		/// <summary>
		/// Without a usable unit-selection enumeration, a single unit is taken as it is, and among
		/// several the one with factor 1 and offset 0 is chosen, which is null if none matches.
		/// With an enumeration, the data set value is unboxed as int and mapped to its enum item by
		/// ordinal, then to the unit by item id; if either lookup fails, KeyNotFoundException is
		/// thrown.
		/// </summary>
		private static UnitDescriptor GetUnit(IParameterDataSet dataSet, NumberParameterDescriptor numberParameterDescriptor, DimensionDescriptor dimension)
		{
			UnitDescriptor currentlySelectedUnit;

			var unitDataObj = dimension.UnitDataObject;
			if (unitDataObj == null || unitDataObj.Enumeration == null || !unitDataObj.Enumeration.Items.Any())
			{
				var units = dimension.Units;
				if (units == null || !units.Any())
				{
					throw new Exception(string.Format("Can not find units for NumberDataObjectDescriptor. DataObj with internal id {0}",
						numberParameterDescriptor.DataObject.InternalId));
				}

				currentlySelectedUnit = units.Count == 1
					? units[0]
					: units.FirstOrDefault(u => u.Factor == 1 && u.Offset == 0);
			}
			else
			{
				var currentSelectedUnitOrdinal = (int)dataSet.GetValue(unitDataObj);

				var currentlySelectedUnitEnumItem = unitDataObj.Enumeration.Items.FirstOrDefault(unitEnumItem => unitEnumItem.Ordinal == currentSelectedUnitOrdinal);
				if (currentlySelectedUnitEnumItem == null)
				{
					throw new KeyNotFoundException(string.Format("Cannot find enumeration item descriptor with ordinal '{0}'", currentSelectedUnitOrdinal));
				}

				var unit = dimension.Units.FirstOrDefault(u => u.OrdinalItemRef == currentlySelectedUnitEnumItem.ItemId);
				if (unit == null)
				{
					throw new KeyNotFoundException(string.Format("Cannot find unit descriptor with item id '{0}'", currentlySelectedUnitEnumItem.ItemId));
				}

				currentlySelectedUnit = unit;
			}
			return currentlySelectedUnit;
		}

		/// <summary>
		/// Looks up the unit by exact name within the current dimension; an unknown name throws
		/// instead of returning null.
		/// </summary>
		public UnitDescriptor GetUnit(IParameterDataSet dataSet, ParameterDescriptor parameterDescriptor, string unitName)
		{
			var numberParameterDescriptor = parameterDescriptor.Cast<NumberParameterDescriptor>();
			if (!(numberParameterDescriptor.DataObject is NumberDataObjectDescriptor))
			{
				throw new ArgumentException("Unable to extract 'NumberDataObjectDescriptor' from DataObject");
			}

			var dimension = GetDimension(dataSet, numberParameterDescriptor);
			var selectedUnit = dimension.Units.FirstOrDefault(u => u.Name == unitName);

			if (selectedUnit == null)
			{
				throw new KeyNotFoundException(string.Format("Can not find units in FloatDataObjectDescriptor.UnitDataObject. DataObj with internal id {0} by unitName '{1}'", numberParameterDescriptor.DataObject.InternalId, unitName));
			}
			return selectedUnit;
		}

		#endregion GetUnit

		/// <summary>
		/// Null or an empty string maps to null, so an unset value stays distinct from 0.
		/// </summary>
		public virtual object ConvertRawValueToLogicSpecificValue(object rawValue)
		{
			if (rawValue != null && !string.IsNullOrEmpty(Convert.ToString(rawValue)))
			{
				return ConvertAndHandleSeparators(rawValue);
			}
			return null;
		}

		/// <summary>
		/// Ordering, equality and ExclusiveOr operators compare the values as doubles, while the
		/// bitwise operators and NotSet compare them as uint. CompareValues performs the actual
		/// comparison; any other operator throws.
		/// </summary>
		public virtual bool IsDependencyFulfilled(IParameterDataSet dataSet, DependencyConditionDescriptor dependencyCondition,
												object valueFromDataSet)
		{
			switch (dependencyCondition.DependencyOperator)
			{
				case DependencyOperator.More:
				case DependencyOperator.MoreOrEqual:
				case DependencyOperator.Less:
				case DependencyOperator.LessOrEqual:
				case DependencyOperator.Equal:
				case DependencyOperator.ExclusiveOr:
					var value = ConvertAndHandleSeparators(valueFromDataSet);
					var compare = ConvertAndHandleSeparators(dependencyCondition.CompareValue);
					return dependencyCondition.DependencyOperator.CompareValues(value, compare);
				case DependencyOperator.BitwiseAnd:
				case DependencyOperator.BitwiseNot:
				case DependencyOperator.BitwiseOr:
				case DependencyOperator.BitwiseXOr:
				case DependencyOperator.NotSet:
					var valueAsUint = Convert.ToUInt32(valueFromDataSet);
					// Only the literal "0x" is removed and the rest is parsed as base 16, so
					// "0x0F" gives 15 and "10" gives 16.
					var compareValue = Convert.ToUInt32(dependencyCondition.CompareValue.Replace("0x", ""), 16);
					return dependencyCondition.DependencyOperator.CompareValues(valueAsUint, compareValue);
				default:
					throw new ArgumentOutOfRangeException(
						string.Format("IsDependencyFulfilled is not defined for dependency operator '{0}'.",
									Enum.GetName(typeof(DependencyOperator), dependencyCondition.DependencyOperator)));
			}
		}

		public string ConvertValueForDownload(IParameterDataSet dataSet, DataObjectDescriptor dataObject)
		{
			return OnConvertValueForDownload(dataSet, dataObject);
		}

		/// <summary>
		/// Receives the base value, the non-zero factor, the unit offset and the decimal count, and
		/// returns the number that is then formatted with that many decimals.
		/// </summary>
		protected abstract double CalculateDisplayValue(double value, double factor, float offset, int decimals);
		protected abstract string OnConvertValueForDownload(IParameterDataSet dataSet, DataObjectDescriptor dataObject);
		#endregion IParameterLogic

		/// <summary>
		/// Rewrites both '.' and ',' to the current culture's decimal separator before parsing, so
		/// "12.5" and "12,5" both give 12.5. Any input passes through ToString first, and null
		/// gives 0.
		/// </summary>
		private static double ConvertAndHandleSeparators(object displayValue)
		{
			if (displayValue == null)
			{
				return 0;
			}
			return Convert.ToDouble(displayValue.ToString().Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator)
												.Replace(",", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator));
		}

		/// <summary>
		/// With 0 decimals only digits with an optional minus sign are accepted, and for unsigned
		/// parameters only digits. Otherwise an optional minus sign, an integer part, and either
		/// '.' or ',' followed by 1 up to decimalCount digits are accepted.
		/// </summary>
		public virtual string GetRegularExpressionPattern(IParameterDataSet dataSet, ParameterDescriptor descriptor)
		{
			if (dataSet == null) throw new ArgumentNullException("dataSet");
			if (descriptor == null) throw new ArgumentNullException("descriptor");

			// Decimals come from the active unit plus AdditionalDecimals and are never below 0.
			var decimalCount = this.GetDecimals(dataSet, descriptor);

			if (decimalCount == 0)
			{
				return descriptor is UIntParameterDescriptor ? UnsignedIntegerPattern : SignedIntegerPattern;
			}

			// The decimal count becomes the upper bound of the fraction-digit quantifier; 3 gives
			// {1,3}.
			string format = decimalCount.ToString(CultureInfo.InvariantCulture);

			// Unsigned parameters get the integer-only pattern here as well, so fractional input
			// is rejected for them whatever the decimal count.
			if(descriptor is UIntParameterDescriptor)
			{
				return UnsignedIntegerPattern;
			}

			return GetRegExpression(format);
		}

		/// <summary>
		/// Produces two alternatives: a signed integer, or a signed integer followed by one '.' or
		/// ',' and 1 to N digits. With "2" the tail is [0-9]{1,2}$, and an empty format leaves {1},
		/// exactly one digit.
		/// </summary>
		private string GetRegExpression(string format)
		{
			if (!string.IsNullOrEmpty(format))
			{
				format = "," + format;
			}
			return @"(^-?[0-9]+$)|(^-?[0-9]+(\,|\.)[0-9]{1" + format + "}$)";
		}

		/// <summary>
		/// Number parameters always report both limits as available.
		/// </summary>
		public bool HasHighLimit
		{
			get { return true; }
		}

		public bool HasLowLimit
		{
			get { return true; }
		}

		/// <summary>
		/// The limit is computed in base units, then passed through display conversion without
		/// dimension conversion. It is formatted with the current culture and parsed back, so it is
		/// rounded to the active decimals: 12.346 with 2 decimals gives 12.35 when
		/// CalculateDisplayValue leaves the value unchanged.
		/// </summary>
		public double GetHighLimit(IParameterDataSet dataSet, ParameterDescriptor parameterDescriptor)
		{
			var baseResult = GetHighLimitInternal(dataSet, (NumberParameterDescriptor)parameterDescriptor);
			var unit = GetUnit(dataSet, parameterDescriptor);
			return Convert.ToDouble(ConvertFromValueToDisplayValueInternal(dataSet, parameterDescriptor, null, unit, baseResult));
		}

		public double GetLowLimit(IParameterDataSet dataSet, ParameterDescriptor parameterDescriptor)
		{
			var baseResult = GetLowLimitInternal(dataSet, (NumberParameterDescriptor)parameterDescriptor);
			var unit = GetUnit(dataSet, parameterDescriptor);
			return Convert.ToDouble(ConvertFromValueToDisplayValueInternal(dataSet, parameterDescriptor, null, unit, baseResult));
		}

		/// <summary>
		/// Same as GetHighLimit except that the data set supplies the unit by id; decimals still
		/// follow the active unit.
		/// </summary>
		public double GetHighLimitByUnit(IParameterDataSet dataSet, ParameterDescriptor parameterDescriptor, string unitId)
		{
			var baseResult = GetHighLimitInternal(dataSet, (NumberParameterDescriptor)parameterDescriptor);
			var unit = dataSet.GetUnit(parameterDescriptor, unitId);
			return Convert.ToDouble(ConvertFromValueToDisplayValueInternal(dataSet, parameterDescriptor, null, unit, baseResult));
		}

		public double GetLowLimitByUnit(IParameterDataSet dataSet, ParameterDescriptor parameterDescriptor, string unitId)
		{
			var baseResult = GetLowLimitInternal(dataSet, (NumberParameterDescriptor)parameterDescriptor);
			var unit = dataSet.GetUnit(parameterDescriptor, unitId);
			return Convert.ToDouble(ConvertFromValueToDisplayValueInternal(dataSet, parameterDescriptor, null, unit, baseResult));
		}

		/// <summary>
		/// IsValid uses this as its default unit.
		/// </summary>
		public UnitDescriptor GetActiveUnit(IParameterDataSet dataSet, ParameterDescriptor parameterDescriptor)
		{
			return GetUnit(dataSet, parameterDescriptor);
		}

		/// <summary>
		/// Returns null when no dimension is resolved; otherwise a new array of that dimension's
		/// units.
		/// </summary>
		public UnitDescriptor[] GetAllUnits(IParameterDataSet dataSet, ParameterDescriptor parameterDescriptor)
		{
			var dimension = this.GetDimension(dataSet, parameterDescriptor);
			if (dimension != null)
				return dimension.Units.ToArray();
			else
				return null;
		}

		/// <summary>
		/// The id is matched against unit names by this class's GetUnit, while
		/// SetDisplayValueByUnit asks the data set for the unit instead.
		/// </summary>
		public double GetDisplayValueByUnit(IParameterDataSet dataSet, ParameterDescriptor parameterDescriptor, string unitId)
		{
			var unit = this.GetUnit(dataSet, parameterDescriptor, unitId);
			var value = dataSet.GetValue(parameterDescriptor.DataObject);
			return Convert.ToDouble(this.ConvertFromValueToDisplayValue(dataSet, parameterDescriptor, unit, value));
		}

		/// <summary>
		/// Converts text given in that unit to a stored value and writes it to the data set; no
		/// validation is done here.
		/// </summary>
		public void SetDisplayValueByUnit(IParameterDataSet dataSet, ParameterDescriptor parameterDescriptor, string unitId, string displayValue)
		{
			var unit = dataSet.GetUnit(parameterDescriptor, unitId);
			var value = ConvertFromDisplayValueToValue(dataSet, parameterDescriptor, unit, displayValue);
			dataSet.SetValue(parameterDescriptor.DataObject, value);
		}

		/// <summary>
		/// The active unit is always used, not a unit a caller may have passed elsewhere. For
		/// example, unit decimals 2 and AdditionalDecimals -3 give -1, which is raised to 0.
		/// </summary>
		public int GetDecimals(IParameterDataSet dataSet, ParameterDescriptor parameterDescriptor)
		{
			if (dataSet == null) throw new ArgumentNullException("dataSet");

			var numberParameterDescriptor = parameterDescriptor.Cast<NumberParameterDescriptor>();

			// number of decimals will be read from unit
			int decimals = 0;
			var activeUnit = GetUnit(dataSet, numberParameterDescriptor);
			if (activeUnit != null)
			{
				decimals = activeUnit.Decimals;
			}

			// if additional decimals are defined, will be added here
			decimals += numberParameterDescriptor.AdditionalDecimals;
			
			// number of decimals can't be negative, if unit descriptor and/or additional decimals are
			// defined not correctly, number of decimals will be set to 0
			if (decimals < 0)
				decimals = 0;

			return decimals;
		}

		/// <summary>
		/// Without dimension conversion the tightest of up to three upper bounds wins: data object
		/// 100, parameter 80 and max data object 90 give 80. With a conversion, the item's span
		/// (interval) or its maximum is used; if neither is defined, a debug message is written and
		/// 0 is returned.
		/// </summary>
		private double GetHighLimitInternal(IParameterDataSet dataSet, NumberParameterDescriptor numberParameterDescriptor)
		{
			if (numberParameterDescriptor.DimensionConversion == null)
			{
				var header = (NumberDataObjectDescriptor)numberParameterDescriptor.DataObject;
				var result = header.MaxValue;
				if (numberParameterDescriptor.MaximumValue.HasValue)
				{
					result = Math.Min(numberParameterDescriptor.MaximumValue.Value, header.MaxValue);
				}
				if (numberParameterDescriptor.MaximumDataObject != null)
				{
					result = Math.Min(Convert.ToDouble(dataSet.GetValue(numberParameterDescriptor.MaximumDataObject)), result);
				}
				return result;
			}

			if (numberParameterDescriptor.DimensionConversion.IntervalConversion)
			{
				var conversionItem = GetDimensionConversionItem(dataSet, numberParameterDescriptor.DimensionConversion);
				return CalculateMaximumValueForIntervalConversion(dataSet, conversionItem);
			}
			var conversionItemForMaxValue = GetDimensionConversionItem(dataSet, numberParameterDescriptor.DimensionConversion);
			if (conversionItemForMaxValue.MaxValue.HasValue)
			{
				return conversionItemForMaxValue.MaxValue.Value;
			}
			if (conversionItemForMaxValue.MaximumDataObject != null)
			{
				return Convert.ToDouble(dataSet.GetValue(conversionItemForMaxValue.MaximumDataObject));
			}
			string message = string.Format("Can't determine maximum value for dimension conversion '{0}'",
				conversionItemForMaxValue.Id);
			System.Diagnostics.Debug.WriteLine(message);
			return 0;
		}

		/// <summary>
		/// Mirrors GetHighLimitInternal by taking the largest lower bound. For interval conversion
		/// the lower limit is 0, which matches the validation range 0..span.
		/// </summary>
		private double GetLowLimitInternal(IParameterDataSet dataSet, NumberParameterDescriptor numberParameterDescriptor)
		{
			if (numberParameterDescriptor.DimensionConversion == null)
			{
				var header = (NumberDataObjectDescriptor)numberParameterDescriptor.DataObject;
				var result = header.MinValue;
				if (numberParameterDescriptor.MinimumValue.HasValue)
				{
					result = Math.Max(numberParameterDescriptor.MinimumValue.Value, header.MinValue);
				}
				if (numberParameterDescriptor.MinimumDataObject != null)
				{
					result = Math.Max(Convert.ToDouble(dataSet.GetValue(numberParameterDescriptor.MinimumDataObject)), result);
				}
				return result;
			}

			if (numberParameterDescriptor.DimensionConversion.IntervalConversion)
			{
				return 0;
			}
			var conversionItemForMinValue = GetDimensionConversionItem(dataSet, numberParameterDescriptor.DimensionConversion);
			if (conversionItemForMinValue.MinValue.HasValue)
			{
				return conversionItemForMinValue.MinValue.Value;
			}
			if (conversionItemForMinValue.MinimumDataObject != null)
			{
				return Convert.ToDouble(dataSet.GetValue(conversionItemForMinValue.MinimumDataObject));
			}
			string message = string.Format("Can't determine minimum value for dimension conversion '{0}'",
				conversionItemForMinValue.Id);
			System.Diagnostics.Debug.WriteLine(message);
			return 0;
		}

		/// <summary>
		/// Bounds are read from the data set at call time. The value is first rounded to the active
		/// decimals, so with 1 decimal and a maximum of 10, an input of 10.04 becomes 10.0 and
		/// passes. The maximum is checked before the minimum.
		/// </summary>
		private bool IsValueWithinLimits(IParameterDataSet dataSet, ParameterDescriptor parameterDescriptor, double value,
			NumberDataObjectDescriptor minimumDataObject, NumberDataObjectDescriptor maximumDataObject,
			UnitDescriptor unit, out string invalidText)
		{
			var decimals = GetDecimals(dataSet, parameterDescriptor);
			var roundedValue = decimals == 0 ? value : Math.Round(value, decimals);

			if (maximumDataObject != null)
			{
				var maxValue = ConvertAndHandleSeparators(dataSet.GetValue(maximumDataObject));

				if (roundedValue > maxValue)
				{
					invalidText = BuildInvalidCannotBeGreatherThan(dataSet, parameterDescriptor, maxValue, unit);
					return false;
				}
			}

			if (minimumDataObject != null)
			{
				var minValue = ConvertAndHandleSeparators(dataSet.GetValue(minimumDataObject));

				if (roundedValue < minValue)
				{
					invalidText = BuildInvalidTextCannotBeLessThan(dataSet, parameterDescriptor, minValue, unit);
					return false;
				}
			}

			invalidText = null;
			return true;
		}

		/// <summary>
		/// Same rounding and check order as the data-object overload; a null bound is ignored.
		/// </summary>
		private bool IsValueWithinLimits(IParameterDataSet dataSet, ParameterDescriptor parameterDescriptor, double value,
			double? minValue, double? maxValue,
			UnitDescriptor unit, out string invalidText)
		{
			var decimals = GetDecimals(dataSet, parameterDescriptor);
			var roundedValue = decimals == 0 ? value : Math.Round(value, decimals);

			if (maxValue.HasValue && roundedValue > maxValue.Value)
			{
				invalidText = BuildInvalidCannotBeGreatherThan(dataSet, parameterDescriptor, maxValue.Value, unit);
				return false;
			}

			if (minValue.HasValue && roundedValue < minValue.Value)
			{
				invalidText = BuildInvalidTextCannotBeLessThan(dataSet, parameterDescriptor, minValue.Value, unit);
				return false;
			}

			invalidText = null;
			return true;
		}

		/// <summary>
		/// Formats the bound in the given unit through display conversion without dimension
		/// conversion, then inserts it into the localized template.
		/// </summary>
		private string BuildInvalidTextCannotBeLessThan(IParameterDataSet dataSet, ParameterDescriptor parameterDescriptor, double minValue, UnitDescriptor unit)
		{
			var displayValue = ConvertFromValueToDisplayValueInternal(dataSet, parameterDescriptor, null, unit, minValue);
			return string.Format(mKernel.Localization.GetResString(Config.StringResource + "INVALID_TEXT_VALUE_CANNOT_BE_LESS_THAN"), displayValue);
		}

		private string BuildInvalidCannotBeGreatherThan(IParameterDataSet dataSet, ParameterDescriptor parameterDescriptor, double maxValue, UnitDescriptor unit)
		{
			var displayValue = ConvertFromValueToDisplayValueInternal(dataSet, parameterDescriptor, null, unit, maxValue);
			return string.Format(mKernel.Localization.GetResString(Config.StringResource + "INVALID_TEXT_VALUE_CANNOT_BE_GREATER_THAN"), displayValue);
		}

		/// <summary>
		/// Follows the OtherDimensionConversion links from the selected item until an item has
		/// none, and returns that last item. Limits, dimension and units are all taken from it.
		/// </summary>
		private DimensionConversionItemDescriptor GetDimensionConversionItem(IParameterDataSet dataSet, DimensionConversionDescriptor dimensionConversion)
		{
			var dimensionConversionItem = GetDimensionConversionItemWithinOneDimensionConversion(dataSet, dimensionConversion);
			var otherDimensionConversion = dimensionConversionItem.OtherDimensionConversion;
			while (otherDimensionConversion != null)
			{
				dimensionConversionItem = GetDimensionConversionItemWithinOneDimensionConversion(dataSet, otherDimensionConversion);
				otherDimensionConversion = dimensionConversionItem.OtherDimensionConversion;
			}
			return dimensionConversionItem;
		}

		/// <summary>
		/// Without a selection data object the first item is used. Otherwise the data set value is
		/// read as an enumeration ordinal, mapped to its enum item, then to the conversion item
		/// whose EnumOrdinalRef equals that item id. An unknown ordinal or unmatched item falls
		/// back to the first item, and an empty item list throws.
		/// </summary>
		private DimensionConversionItemDescriptor GetDimensionConversionItemWithinOneDimensionConversion(IParameterDataSet dataSet, DimensionConversionDescriptor dimensionConversion)
		{
			var selectionDescriptor = dimensionConversion.ConversionSelectionDataObject;
			var items = dimensionConversion.DimensionConversionItems;

			if (items == null || items.Count == 0)
			{
				throw new Exception(string.Format("No conversion items found in the dimension conversion descriptor '{0}'.",dimensionConversion.Name));
			}

			if (selectionDescriptor == null)
			{
				return items[0];
			}
			var ordinalSelection = Convert.ToInt32(dataSet.GetValue(selectionDescriptor));
			var selectedEnumerationItem = selectionDescriptor.Enumeration.Items.Find(item => item.Ordinal == ordinalSelection);
			var conversionItem = selectedEnumerationItem == null
				? null
				: items.Find(item => item.EnumOrdinalRef == selectedEnumerationItem.ItemId);

			return conversionItem ?? items[0];
		}
	}
}
