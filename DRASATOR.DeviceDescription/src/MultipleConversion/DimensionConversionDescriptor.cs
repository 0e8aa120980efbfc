using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using DRASATOR.DeviceDescription.DataObjectDescriptors;

namespace DRASATOR.DeviceDescription.MultipleConversion
{
    [Serializable]
    [DataContract]
    public class DimensionConversionDescriptor
    {
        /// <summary>
        /// The list is set only here, because its setter is private.
        /// </summary>
        public DimensionConversionDescriptor()
        {
            DimensionConversionItems = new List<DimensionConversionItemDescriptor>();
        }
        /// <summary>
        /// Gets the dimension conversion items.
        /// </summary>
        /// <value>The dimension conversion items.</value>
        [DataMember]
        public List<DimensionConversionItemDescriptor> DimensionConversionItems
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets or sets the conversion selection data object.
        /// </summary>
        /// <value>The conversion selection data object.</value>
        [DataMember]
        public EnumDataObjectDescriptor ConversionSelectionDataObject
        {
            // The enum data object whose selection chooses the conversion item.
            get;
            set;
        }
        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        [DataMember]
        public string Name
        {
            get;
            set;
        }
        /// <summary>
        /// Gets or sets the interval conversion.
        /// </summary>
        /// <value>The interval conversion.</value>
        [DataMember]
        public bool IntervalConversion
        {
            get;
            set;
        }
    }
}
