/*
 * Handles a parameter whose value is an array of unsigned 32-bit integers, shown as one
 * semicolon-separated string. Each conversion or check splits the text on the separator and hands
 * each piece to the single-number logic of the NumberParameterLogic base through a lambda. It then
 * collects the results into a UInt32[] or joins them back into one string. Most entry points first
 * check the descriptor, or check that the value is a UInt32[]. Validation checks every element and
 * joins the per-element messages with line breaks.
 */
using DRASATOR.DeviceDescription;
using DRASATOR.DeviceDescription.Dependency;
using DRASATOR.DeviceDescription.ParameterDescriptors;
using Ixmetia.DTMKit.Engine;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DRASATOR.BusinessModel;

namespace DRASATOR.BusinessModel.Parameter.Logic
{
    public class UIntArrayParameterLogic : NumberParameterLogic
    {
        /// <summary>
        /// The same separator is used to split incoming text and to join outgoing text, so "1;2;3"
        /// maps to {1, 2, 3} and back.
        /// </summary>
        public const char SeparatorChar = ';';

        public UIntArrayParameterLogic(IKernel kernel, IParameterManager parameterManager)
            : base(kernel)
        {
        }

        /// <summary>
        /// Ignores dataSet and descriptor and returns the list pattern's text, so every array
        /// parameter shares one pattern.
        /// </summary>
        public override string GetRegularExpressionPattern(IParameterDataSet dataSet, ParameterDescriptor descriptor)
        {
            return SemicolonSeparatedValues.Regex.ToString();
        }

        /// <summary>
        /// The Int64 cast truncates toward zero and drops decimals: value 10, factor 1.5 and offset
        /// 0.4 give 15.4, which is shown as 15.
        /// </summary>
        protected override double CalculateDisplayValue(double value, double factor, float offset, int decimals)
        {
            return (Int64)(value * factor + offset);
        }

        protected override double ConvertToValueOfDefaultUnitFromUnit(string displayValue, ParameterDescriptor parameterDescriptor, UnitDescriptor unit)
        {
            ThrowInvalidCastExceptionIfNoUIntArrayParameterDescriptor(parameterDescriptor);

            return base.ConvertToValueOfDefaultUnitFromUnit(displayValue, parameterDescriptor, unit);
        }

        protected override object OnConvertFromDisplayValueToValue(IParameterDataSet dataSet, ParameterDescriptor parameterDescriptor, string displayValue)
        {
            ThrowInvalidCastExceptionIfNoUIntArrayParameterDescriptor(parameterDescriptor);

            // The base converts each piece, and its object result is narrowed with
            // Convert.ToUInt32, which throws OverflowException for negatives or values above
            // UInt32.MaxValue.
            Func<string, UInt32> convertUInt32ValueAsStringToUInt32 = (uint32ValueAsString) =>
                Convert.ToUInt32(base.OnConvertFromDisplayValueToValue(dataSet, parameterDescriptor, uint32ValueAsString));

            // The helper does the splitting, so "4;5" calls the lambda twice and returns {4, 5}.
            return GetAllUInt32ValuesFromDisplayValue(displayValue, convertUInt32ValueAsStringToUInt32);
        }

        protected override object OnConvertFromDisplayValueToValue(IParameterDataSet dataSet, ParameterDescriptor parameterDescriptor, UnitDescriptor unit, string displayValue)
        {
            ThrowInvalidCastExceptionIfNoUIntArrayParameterDescriptor(parameterDescriptor);

            // Same as the unit-less overload, but each piece is read in the given unit before it
            // is narrowed.
            Func<string, UInt32> convertUInt32ValueAsStringToUInt32 = (uint32ValueAsString) =>
                Convert.ToUInt32(base.OnConvertFromDisplayValueToValue(dataSet, parameterDescriptor, unit, uint32ValueAsString));

            return GetAllUInt32ValuesFromDisplayValue(displayValue, convertUInt32ValueAsStringToUInt32);
        }

        protected override string OnConvertFromValueToDisplayValue(IParameterDataSet dataSet, ParameterDescriptor parameterDescriptor, UnitDescriptor unit, object value)
        {
            ThrowInvalidCastExceptionIfNoUIntArrayParameterDescriptor(parameterDescriptor);

            // Each element is formatted separately in the given unit, and the helper joins the
            // results with the separator.
            Func<UInt32, string> convertUInt32ToString = (uint32Value) =>
                base.OnConvertFromValueToDisplayValue(dataSet, parameterDescriptor, unit, uint32Value);

            return GetDisplayValueFromAllUInt32Values(value, convertUInt32ToString);
        }

        protected override string OnConvertFromValueToCultureInvariantDisplayValue(IParameterDataSet dataSet, ParameterDescriptor parameterDescriptor, object value)
        {
            // Uses the unit-aware formatting with the unit from GetUnit, so both paths give
            // identical text for that unit.
            return OnConvertFromValueToDisplayValue(dataSet, parameterDescriptor, GetUnit(dataSet, parameterDescriptor), value);
        }

        protected override string OnConvertValueForDownload(IParameterDataSet dataSet, DataObjectDescriptor dataObject)
        {
            // The stored value is cast straight to UInt32[] and written as plain decimal numbers
            // joined by ';', with no unit or factor applied.
            return ConvertUInt32ArrayToConcatenatedString((UInt32[])dataSet.GetValue(dataObject));
        }

        public override object ConvertRawValueToLogicSpecificValue(object rawValue)
        {
            // Raw values must be whole list strings; an element the base cannot turn into a UInt32
            // fails in Convert.ToUInt32.
            if (!(rawValue is string))
            {
                throw new InvalidCastException("\"rawValue\" should be of type \"String\"");
            }

            Func<string, UInt32> convertUInt32ValueAsStringToUInt32 = (uint32ValueAsString) =>
                Convert.ToUInt32(base.ConvertRawValueToLogicSpecificValue(uint32ValueAsString));

            return GetAllUInt32ValuesFromDisplayValue((string)rawValue, convertUInt32ValueAsStringToUInt32);
        }

        public override bool IsDependencyFulfilled(IParameterDataSet dataSet, DependencyConditionDescriptor dependencyCondition, object valueFromDataSet)
        {
            ThrowInvalidCastExceptionIfValueIsNoUIntArray(valueFromDataSet);

            // All stops at the first element that fails the condition, and it returns true for an
            // empty array.
            return ((UInt32[])valueFromDataSet).All((uint32) =>
                base.IsDependencyFulfilled(dataSet, dependencyCondition, uint32));
        }

        public override bool IsValid(DataObjectDescriptor dataObject, object rawValue, out string invalidText)
        {
            ThrowInvalidCastExceptionIfValueIsNoUIntArray(rawValue);

            return AreAllUInt32ValuesValid((UInt32[])rawValue, dataObject, out invalidText);
        }

        public override bool IsValid(IParameterDataSet dataSet, ParameterDescriptor parameterDescriptor, string displayValue, UnitDescriptor unit, out string invalidText)
        {
            ThrowInvalidCastExceptionIfNoUIntArrayParameterDescriptor(parameterDescriptor);

            return AreAllUInt32ValuesValid(dataSet, parameterDescriptor, displayValue, unit, out invalidText);
        }

        private void ThrowInvalidCastExceptionIfNoUIntArrayParameterDescriptor(ParameterDescriptor parameterDescriptor)
        {
            // The result of Cast is discarded, so only the call's effect for descriptors of
            // another type matters here.
            parameterDescriptor.Cast<UIntArrayParameterDescriptor>();
        }

        private void ThrowInvalidCastExceptionIfValueIsNoUIntArray(object value)
        {
            if (!(value is UInt32[]))
            {
                throw new InvalidCastException("\"value\" should be of type \"UInt32[]\"");
            }
        }

        private bool AreAllUInt32ValuesValid(UInt32[] uint32Values, DataObjectDescriptor dataObject, out string concatenatedInvalidText)
        {
            bool result = true;
            concatenatedInvalidText = string.Empty;

            var invalidTextBuilder = new StringBuilder();

            // Checking continues after a failure so that the messages for every element are
            // collected.
            for (int i = 0; i < uint32Values.Length; i++)
            {

                string invalidText;
                if (!base.IsValid(dataObject, uint32Values[i], out invalidText))
                {
                    result = false;
                }

                // The index and length let the helper leave out the line break after the last
                // element.
                AppendInvalidText(invalidTextBuilder, invalidText, i, uint32Values.Length);
            }

            concatenatedInvalidText = invalidTextBuilder.ToString();

            return result;
        }

        private bool AreAllUInt32ValuesValid(IParameterDataSet parameterDataSet, ParameterDescriptor parameterDescriptor, string displayValue, UnitDescriptor unit, out string concatenatedInvalidText)
        {
            // Empty text splits into one empty piece, so it is validated as a single value, and
            // "1;;2" yields three pieces, the middle one empty.
            string[] uint32StringValues = displayValue.Split(SeparatorChar);
            bool result = true;

            var invalidTextBuilder = new StringBuilder();

            for (int i = 0; i < uint32StringValues.Length; i++)
            {

                string invalidText;
                if (!base.IsValid(parameterDataSet, parameterDescriptor, uint32StringValues[i],
                    unit, out invalidText))
                {
                    result = false;
                }

                AppendInvalidText(invalidTextBuilder, invalidText, i, uint32StringValues.Length);
            }

            concatenatedInvalidText = invalidTextBuilder.ToString();

            return result;
        }

        private static void AppendInvalidText(StringBuilder stringBuilder, string invalidText, int currentIndex, int arrayLength)
        {
            // Only non-empty messages are written, and only entries before the last get a line
            // break: messages "a", "", "b" give "a", a newline, then "b", while "a", "" leaves a
            // trailing newline.
            var isLastArrayEntry = currentIndex == arrayLength - 1;

            if (!string.IsNullOrEmpty(invalidText))
            {
                if (!isLastArrayEntry)
                {
                    stringBuilder.AppendLine(invalidText);
                }
                else
                {
                    stringBuilder.Append(invalidText);
                }
            }
        }

        private static UInt32[] GetAllUInt32ValuesFromDisplayValue(string displayValue, Func<string, UInt32> conversionFuncForEachUInt32StringValue)
        {
            var result = new List<uint>();

            // Pieces are converted in order, and the empty pieces produced by "" or a trailing ';'
            // are still passed to the conversion function.
            foreach (string uint32ValueAsString in displayValue.Split(SeparatorChar))
            {
                result.Add(conversionFuncForEachUInt32StringValue.Invoke(uint32ValueAsString));
            }

            return result.ToArray();
        }

        private static string GetDisplayValueFromAllUInt32Values(object value, Func<uint, string> funcForEachUInt32Value)
        {
            // Select is lazy, so each element is formatted while string.Join enumerates, and a
            // value that is not a UInt32[] throws InvalidCastException at the cast.
            var uint32DisplayValues = ((UInt32[])value).Select(funcForEachUInt32Value);

            return string.Join(SeparatorChar.ToString(), uint32DisplayValues);
        }

        public static string ConvertUInt32ArrayToConcatenatedString(UInt32[] uint32Array)
        {
            // The numbers are written in plain decimal with no unit handling: {1, 20, 300} becomes
            // "1;20;300", and an empty array becomes an empty string.
            var uint32ValuesAsString = uint32Array.Select((uint32) => Convert.ToString(uint32));

            return string.Join(SeparatorChar.ToString(), uint32ValuesAsString);
        }
    }
}
