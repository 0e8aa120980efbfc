/*
 * Translates enum parameter values between stored ordinals and the text users see, and checks
 * display text against item visibility. An ordinal is resolved to its enumeration item, and that
 * item's ID is the key into both the descriptor's item labels and its optional per-item string
 * data objects. A non-empty string data object value in the data set takes precedence over the
 * static label when building display text. Text is turned back into an ordinal by matching labels
 * first and string data object values second. Visibility comes from the per-device state manager
 * of the parameter manager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRASATOR.DeviceDescription;
using DRASATOR.DeviceDescription.DataObjectDescriptors;
using DRASATOR.DeviceDescription.Dependency;
using DRASATOR.DeviceDescription.ParameterDescriptors;
using Ixmetia.Common.Localization;
using Ixmetia.Common.Remoting;
using Ixmetia.DTMKit.Engine;
using Ixmetia.IDTMKitRemote.Exceptions;
using String = System.String;

namespace DRASATOR.BusinessModel.Parameter.Logic
{
    /// <summary>
    /// Parameter Logic für einen Enum-Parameter.
    /// </summary>
    public class EnumParameterLogic : RemotingObject, IParameterLogic, IBaseLogic, ISelectionLogic, IValidityLogic
    {
        /// <summary>
        /// Used only to load the localized message that IsValid returns for a rejected item.
        /// </summary>
        private readonly IKernel mKernel;
        /// <summary>
        /// Supplies the per-device state managers whose visibility managers decide which items are
        /// offered and accepted.
        /// </summary>
        private readonly IParameterManager mParameterManager;

        public EnumParameterLogic(IKernel kernel, IParameterManager parameterManager)
        {
            mKernel = kernel;
            mParameterManager = parameterManager;
        }

        public string ConvertFromValueToDisplayValue(IParameterDataSet parameterDataSet, ParameterDescriptor parameterDescriptor, object value)
        {
            return ConvertFromValueToDisplayValueInternal(parameterDataSet, parameterDescriptor, value);
        }

        public string ConvertFromValueToCultureInvariantDisplayValue(IParameterDataSet parameterDataSet, ParameterDescriptor parameterDescriptor, object value)
        {
            // Same lookup as the overload above, but falls back to the label's "en" text instead
            // of the current-culture text.
            return ConvertFromValueToDisplayValueInternal(parameterDataSet, parameterDescriptor, value, true);
        }

        /// <summary>
        /// Precedence is string data object value first, then label. For example, if ordinal 1 maps
        /// to item "B" and the data set holds "Pump 2" in B's string data object, the result is
        /// "Pump 2"; otherwise it is B's label text.
        /// </summary>
        private String ConvertFromValueToDisplayValueInternal(IParameterDataSet parameterDataSet, ParameterDescriptor parameterDescriptor, object value, bool invariantCulture = false)
        {
            if (parameterDataSet == null)
            {
                throw new ArgumentNullException("parameterDataSet");
            }
            if (parameterDescriptor == null)
            {
                throw new ArgumentNullException("parameterDescriptor");
            }

            // Convert from ordinal value to enumeration item
            int ordinal = ConvertToInt32(value);
            EnumParameterDescriptor enumParameterDescriptor = parameterDescriptor.Cast<EnumParameterDescriptor>();
            // Throws KeyNotFoundException when no item has this ordinal, and InvalidCastException
            // when the data object is not an enum data object.
            string enumerationItemId = GetEnumerationItemFromOrdinal(GetEnumDataObject(enumParameterDescriptor), ordinal).ItemId;

            string stringDataObjectValue = GetStringDataObjectValue(parameterDataSet, enumParameterDescriptor, enumerationItemId);
            if (stringDataObjectValue != null)
            {
                return stringDataObjectValue;
            }

            Ixmetia.Common.Localization.String displayValue = enumParameterDescriptor.EnumerationItemLabels[enumerationItemId].Text;
            // Uses the "en" entry as the culture-invariant text, so the result does not depend on
            // the current UI culture.
            return invariantCulture ? displayValue.Values["en"] : displayValue.Value;
        }

        /// <summary>
        /// Returns null, so the caller falls back to the label, when the item has no string data
        /// object or its data set value is empty. The parameter is an item ID, the same key used by
        /// EnumerationItemLabels.
        /// </summary>
        private static string GetStringDataObjectValue(IParameterDataSet parameterDataSet, EnumParameterDescriptor enumParameterDescriptor, string enumerationItemOrdinalRef)
        {
            if (enumParameterDescriptor.StringDataObjectByOrdinalRef.ContainsKey(enumerationItemOrdinalRef))
            {
                String dataSetValue = parameterDataSet.GetValue(enumParameterDescriptor.StringDataObjectByOrdinalRef[enumerationItemOrdinalRef]).ToString();
                if (!String.IsNullOrEmpty(dataSetValue))
                {
                    return dataSetValue;
                }
            }

            return null;
        }

        /// <summary>
        /// Same precedence as ConvertFromValueToDisplayValueInternal, but always takes the
        /// current-culture label text. It works from an item ID rather than an ordinal.
        /// </summary>
        private static String GetDisplayValueOfEnumerationItem(IParameterDataSet parameterDataSet, EnumParameterDescriptor enumParameterDescriptor, string enumerationItemOrdinalRef)
        {
            string stringDataObjectValue = GetStringDataObjectValue(parameterDataSet, enumParameterDescriptor, enumerationItemOrdinalRef);
            if (stringDataObjectValue != null)
            {
                return stringDataObjectValue;
            }
            
            return enumParameterDescriptor.EnumerationItemLabels[enumerationItemOrdinalRef].Text.Value;
        }

        /// <summary>
        /// Parses the value's string form. A boxed 3 or "3" gives 3, while "3.0" or "abc" throws
        /// InvalidCastException. A null value throws NullReferenceException at ToString.
        /// </summary>
        private static int ConvertToInt32(object value)
        {
            int intValue;
            if (!int.TryParse(value.ToString(), out intValue))
            {
                throw new InvalidCastException(string.Format("Cannot cast value {0} to integer.", value));
            }

            return intValue;
        }

        private static EnumDataObjectDescriptor GetEnumDataObject(ParameterDescriptor parameterDescriptor)
        {
            EnumDataObjectDescriptor enumDataObject = parameterDescriptor.DataObject as EnumDataObjectDescriptor;
            if (enumDataObject == null)
            {
                throw new InvalidCastException(String.Format("parameterDescriptor.DataObject '{0}' (internalId={1}) of parameter '{2}' (ID={3}) should be of type EnumDataObjectDescriptor<EnumerationItemDescriptor>.", parameterDescriptor.DataObject.Name, parameterDescriptor.DataObject.InternalId, parameterDescriptor.Label.Text.Value, parameterDescriptor.MenuNumber));
            }

            return enumDataObject;
        }

        /// <summary>
        /// Ordinals need not be contiguous, so the lookup searches the items by value instead of
        /// indexing the list.
        /// </summary>
        private static EnumerationItemDescriptor GetEnumerationItemFromOrdinal(EnumDataObjectDescriptor enumDataObject, int ordinal)
        {
            EnumerationItemDescriptor item = enumDataObject.Enumeration.Items.FirstOrDefault(x => x.Ordinal == ordinal);
            if (item == null)
            {
                throw new KeyNotFoundException(string.Format("EnumerationDescriptor<T> Item with Ordinal == {0} was not found.", ordinal));
            }

            return item;
        }

        public string ConvertFromValueToDisplayValue(IParameterDataSet parameterDataSet, ParameterDescriptor parameterDescriptor, UnitDescriptor unit, object value)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Reverses ConvertFromValueToDisplayValue. Labels are matched first, and only if no label
        /// fits are the data set's string data object values searched. For example, with labels
        /// {A:"Off", B:"On"} and ordinals A=0, B=1, "On" resolves to key "B" and returns 1.
        /// </summary>
        public object ConvertFromDisplayValueToValue(IParameterDataSet parameterDataSet, ParameterDescriptor parameterDescriptor, string displayValue)
        {
            if (parameterDataSet == null)
            {
                throw new ArgumentNullException("parameterDataSet");
            }
            if (parameterDescriptor == null)
            {
                throw new ArgumentNullException("parameterDescriptor");
            }

            // Convert from enumeration item to ordinal value
            EnumParameterDescriptor selectionParameterDescriptor = parameterDescriptor.Cast<EnumParameterDescriptor>();
            EnumDataObjectDescriptor enumDataObject = GetEnumDataObject(selectionParameterDescriptor);
            string enumerationItemOrdinalRef = string.Empty;

            // Matches against the current-culture Text.Value, so text produced by the
            // culture-invariant converter only matches when it equals that text. When nothing
            // matches, FirstOrDefault yields a default pair whose Key is null, which the next
            // check detects.
            KeyValuePair<string, Label> enumerationItemLabel = selectionParameterDescriptor.EnumerationItemLabels.FirstOrDefault(x => x.Value.Text.Value == displayValue);
            if (string.IsNullOrEmpty(enumerationItemLabel.Key))
            {
                // Without any string data objects there is no second place to look, so the
                // unmatched text is rejected immediately.
                if (!selectionParameterDescriptor.StringDataObjectByOrdinalRef.Any())
                {
                    throw new KeyNotFoundException(string.Format("EnumerationItemLabel with Text.Value == {0} was not found.", displayValue));
                }

                enumerationItemOrdinalRef = GetEnumerationItemOrdinalRefByDisplayValue(parameterDataSet, selectionParameterDescriptor, displayValue);

                if (string.IsNullOrEmpty(enumerationItemOrdinalRef))
                {
                    throw new KeyNotFoundException(string.Format("String data object with \"value == {0}\" was not found.", displayValue));
                }
            }

            EnumerationItemDescriptor item;
            string itemId;
            // An empty ref means the label match succeeded. Otherwise the item ID found through
            // the string data object is used.
            if (String.IsNullOrEmpty(enumerationItemOrdinalRef))
            {
                item = enumDataObject.Enumeration.Items.FirstOrDefault(x => x.ItemId == enumerationItemLabel.Key);
                itemId = enumerationItemLabel.Key;
            }
            else
            {
                item = enumDataObject.Enumeration.Items.FirstOrDefault(x => x.ItemId == enumerationItemOrdinalRef);
                itemId = enumerationItemOrdinalRef;
            }
            
            if (item == null)
            {
                throw new KeyNotFoundException(string.Format("EnumerationDescriptor<T> Item with ItemId == {0} was not found.", itemId));
            }

            return item.Ordinal;
        }

        /// <summary>
        /// Returns the item ID whose string data object currently holds exactly this text. If
        /// several hold it, the first in dictionary enumeration order wins. Returns null when none
        /// match.
        /// </summary>
        private static string GetEnumerationItemOrdinalRefByDisplayValue(IParameterDataSet parameterDataSet, EnumParameterDescriptor enumParameterDescriptor, string displayValue)
        {
            foreach (var stringDataObject in enumParameterDescriptor.StringDataObjectByOrdinalRef.Values)
            {
                if (parameterDataSet.GetValue(stringDataObject).ToString() == displayValue)
                {
                    // Maps the matched data object back to its dictionary key, which is the item
                    // ID.
                    var enumerationItemOrdinalRef = enumParameterDescriptor.StringDataObjectByOrdinalRef.First(x => x.Value == stringDataObject);
                    return enumerationItemOrdinalRef.Key;
                }
            }

            return null;
        }

        public object ConvertFromDisplayValueToValue(IParameterDataSet parameterDataSet, ParameterDescriptor parameterDescriptor, UnitDescriptor unit, string displayValue)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Null or an empty string gives null. Anything else is parsed from its string form, so 5
        /// or "5" gives 5, while "2.5" throws FormatException.
        /// </summary>
        public object ConvertRawValueToLogicSpecificValue(object rawValue)
        {
            if (rawValue != null)
            {
                var temp = Convert.ToString(rawValue);
                if (!string.IsNullOrEmpty(temp))
                {
                    return Convert.ToInt32(temp);
                }
            }

            return null;
        }

        /// <summary>
        /// Resolves CompareValue as an item ID in the dependent data object's enumeration and
        /// compares that item's ordinal with the data set value. For example, with CompareValue "B"
        /// (ordinal 1) and Equal, a data set value of 1 is fulfilled.
        /// </summary>
        public bool IsDependencyFulfilled(IParameterDataSet parameterDataSet, DependencyConditionDescriptor dependencyCondition, object valueFromDataSet)
        {            
            switch (dependencyCondition.DependencyOperator)
            {
                case DependencyOperator.Equal:
                case DependencyOperator.ExclusiveOr:
                case DependencyOperator.Less:
                case DependencyOperator.LessOrEqual:
                case DependencyOperator.More:
                case DependencyOperator.MoreOrEqual:
                    {
                        // The cast assumes the dependent data object is an enum data object; any
                        // other type throws InvalidCastException.
                        EnumerationItemDescriptor dependentEnumItem = ((EnumDataObjectDescriptor)dependencyCondition.DependentOnDataObject).Enumeration.Items.Find(item => item.ItemId == dependencyCondition.CompareValue);
                        return dependencyCondition.DependencyOperator.CompareValues(Convert.ToInt32(valueFromDataSet), dependentEnumItem.Ordinal);
                    }
                case DependencyOperator.BitwiseAnd:
                case DependencyOperator.BitwiseNot:
                    {
                        // The bitwise operators compare as unsigned; a negative ordinal or data set
                        // value makes Convert.ToUInt32 throw OverflowException.
                        uint expectedValue = Convert.ToUInt32(((EnumDataObjectDescriptor)dependencyCondition.DependentOnDataObject).Enumeration.Items.Find(item => item.ItemId == dependencyCondition.CompareValue).Ordinal);
                        uint actualValue = Convert.ToUInt32(valueFromDataSet);
                        return dependencyCondition.DependencyOperator.CompareValues(actualValue, expectedValue);
                    }
                default:
                    // Every operator not listed above is rejected, so a new operator needs its own
                    // case here.
                    throw new ArgumentOutOfRangeException(String.Format("IsDependencyFulfilled is not defined for dependency operator '{0}'.", Enum.GetName(typeof(DependencyOperator), dependencyCondition.DependencyOperator)));
            }
        }

        /// <summary>
        /// Sends the stored ordinal as text, not the label or string data object text.
        /// </summary>
        public string ConvertValueForDownload(IParameterDataSet parameterDataSet, DataObjectDescriptor dataObject)
        {
            return parameterDataSet.GetValue(dataObject).ToString();
        }


        /// <summary>
        /// Enum values are chosen from a list, so no input pattern is supplied.
        /// </summary>
        public string GetRegularExpressionPattern(IParameterDataSet parameterDataSet, ParameterDescriptor descriptor)
        {
            return String.Empty;
        }

        /// <summary>
        /// Yields display texts in the order of EnumerationItemLabels, keeping only items the
        /// device's visibility manager marks visible. Each text uses the same
        /// string-data-object-over-label precedence as display conversion.
        /// </summary>
        public IEnumerable<string> GetVisibleEnumerationItems(IParameterDataSet parameterDataSet, EnumParameterDescriptor enumParameterDescriptor)
        {
            List<string> visibleStrings = new List<string>();

            foreach (var enumerationItemLabel in enumParameterDescriptor.EnumerationItemLabels)
            {
                var dataObject = enumParameterDescriptor.StringDataObjectByOrdinalRef.FirstOrDefault(x => x.Key == enumerationItemLabel.Key).Value;
                
                if (mParameterManager.StateManagerByDeviceInstance[parameterDataSet.DeviceInstance].VisibilityManager.IsVisible(enumParameterDescriptor, enumerationItemLabel.Key))
                {
                    String displayValue = GetDisplayValueOfEnumerationItem(parameterDataSet, enumParameterDescriptor, enumerationItemLabel.Key);
                    visibleStrings.Add(displayValue);
                }
            }
            return visibleStrings;
        }

        /// <summary>
        /// Despite "Index" in the name, the argument is an item ordinal. Existence is checked
        /// before writing. With ordinals 0, 1 and 5, passing 2 throws
        /// ParameterOrdinalNotFoundException and leaves the data set unchanged.
        /// </summary>
        public void SetSelectionValueByIndex(IParameterDataSet parameterDataSet, ParameterDescriptor parameterDescriptor, int ordinal)
        {
            if (parameterDataSet == null)
            {
                throw new ArgumentNullException("parameterDataSet");
            } 
            
            if (parameterDescriptor == null)
            {
                throw new ArgumentNullException("parameterDescriptor");
            }

            // Uses a soft cast here so a non-enum descriptor produces a
            // SelectionParameterNotFoundException rather than a cast error.
            EnumParameterDescriptor enumParameterDescriptor = parameterDescriptor as EnumParameterDescriptor;
            if (enumParameterDescriptor == null)
            {
                throw new SelectionParameterNotFoundException(String.Format("Ordinal cannot be set. Parameter with id '{0}' is no selection parameter!", parameterDescriptor.Id));
            }

            EnumDataObjectDescriptor enumDataObject = GetEnumDataObject(enumParameterDescriptor);
            EnumerationItemDescriptor item = enumDataObject.Enumeration.Items.FirstOrDefault(enumerationItem => enumerationItem.Ordinal == ordinal);
            
            if (item == null)
            {
                throw new ParameterOrdinalNotFoundException(String.Format("Parameter with id '{0}' does not contain the given ordinal '{1}'!", enumParameterDescriptor.Id, ordinal));
            }

            // The ordinal itself is stored, matching what ConvertFromValueToDisplayValue expects
            // to read back.
            parameterDataSet.SetValue(enumDataObject, ordinal);
        }

        /// <summary>
        /// The unit is passed as null because enum validation does not use it.
        /// </summary>
        public bool IsValid(IParameterDataSet parameterDataSet, ParameterDescriptor parameterDescriptor, string displayValue, out string invalidText)
        {
            return IsValid(parameterDataSet, parameterDescriptor, displayValue, null, out invalidText);
        }

        /// <summary>
        /// Text that matches no label or string data object throws KeyNotFoundException instead of
        /// returning false. False is returned only for a known item that the visibility manager
        /// hides.
        /// </summary>
        public bool IsValid(IParameterDataSet parameterDataSet, ParameterDescriptor parameterDescriptor, string displayValue, UnitDescriptor unit, out string invalidText)
        {
            invalidText = "";

            if (parameterDataSet == null)
            {
                throw new ArgumentNullException("parameterDataSet");
            }

            if (parameterDescriptor == null)
            {
                throw new ArgumentNullException("parameterDescriptor");
            }

            EnumParameterDescriptor selectionParameterDescriptor = parameterDescriptor.Cast<EnumParameterDescriptor>();
            String enumerationItemOrdinalRef = null;

            // Uses the same two-stage matching as ConvertFromDisplayValueToValue, so both methods
            // accept exactly the same texts.
            KeyValuePair<string, Label> enumerationItemLabel = selectionParameterDescriptor.EnumerationItemLabels.FirstOrDefault(x => x.Value.Text.Value == displayValue);
            if (String.IsNullOrEmpty(enumerationItemLabel.Key))
            {
                if (!selectionParameterDescriptor.StringDataObjectByOrdinalRef.Any())
                {
                    throw new KeyNotFoundException(String.Format("EnumerationItemLabel with Text.Value == {0} was not found.", displayValue));
                }

                enumerationItemOrdinalRef = GetEnumerationItemOrdinalRefByDisplayValue(parameterDataSet, selectionParameterDescriptor, displayValue);

                if (string.IsNullOrEmpty(enumerationItemOrdinalRef))
                {
                    throw new KeyNotFoundException(String.Format("String data object with \"value == {0}\" was not found.", displayValue));
                }
            }

            String value;
            if (String.IsNullOrEmpty(enumerationItemOrdinalRef))
            {
                value = enumerationItemLabel.Key;
            }
            else
            {
                value = enumerationItemOrdinalRef;
            }

            // With no state managers registered, every known item counts as valid. Once any exist,
            // the data set's device instance is used to pick one.
            if (mParameterManager.StateManagerByDeviceInstance.Any())
            {
                if (mParameterManager.StateManagerByDeviceInstance[parameterDataSet.DeviceInstance].VisibilityManager.IsVisible(selectionParameterDescriptor, value))
                {
                    return true;
                }
            }
            else
            {
                return true;
            }
            
            // The localized resource text receives the rejected display value as its format
            // argument.
            invalidText = String.Format(mKernel.Localization.GetResString(Config.StringResource + "INVALID_TEXT_INVALID_ENUMERATION_ELEMENT"), displayValue);
            return false;
        }

        public bool IsValid(DataObjectDescriptor dataObject, object value, out string invalidText)
        {
            invalidText = "";
            return true;
        }
    }
}
