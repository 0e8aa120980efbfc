using System;
using System.Runtime.Serialization;
using DRASATOR.DeviceDescription.DataObjectDescriptors;
using DRASATOR.DeviceDescription.MultipleConversion;

namespace DRASATOR.DeviceDescription.ParameterDescriptors
{
    /// <summary>
    /// Number parameter descriptor.
    /// </summary>
    [Serializable]
    [DataContract]
    public abstract class NumberParameterDescriptor : ParameterDescriptor
    {
        #region Public Properties

        /// <summary>
        /// Gets or sets the minimum data object.
        /// </summary>
        /// <value>The minimum data object.</value>
        [DataMember]
        public NumberDataObjectDescriptor MinimumDataObject
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the maximum data object.
        /// </summary>
        /// <value>The maximum data object.</value>
        [DataMember]
        public NumberDataObjectDescriptor MaximumDataObject
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the min value.
        /// </summary>
        /// <value>The min value.</value>
        [DataMember]
        public double? MinimumValue
        {
            // Null means the fixed minimum is absent; MinimumDataObject may give the limit
            // instead.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the max value.
        /// </summary>
        /// <value>The max value.</value>
        [DataMember]
        public double? MaximumValue
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the dimension conversion.
        /// </summary>
        /// <value>The dimension conversion.</value>
        [DataMember]
        public DimensionConversionDescriptor DimensionConversion
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the additional decimals.
        /// </summary>
        /// <value>The additional decimals.</value>
        [DataMember]
        public int AdditionalDecimals
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the unit.
        /// </summary>
        /// <value>The unit.</value>
        [DataMember]
        public UnitDescriptor Unit
        {
            // Carried by DataContract serialization like the other members.
            get;
            set;
        }

        #endregion
    }
}
