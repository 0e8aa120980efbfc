using System;
using System.Runtime.Serialization;

namespace DRASATOR.DeviceDescription.ParameterDescriptors
{
    /// <summary>
    /// Base for signed and unsigned integer parameters that adds display settings.
    /// </summary>
    [Serializable]
    [DataContract]
    public abstract class BaseIntParameterDescriptor : NumberParameterDescriptor
    {
        /// <summary>
        /// Gets or sets the display format.
        /// </summary>
        /// <value>The display format.</value>
        [DataMember]
        public DisplayFormatType DisplayFormat { get; set; }

        /// <summary>
        /// Gets or sets the display digits at all.
        /// </summary>
        /// <value>The display digits at all.</value>
        [DataMember]
        public int? DisplayDigitsAtAll
        {
            // Null means no digit count was given.
            get;
            set;
        }

    }

    /// <summary>
    /// Unsigned int array parameter descriptor.
    /// </summary>
    [Serializable]
    [DataContract]
    public class UIntArrayParameterDescriptor : NumberParameterDescriptor
    {
        /// <summary>
        /// Gets or sets the display type.
        /// </summary>
        /// <value>The display type.</value>
        [DataMember]
        public DisplayType DisplayType { get; set; }
    }

    /// <summary>
    /// Int parameter descriptor.
    /// </summary>
    [Serializable]
    [DataContract]
    public class IntParameterDescriptor : BaseIntParameterDescriptor
    {
    }

    /// <summary>
    /// Unsigned int parameter descriptor.
    /// </summary>
    [Serializable]
    [DataContract]
    public class UIntParameterDescriptor : BaseIntParameterDescriptor
    {
    }
}
