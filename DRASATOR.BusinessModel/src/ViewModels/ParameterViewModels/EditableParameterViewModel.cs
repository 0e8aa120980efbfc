/*
 * Base for parameter view models whose value the user can edit; it keeps the shown value, its
 * validity and its modified state in step with the edit data set. The constructor registers a
 * change callback, and ValueChangedPredicate narrows it to the parameter's own data object. OnInit
 * captures the initial invalid and modified flags, fetches the parameter logic and, when
 * RegularExpressionCheckActive is true, compiles the pattern. Each later change notification or
 * Update re-evaluates both flags and raises property changes only for those that flipped, and
 * OnDispose removes the registration.
 */
namespace DRASATOR.BusinessModel.ViewModels.ParameterViewModels {
    using System;
    using System.ComponentModel;
    using DRASATOR.BusinessModel.Parameter;
    using DRASATOR.DeviceDescription;
    using Ixmetia.Common.Dispatching;
    using Ixmetia.DTMKit.Engine;


    public abstract class EditableParameterViewModel : ParameterViewModel {
        protected Parameter.Logic.IParameterLogic ParameterLogic;
        protected System.Text.RegularExpressions.Regex RegularExpression;
        string mInvalidValueText = "";

        bool mIsInvalid;
        bool mIsModified;
        bool mRegExpressionIsValid = true;

        protected EditableParameterViewModel(IParameterDataSet editDataSet, IKernel kernel, IOnlineManager onlineManager, IParameterManager parameterManager, ParameterDescriptor parameterDescriptor, IDispatcher guiDispatcher, bool showInternalId)
            : base(editDataSet, kernel, onlineManager, parameterManager, parameterDescriptor, guiDispatcher, showInternalId) {
            HasSearchFocus = false;
            ShowInternalId = showInternalId;
            RegisterForValueChange();
        }

        protected override void OnInit() {
            // Seeds the stored flags that HandleIconStates compares against, so later refreshes
            // notify only on an actual flip.
            mIsInvalid = !EditDataSet.IsDisplayValueValid(ParameterDescriptor, DisplayValue, out mInvalidValueText);
            mIsModified = EditDataSet.IsDataObjectValueModified(ParameterDescriptor, EditDataSet.Parent);

            ParameterLogic = ParameterManager.ParameterLogicFactory.GetParameterLogic<Parameter.Logic.IParameterLogic>(ParameterDescriptor);

            // Subclasses that return false here leave RegularExpression null, and
            // RegExpressionMatches then accepts every value.
            if (RegularExpressionCheckActive) {
                if (string.IsNullOrEmpty(RegularExpressionPattern)) {
                    Kernel.Logging.LogError("Error on get RegularExpressionPattern inside the ParameterViewModelBase class!");
                }
                RegularExpression = new System.Text.RegularExpressions.Regex(RegularExpressionPattern, System.Text.RegularExpressions.RegexOptions.Compiled);
            }
        }

        /// <summary>
        /// Registers for value changes using the appropriate parameter descriptor guards.
        /// </summary>
        private void RegisterForValueChange() {
            Predicate<DataObjectDescriptor> valueChangedPredicate = ValueChangedPredicate;
            EditDataSet.RegisterForChange(this, valueChangedPredicate, ValueChangedCallback);
        }

        /// <summary>
        /// Acts as guard for the value changed events.
        /// </summary>
        public bool ValueChangedPredicate(DataObjectDescriptor dataObjectDescriptor) {
            // Matches by InternalId, so only notifications for this parameter's data object reach
            // ValueChangedCallback; a descriptor with no data object yields false.
            return ParameterDescriptor?.DataObject?.InternalId == dataObjectDescriptor.InternalId;
        }

        /// <summary>
        /// Unregisters from the data set value change events.
        /// </summary>
        private void UnregisterForChange() {
            EditDataSet.UnregisterForChange(this);
        }

        /// <summary>
        /// Called when the value of a data object this view model is registered for has changed.
        /// </summary>
        public virtual void ValueChangedCallback(DataObjectDescriptor changedDataObject) {
            // Tells the view to re-read DisplayValue, which comes straight from the data set,
            // before the icon flags are recomputed against that same value.
            OnPropertyChanged("DisplayValue");
            HandleIconStates();
        }

        protected void HandleIconStates() {
            if (InvalidIconHasToBeChanged()) {
                IsInvalid = !mIsInvalid;
            }

            if (ModifiedIconHasToBeChanged()) {
                IsModified = !mIsModified;
            }
        }


        /// <summary>
        /// Re-evaluates the icon flags before the base update runs.
        /// </summary>
        public override void Update() {
            HandleIconStates();
            base.Update();
        }

        protected virtual string RegularExpressionPattern { get; set; }

        protected virtual bool RegularExpressionCheckActive { get { return true; } }

        private bool RegExpressionMatches(string valueToCheck) {
            return RegularExpression == null || RegularExpression.Match(valueToCheck).Success;
        }

        private bool InvalidIconHasToBeChanged() {
            string newInvalidValueText;
            bool newIsValidFlag = EditDataSet.IsDisplayValueValid(ParameterDescriptor, DisplayValue, out newInvalidValueText);
            InvalidValueText = newInvalidValueText;
            // IsDisplayValueValid reports validity while mIsInvalid stores invalidity, so equal
            // values mean the state changed: stored invalid false and new valid false returns
            // true, and IsInvalid becomes true. The error text is refreshed even when no toggle
            // follows.
            return mIsInvalid == newIsValidFlag;
        }

        private bool ModifiedIconHasToBeChanged() {
            bool newIsModifiedFlag = EditDataSet.IsDataObjectValueModified(ParameterDescriptor, EditDataSet.Parent);
            return mIsModified != newIsModifiedFlag;
        }




        #region Properties
        /// <summary>
        /// Parameter contains Error (Expert-Window)
        /// </summary>
        public bool IsInvalid {
            get {
                return mIsInvalid;
            }
            // Raises the notification without comparing; HandleIconStates calls this only after
            // detecting a flip.
            private set {
                mIsInvalid = value;
                OnPropertyChanged("IsInvalid");
            }
        }

        /// <summary>
        /// Parameter is modified (Expert-Window)
        /// </summary>
        public bool IsModified {
            get {
                return mIsModified;
            }
            private set {
                mIsModified = value;
                OnPropertyChanged("IsModified");
            }
        }

        public string InvalidValueText {
            get {
                return mInvalidValueText;
            }
            private set {
                // The ordinal comparison skips the notification when the check returns the same
                // text again.
                if (string.CompareOrdinal(mInvalidValueText, value) != 0) {
                    mInvalidValueText = value;
                    OnPropertyChanged("InvalidValueText");
                }
            }
        }

        public string DisplayValue {
            get {
                return EditDataSet.GetDisplayValue(ParameterDescriptor);
            }

            set {
                bool regExpresionIsValid = true;
                if (RegularExpressionCheckActive) {
                    regExpresionIsValid = RegExpressionMatches(value);
                    RegExpressionIsValid = regExpresionIsValid;
                }

                // The pattern check runs, and updates RegExpressionIsValid, even when the text is
                // unchanged. The value is written only if it differs from the current one ignoring
                // case and the pattern matched, so "abc" typed over "ABC" is not written.
                if (String.Compare(DisplayValue, value, StringComparison.OrdinalIgnoreCase) != 0) {
                    if (regExpresionIsValid) {
                        EditDataSet.SetDisplayValue(ParameterDescriptor, value);
                    }
                }
            }
        }

        public bool RegExpressionIsValid {
            get { return mRegExpressionIsValid; }
            private set {
                if (value != mRegExpressionIsValid) {
                    mRegExpressionIsValid = value;
                    OnPropertyChanged("RegExpressionIsValid");
                }
            }
        }



        #endregion Properties



        #region Dispose
        /// <summary>
        /// Removes the data set registration made in the constructor before base disposal runs.
        /// </summary>
        protected override void OnDispose() {
            UnregisterForChange();
            base.OnDispose();
        }
        #endregion Dispose
    }
}
