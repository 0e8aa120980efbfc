namespace DRASATOR.IDTMLib.DeviceInformation
{
    public class MotorParameter : IMotorParameter
    {
        #region Constructor

        /// <summary>
        /// A value given here overrides the computed one; RawValue and Factor are then ignored by
        /// ScaledValue.
        /// </summary>
        public MotorParameter(double scaledValue)
        {
            mScaledValueDirect = scaledValue;
        }

        public MotorParameter()
        {
        }

        #endregion

        #region Properties

        public int InternalId { get; set; }

        public uint ParameterIndex { get; set; }

        /// <summary>
        /// In case this is not set to null, ScaledValue will return this value directly
        /// </summary>
        private double? mScaledValueDirect = null;

        /// <summary>
        /// Gets the value, that is currently displayed in HMI (e.g. pump flow rate).
        /// </summary>
        /// <value>
        /// The scaled value.
        /// </value>
        public double? ScaledValue
        {
            get
            {
                // The direct value wins over the computed one.
                if (mScaledValueDirect != null)
                {
                    return mScaledValueDirect.Value;
                }

                double? scaledValue = null;

                // Both parts are required, or the result is null. Example: RawValue 1234 and
                // Factor 10 give 123.4. A Factor of 0 gives infinity or NaN, not an exception.
                if ((RawValue != null) && (Factor != null))
                {
                    scaledValue = ((double?) RawValue ?? 0)/(Factor ?? 0);
                }

                return scaledValue;
            }
        }

        public double? Factor { get; set; }

        public long? RawValue { get; set; }
        #endregion

        #region comparison by == operator is not working with interfaces
        /// <summary>
        /// Determines whether the specified motor parameter to compare is equal.
        /// </summary>
        /// <param name="motorParameterToCompare">The motor parameter to compare.</param>
        /// <returns>
        ///   <c>true</c> if the specified motor parameter to compare is equal; otherwise, <c>false</c>.
        /// </returns>
        public bool IsEqual(IMotorParameter motorParameterToCompare)
        {
            // Null is never equal.
            if (motorParameterToCompare == null)
            {
                return false;
            }
            // Equal only when id, index, Factor and RawValue all match and both Factor and
            // RawValue are non-null on both sides; two parameters with null values are not equal.
            if ((motorParameterToCompare.InternalId != this.InternalId) ||
                !(motorParameterToCompare.ParameterIndex == this.ParameterIndex) ||
                (motorParameterToCompare.Factor == null) ||
                  this.Factor == null ||
                !(motorParameterToCompare.Factor == this.Factor) ||
                (motorParameterToCompare.RawValue == null) ||
                (this.RawValue == null) ||
                (motorParameterToCompare.RawValue != this.RawValue))
            {
                return false;
            }
            return true;
        }

        public bool IsScaledValueEqual(IMotorParameter motorParameterToCompare)
        {
            // Compares only the scaled values, so different raw values with different factors can
            // still match; exact double equality is used.
            if ((motorParameterToCompare == null) ||
                (motorParameterToCompare.ScaledValue == null) ||
                (ScaledValue == null) ||
                (motorParameterToCompare.ScaledValue != this.ScaledValue))
            {
                return false;
            }
            return true;
        }

        #endregion
    }
}
