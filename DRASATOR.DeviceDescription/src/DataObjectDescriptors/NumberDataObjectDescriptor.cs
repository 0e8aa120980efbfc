/*
 * Abstract base for numeric data objects that adds a Dimension and a MinValue/MaxValue range.
 * Because the limits are doubles, the integer kinds store their bounds as double too.
 */
using System;
using System.Runtime.Serialization;

namespace DRASATOR.DeviceDescription.DataObjectDescriptors
{
    [Serializable]
    [DataContract]
    public abstract class NumberDataObjectDescriptor : DataObjectDescriptor
    {
        #region Properties

        [DataMember]
        public DimensionDescriptor Dimension { get; set; }

        [DataMember]
        public double MinValue { get; set; }

        [DataMember]
        public double MaxValue { get; set; }

        #endregion
    }
}
