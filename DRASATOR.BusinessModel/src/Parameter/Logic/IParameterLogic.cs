/*
 * Splits per-type parameter behaviour into logic interfaces that all derive from the IBaseLogic
 * marker, which the factory's generic constraint requires. IParameterLogic converts between stored
 * values, display strings and download strings, checks dependency conditions and validates input.
 * IValidityLogic carries only two validation overloads, ISelectionLogic covers enumeration choice,
 * and INumberLogic covers units, dimensions, limits and decimals. Most members take an
 * IParameterDataSet as first argument.
 */
using System.Collections.Generic;
using DRASATOR.DeviceDescription;
using DRASATOR.DeviceDescription.DataObjectDescriptors;
using DRASATOR.DeviceDescription.Dependency;
using DRASATOR.DeviceDescription.ParameterDescriptors;

namespace DRASATOR.BusinessModel.Parameter.Logic
{
    /// <summary>Marker of every logic the factory hands out.</summary>
    public interface IBaseLogic
    {
    }

    public interface IParameterLogic : IBaseLogic
    {
        /// <summary>
        /// Value to display string, using the data set's formatting, while the next overload gives
        /// a culture-invariant string. The overload after it converts for an explicitly given unit
        /// rather than the parameter's own.
        /// </summary>
        string ConvertFromValueToDisplayValue(IParameterDataSet dataSet, ParameterDescriptor parameterDescriptor, object value);
        string ConvertFromValueToCultureInvariantDisplayValue(IParameterDataSet dataSet, ParameterDescriptor parameterDescriptor, object value);
        string ConvertFromValueToDisplayValue(IParameterDataSet dataSet, ParameterDescriptor parameterDescriptor, UnitDescriptor unit, object value);
        /// <summary>
        /// The inverse conversion: the display string is parsed back to a stored value returned as
        /// object, optionally interpreted in a given unit.
        /// </summary>
        object ConvertFromDisplayValueToValue(IParameterDataSet dataSet, ParameterDescriptor parameterDescriptor, string displayValue);
        object ConvertFromDisplayValueToValue(IParameterDataSet dataSet, ParameterDescriptor parameterDescriptor, UnitDescriptor unit, string displayValue);
        /// <summary>
        /// The only conversion that takes neither data set nor descriptor, so its result can depend
        /// on the raw value alone.
        /// </summary>
        object ConvertRawValueToLogicSpecificValue(object rawValue);
        /// <summary>
        /// The value to test is passed separately from the data set it came from.
        /// </summary>
        bool IsDependencyFulfilled(IParameterDataSet dataSet, DependencyConditionDescriptor dependencyCondition, object valueFromDataSet);
        string ConvertValueForDownload(IParameterDataSet dataSet, DataObjectDescriptor dataObject);
        string GetRegularExpressionPattern(IParameterDataSet dataSet, ParameterDescriptor descriptor);
        /// <summary>
        /// On false, invalidText receives the reason; the unit overload validates a string entered
        /// in that unit.
        /// </summary>
        bool IsValid(IParameterDataSet dataSet, ParameterDescriptor parameterDescriptor, string displayValue, out string invalidText);
        bool IsValid(IParameterDataSet dataSet, ParameterDescriptor parameterDescriptor, string displayValue, UnitDescriptor unit, out string invalidText);
        /// <summary>
        /// Validates an already converted value of a data object, without any data set or display
        /// string.
        /// </summary>
        bool IsValid(DataObjectDescriptor dataObject, object value, out string invalidText);
    }

    /// <summary>
    /// Its two IsValid signatures are identical to overloads of IParameterLogic, so a single public
    /// method in an implementing class satisfies both interfaces.
    /// </summary>
    public interface IValidityLogic : IBaseLogic
    {
        bool IsValid(IParameterDataSet dataSet, ParameterDescriptor parameterDescriptor, string displayValue, UnitDescriptor unit, out string invalidText);
        bool IsValid(DataObjectDescriptor dataObject, object value, out string invalidText);
    }

    public interface ISelectionLogic : IBaseLogic
    {
        IEnumerable<string> GetVisibleEnumerationItems(IParameterDataSet parameterDataSet, EnumParameterDescriptor enumParameterDescriptor);
        /// <summary>
        /// Selects by integer ordinal, whereas visible items are returned as strings.
        /// </summary>
        void SetSelectionValueByIndex(IParameterDataSet parameterDataSet, ParameterDescriptor parameterDescriptor, int ordinal);
    }

    public interface INumberLogic : IBaseLogic
    {
        DimensionDescriptor GetDimension(IParameterDataSet dataSet, ParameterDescriptor descriptor);
        EnumDataObjectDescriptor[] GetDimensionConversionEnumDataObjects(IParameterDataSet dataSet, ParameterDescriptor descriptor);
        UnitDescriptor GetUnit(IParameterDataSet dataSet, ParameterDescriptor parameterDescriptor);
        UnitDescriptor GetUnit(IParameterDataSet dataSet, ParameterDescriptor parameterDescriptor, string unitName);
        /// <summary>
        /// Plain properties independent of any data set or descriptor, unlike the limit getters
        /// below.
        /// </summary>
        bool HasHighLimit { get; }
        bool HasLowLimit { get; }
        double GetHighLimit(IParameterDataSet dataSet, ParameterDescriptor parameterDescriptor);
        double GetLowLimit(IParameterDataSet dataSet, ParameterDescriptor parameterDescriptor);
        /// <summary>
        /// Unit-specific limits are addressed by a unit id string.
        /// </summary>
        double GetHighLimitByUnit(IParameterDataSet dataSet, ParameterDescriptor parameterDescriptor, string unitId);
        double GetLowLimitByUnit(IParameterDataSet dataSet, ParameterDescriptor parameterDescriptor, string unitId);
        UnitDescriptor GetActiveUnit(IParameterDataSet dataSet, ParameterDescriptor parameterDescriptor);
        UnitDescriptor[] GetAllUnits(IParameterDataSet dataSet, ParameterDescriptor parameterDescriptor);
        /// <summary>
        /// Reading by unit returns a double, while writing takes a display string in that unit.
        /// </summary>
        double GetDisplayValueByUnit(IParameterDataSet dataSet, ParameterDescriptor parameterDescriptor, string unitId);
        void SetDisplayValueByUnit(IParameterDataSet dataSet, ParameterDescriptor parameterDescriptor, string unitId, string displayValue);
        int GetDecimals(IParameterDataSet dataSet, ParameterDescriptor parameterDescriptor);
    }
}
