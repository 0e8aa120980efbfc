using System;
using System.Linq;
using DRASATOR.VdmaImport.Resources;
using DRASATOR.BusinessModel.Parameter;
using DRASATOR.BusinessModel.Parameter.Logic;
using DRASATOR.DeviceDescription;

namespace DRASATOR.VdmaImport
{
    /// <summary>
    /// Data object relevant for an Import Row.
    /// </summary>
    public class ParameterViewModel
    {
        /// <summary>
        /// Called if value for a parameter validity has changed
        /// </summary>
        public event EventHandler<ValidityChangedEventArgs> ValidityChanged;

        private readonly string mDecimalDisplayValueFormat;
        private readonly string mUnitId;
        private readonly ParameterDescriptor mParameter;
        private readonly IParameterDataSet mParameterValue;
        private readonly INumberLogic mLogic;

        private string mDisplayParameterValue;
        private string mErrorText = null;
        private bool mIsValueValid = true;

        /// <summary>
        /// Create the row data for a parameter and its value.
        /// </summary>
        public ParameterViewModel(ParameterDescriptor parameter, IParameterDataSet parameterValue, INumberLogic logic, string unitId, int? format)
        {
            // set fields
            this.mParameter = parameter;
            this.mParameterValue = parameterValue;
            this.mLogic = logic;

            // Set unit if it is a calculated value and set format, otherwise set format of the parameter
            if (!String.IsNullOrEmpty(unitId))
            {
                // Any non-empty unitId means a calculated value; it is shown, checked and written
                // in unitId; the format comes from the caller.
                this.DisplayParameterUnit = unitId;
                this.mUnitId = unitId;
                // A null format gives "F", which .NET reads as the default decimal digits of the
                // current culture.
                this.mDecimalDisplayValueFormat = string.Format("F{0}", format);
            }
            else
            {
                // The default unit is the one with factor 1 and offset 0; a parameter without
                // units throws here.
                UnitDescriptor unit = logic.GetAllUnits(parameterValue, parameter)?.FirstOrDefault(u => u.Factor == 1 && u.Offset == 0) ?? parameterValue.GetUnit(parameter);
                this.DisplayParameterUnit = unit.Name;
                // With 2 unit decimals this gives "F2", so 3.14159 is shown as "3.14".
                this.mDecimalDisplayValueFormat = string.Format("F{0}", unit.Decimals);
                this.mUnitId = unit.Name;
            }
        }

        #region ReadOnly / Deduced Property

        /// <summary>
        /// ID of the parameter e.g "P3255" displayed in the datagrid control under the Header "Parameter ID"
        /// </summary>
        public string ParameterId
        {
            get { return this.mParameter.Id; }
        }

        /// <summary>
        /// Name of the parameter e.g "Bearing Temp. Pump End" displayed in the datagrid control under the Header "Parameter"
        /// </summary>
        public string DisplayParameterName
        {
            get { return this.mParameter.Label.Text.Value; }
        }

        #endregion

        #region ReadWrite Property

        /// <summary>
        /// Get or set the Parameter value displayed in the datagrid control under the Header "Actual".
        /// <para>
        /// When set, <see cref="DisplayParameterValueIsApproved"/> become TRUE
        /// </para>
        /// </summary>
        public string DisplayParameterValue
        {
            get { return this.mDisplayParameterValue; }
            set
            {
                // Only the stored text is guarded by the comparison; approval is set on every
                // assignment, even when the same text is assigned again.
                if (String.CompareOrdinal(mDisplayParameterValue, value) != 0)
                {
                    this.mDisplayParameterValue = value;
                }

                this.DisplayParameterValueIsApproved = true;
            }
        }

        /// <summary>
        /// <para>
        /// Indicate if <see cref="DisplayParameterValue"/> is not empty and can be written to the data set
        /// </para>
        /// <para>
        /// Can be set manually
        /// </para>
        /// </summary>
        public bool DisplayParameterValueIsApproved { get; set; }

        /// <summary>
        /// <para>
        /// If a correction is available, get or set the corrected value as string
        /// </para>
        /// <para>
        /// Can be set manually
        /// </para>
        /// </summary>
        public string DisplayParameterCorrectedValue { get; set; }

        #endregion

        /// <summary>
        /// Get the unit which correspond at the parameter and is displayed in the datagrid control under the Header "Unit"
        /// </summary>
        public string DisplayParameterUnit { get; private set; }

        /// <summary>
        /// The Error Text of a wrong user input.
        /// </summary>
        public string ErrorText
        {
            get
            {
                return this.mErrorText;
            }
            private set
            {
                // Storing null clears the message. Any other value, even an empty string, is
                // wrapped in the resource text together with the parameter name and id.
                this.mErrorText = value != null ? string.Format(Resource.Error_ParamValueInvalid, this.DisplayParameterName, this.ParameterId, value) : null;
            }
        }

        /// <summary>
        /// Get if the user input <see cref="DisplayParameterValue"/> is valid foe the the parameters
        /// </summary>
        public bool IsValueValid
        {
            get
            {
                return this.mIsValueValid;
            }
            private set
            {
                this.mIsValueValid = value;
                // The event fires on every assignment, not only when the value actually changes.
                this.OnValidityChanged(this.ParameterId, value);
            }
        }

        /// <summary>
        /// Convert <see cref="DisplayParameterValue"/> into a double value.
        /// <para>
        /// Returns null if the display value is empty or cannot be converted.
        /// </para>
        /// </summary>
        public Nullable<double> GetValueFromDisplayValue()
        {
            if (!String.IsNullOrEmpty(this.DisplayParameterValue))
            {
                try
                {
                    return Convert.ToDouble(this.DisplayParameterValue);
                }
                catch
                {
                    // Any parse failure, such as bad text or overflow, is reported as null instead
                    // of an exception.
                    return null;
                }
            }

            return null;
        }

        /// <summary>
        /// Format the corrected value and set it to <see cref="DisplayParameterCorrectedValue"/>
        /// </summary>
        /// <param name="correctedValue"></param>
        public void SetDisplayCorrectedValue(Nullable<double> correctedValue)
        {
            // A null correction leaves any earlier corrected value in place.
            if (correctedValue == null)
            {
                return;
            }

            // The corrected value is rounded to the same format as the display value.
            var calcValue = correctedValue.Value.ToString(mDecimalDisplayValueFormat);

            this.DisplayParameterCorrectedValue = calcValue;
        }

        /// <summary>
        /// Check and correction of DisplayParameterValue through various parameters 
        /// </summary>
        /// <param name="calculatedValue"></param>
        public void SetDisplayValueInput(Nullable<double> calculatedValue)
        {
            if (calculatedValue == null)
            {
                return;
            }

            // The value is formatted before validation, so the rounded text is what gets checked,
            // not the raw double.
            var calcValue = calculatedValue.Value.ToString(mDecimalDisplayValueFormat);

            // Assigning here also marks the value as approved.
            this.DisplayParameterValue = calcValue;

            string errorMessage;
            // The check is run against the same unit id that SetParameterValueFromUI later writes
            // with.
            bool isValueValid = mParameterValue.IsDisplayValueValid(mParameter, calcValue, mParameterValue.GetUnit(mParameter, mUnitId), out errorMessage);

            // The error text must be set before validity, so handlers of ValidityChanged already
            // see the matching message.
            this.ErrorText = errorMessage;
            this.IsValueValid = isValueValid;
        }

        /// <summary>
        /// Set the value of the parameter to <see cref="DisplayParameterCorrectedValue"/> if available,
        /// otherwise to the value of <see cref="DisplayParameterValue"/>.
        /// </summary>
        public void SetParameterValueFromUI()
        {
            // A non-null corrected value wins even when it is empty, and then the write below is
            // skipped.
            var correctedValue = this.DisplayParameterCorrectedValue != null
                ? this.DisplayParameterCorrectedValue
                : this.DisplayParameterValue;

            // Invalid or empty values are never written, and the approval flag is not checked
            // here.
            if (!String.IsNullOrEmpty(correctedValue) && this.IsValueValid)
            {
                this.mLogic.SetDisplayValueByUnit(this.mParameterValue, this.mParameter, this.mUnitId, correctedValue);
            }
        }

        private void OnValidityChanged(string parameterId, bool valid)
        {
            // Reading the handler directly is not atomic, so a handler removed on another thread
            // between the check and the call can still be invoked.
            if (this.ValidityChanged != null)
            {
                this.ValidityChanged(this, new ValidityChangedEventArgs(parameterId, valid));
            }
        }
    }
}
