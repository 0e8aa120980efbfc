using DRASATOR.DeviceDescription.DataObjectDescriptors;
using System;
using System.Runtime.Serialization;

namespace DRASATOR.DeviceDescription.MultipleConversion
{
    /// <summary>
    /// Describes a single dimension which has a different conversion than the default dimension of a dataobject.
    /// </summary>
    [Serializable]
    [DataContract]
    public class DimensionConversionItemDescriptor
    {
        /// <summary>
        /// Dimension is created here, but the Minimum/Maximum descriptors, the nullable bounds and
        /// the conversion start null.
        /// </summary>
        public DimensionConversionItemDescriptor()
        {
            Dimension = new DimensionDescriptor();
        }

        /// <summary>
        /// Descriptor for the dimension (which is NOT the default dimension of the DO).
        /// </summary>
        [DataMember]
        public DimensionDescriptor Dimension { get; set; }

        /// <summary>
        /// Minumum value of the Do in the defined dimension.
        /// </summary>
        [DataMember]
        public NumberDataObjectDescriptor MinimumDataObject { get; set; }

        /// <summary>
        /// Maximum value of the Do in the defined dimension.
        /// </summary>
        [DataMember]
        public NumberDataObjectDescriptor MaximumDataObject { get; set; }

        /// <summary>
        /// Minimum value of the Do in the defined dimension.
        /// This value is physically calculatet for the EnumHandler.
        /// </summary>
        [DataMember]
        public double? MinValue { get; set; }

        /// <summary>
        /// Maximum value of the Do in the defined dimension.
        /// This value is physically calculatet for the EnumHandler.
        /// </summary>
        [DataMember]
        public double? MaxValue { get; set; }

        /// <summary>
        /// Dimension conversion to calculate minimum and maximum values in other units
        /// </summary>
        [DataMember]
        public DimensionConversionDescriptor OtherDimensionConversion { get; set; }

        /// <summary>
        /// The ordinal ref of enum items to use as min and max values.
        /// </summary>
        [DataMember]
        public string EnumOrdinalRef { get; set; }

        /// <summary>
        /// The id of the MultipleMinMax
        /// </summary>
        [DataMember]
        public string Id { get; set; }
    }
}
