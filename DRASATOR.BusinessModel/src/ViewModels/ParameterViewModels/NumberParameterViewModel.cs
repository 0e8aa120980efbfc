/*
 * Base for numeric parameter view models that keeps the unit text, displayed value and input
 * pattern in step with the edit data set. The constructor registers handlers for unit changes, for
 * minimum or maximum limit changes, and, when the descriptor has a DimensionConversion, for
 * dimension-conversion enum changes. The unit and dimension callbacks raise property-changed
 * notifications and rebuild RegularExpression. The dimension and limit callbacks refresh icon
 * states. The input pattern uses the number logic fetched in OnInit.
 */
using DRASATOR.BusinessModel.Parameter;
using DRASATOR.BusinessModel.Parameter.Logic;
using DRASATOR.DeviceDescription;
using DRASATOR.DeviceDescription.DataObjectDescriptors;
using DRASATOR.DeviceDescription.ParameterDescriptors;
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Ixmetia.Common.Dispatching;
using Ixmetia.DTMKit.Engine;

namespace DRASATOR.BusinessModel.ViewModels.ParameterViewModels
{
    public abstract class NumberParameterViewModel : EditableParameterViewModel
    {
        private INumberLogic mNumberLogic;


        protected NumberParameterViewModel(IParameterDataSet editDataSet, IKernel kernel, IOnlineManager onlineManager, IParameterManager parameterManager, ParameterDescriptor parameterDescriptor, IDispatcher guiDispatcher, bool showInternalId)
            : base(editDataSet, kernel, onlineManager, parameterManager, parameterDescriptor, guiDispatcher, showInternalId)
        {
            RegisterForUnitChange();
            RegisterForDimensionConversionItemChange();
            RegisterForLimitChange();
        }

        protected override void OnInit()
        {
            // Assigned ahead of base.OnInit. RegularExpressionPattern dereferences mNumberLogic
            // whenever a unit is active.
            mNumberLogic = ParameterManager.ParameterLogicFactory.GetParameterLogic<INumberLogic>(ParameterDescriptor);
            base.OnInit();
        }

        private void RegisterForUnitChange()
        {
            Predicate<DataObjectDescriptor> unitChangedPredicate = UnitChangedPredicate;
            EditDataSet.RegisterForChange(this, unitChangedPredicate, UnitChangedCallback);
        }
        private void RegisterForDimensionConversionItemChange()
        {
            var numberParameterDescriptor = ParameterDescriptor as NumberParameterDescriptor;
            // Without a DimensionConversion no handler is registered, so enum changes never reach
            // DimensionConversionItemCallback.
            if (numberParameterDescriptor != null && numberParameterDescriptor.DimensionConversion != null)
            {
                Predicate<DataObjectDescriptor> dimensionConversionItemChangedPredicate = DimensionConversionItemPredicate;
                EditDataSet.RegisterForChange(this, dimensionConversionItemChangedPredicate, DimensionConversionItemCallback);
            }
        }

        private void RegisterForLimitChange()
        {
            Predicate<DataObjectDescriptor> limitChangedPredicate = LimitChangedPredicate;
            EditDataSet.RegisterForChange(this, limitChangedPredicate, LimitChangedCallback);
        }

        public bool DimensionConversionItemPredicate(DataObjectDescriptor changedDataObject)
        {
            // Errors from the cast or the logic are reported through Kernel.OnError, and the
            // predicate then answers false.
            try
            {
                var numberPd = (NumberParameterDescriptor)ParameterDescriptor;
                // Only enum data objects are considered. An empty set of conversion data objects
                // also yields false.
                if (numberPd != null && changedDataObject is EnumDataObjectDescriptor && numberPd.DimensionConversion != null)
                {
                    var dobs = ((INumberLogic)ParameterLogic).GetDimensionConversionEnumDataObjects(EditDataSet, ParameterDescriptor);
                    if (dobs.Any())
                    {
                        return dobs.Contains(changedDataObject);
                    }
                }
            }
            catch (Exception ex)
            {
                Kernel.OnError(CreateErrorMessage("DimensionConversionItemPredicate", ex.Message), ex);
            }
            return false;
        }

        public bool UnitChangedPredicate(DataObjectDescriptor changedDataObject)
        {
            try
            {
                if (ParameterDescriptor is NumberParameterDescriptor)
                {
                    var dim = ((INumberLogic)ParameterLogic).GetDimension(EditDataSet, ParameterDescriptor);
                    if (dim != null && dim.UnitDataObject != null)
                    {
                        // Matches by InternalId, not by reference, against the unit data object of
                        // the currently active dimension.
                        if (changedDataObject.InternalId == dim.UnitDataObject.InternalId)
                        {
                            return true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Kernel.OnError(CreateErrorMessage("UnitChangedPredicate", ex.Message), ex);
            }
            return false;
        }

        public bool LimitChangedPredicate(DataObjectDescriptor changedDataObject)
        {
            var numberDescriptor = (NumberParameterDescriptor)ParameterDescriptor;
            // The null-conditional access lets a missing minimum or maximum be compared without
            // throwing.
            return numberDescriptor.MinimumDataObject?.InternalId == changedDataObject.InternalId 
                || numberDescriptor.MaximumDataObject?.InternalId == changedDataObject.InternalId;
        }

        public void UnitChangedCallback(DataObjectDescriptor changedDataObject)
        {
            try
            {
                // Notifies bindings so they re-read DisplayValue, Unit and UnitHelp after the
                // change.
                OnPropertyChanged(nameof(DisplayValue));
                OnPropertyChanged(nameof(Unit));
                OnPropertyChanged(nameof(UnitHelp));

                // Recomputed from RegularExpressionPattern so input checks use the decimal count
                // reported after the change.
                RegularExpression = new Regex(RegularExpressionPattern, RegexOptions.Compiled);
            }
            catch (Exception ex)
            {
                Kernel.OnError(CreateErrorMessage("UnitChangedCallback", ex.Message), ex);
            }
        }
        public void DimensionConversionItemCallback(DataObjectDescriptor changedDataObject)
        {
            try
            {
                // Reuses the unit handling, then also refreshes icon states.
                UnitChangedCallback(changedDataObject);
                HandleIconStates();
            }
            catch (Exception ex)
            {
                Kernel.OnError(CreateErrorMessage("DimensionConversionItemCallback", ex.Message), ex);
            }
        }

        public void LimitChangedCallback(DataObjectDescriptor changedDataObject)
        {
            HandleIconStates();
        }

        private string CreateErrorMessage(string methodName, string exceptionMessage)
        {
            // For example, menu number 2.3 and message X give: Error in UnitChangedPredicate of
            // NumberParameterViewModel of parameter with menu number 2.3: X.
            return $"Error in {methodName} of NumberParameterViewModel of parameter with menu number {ParameterDescriptor.MenuNumber}: {exceptionMessage}";
        }

        private const string UnsignedIntegerPattern = "^[0-9]+$";
        private const string SignedIntegerPattern = "^-?[0-9]+$";

        public UnitDescriptor CurrentActiveUnit => EditDataSet.GetUnit(ParameterDescriptor);
        public string Unit => CurrentActiveUnit.Label.Text.Value;
        public string UnitHelp => CurrentActiveUnit.Label.Help.Value;

        protected override string RegularExpressionPattern
        {
            get
            {
                // With no active unit, the signed integer pattern is used. With decimals of 0,
                // UIntParameterDescriptor gets the unsigned pattern and other descriptors get the
                // signed one. Decimals of 2 give (^-?[0-9]+$)|(^-?[0-9]+(\,|\.)[0-9]{1,2}$), which
                // accepts 12, -3.5 and 4,25 but rejects 1.234.
                var decimalsText = string.Empty;
                if (CurrentActiveUnit != null)
                {
                    var decimals = mNumberLogic.GetDecimals(EditDataSet, ParameterDescriptor);
                    if (decimals != 0)
                    {
                        decimalsText = decimals.ToString(CultureInfo.InvariantCulture);
                    }
                    else if (ParameterDescriptor is UIntParameterDescriptor)
                    {
                        return UnsignedIntegerPattern;
                    }
                    // At this point decimals is non-zero unless a non-UInt descriptor with zero
                    // decimals fell through, which picks SignedIntegerPattern.
                    return decimals != 0 ? GetRegExpression(decimalsText) : SignedIntegerPattern;
                }
                return SignedIntegerPattern;
            }
        }
        private string GetRegExpression(string format)
        {
            // An empty format leaves the quantifier as {1}, allowing exactly one fractional digit;
            // a non-empty value n gives {1,n}.
            if(!string.IsNullOrEmpty(format))
            {
                format = "," + format;
            }
            // Either a comma or a dot is accepted as the decimal separator, and the integer-only
            // alternative keeps whole numbers valid.
            return @"(^-?[0-9]+$)|(^-?[0-9]+(\,|\.)[0-9]{1"  + format + "}$)";
        }
    }
}
