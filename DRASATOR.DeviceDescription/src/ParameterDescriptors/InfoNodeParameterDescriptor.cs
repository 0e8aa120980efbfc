using System;
using System.Runtime.Serialization;
using Ixmetia.Common.Localization;

namespace DRASATOR.DeviceDescription.ParameterDescriptors
{
    /// <summary>
    /// Info node parameter descriptor.
    /// </summary>
    [Serializable]
    [DataContract]
    public class InfoNodeParameterDescriptor : ParameterDescriptor
    {
        /// <summary>
        /// Gets or sets the info text.
        /// </summary>
        /// <value>The info text.</value>
        [DataMember]
        public Label InfoText { get; set; }
    }
}
