using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using DRASATOR.DeviceDescription.DataObjectDescriptors;
using Ixmetia.Common.Localization;

namespace DRASATOR.DeviceDescription.ParameterDescriptors
{
    /// <summary>
    /// Bit mask parameter descriptor.
    /// </summary>
    [Serializable]
    [DataContract]
    public class
        BitMaskParameterDescriptor : ParameterDescriptor
    {
        /// <summary>
        /// Gets the bit label by index.
        /// </summary>
        /// <value>The bit label by index.</value>
        [DataMember]
        public Dictionary<int, Label> BitLabelByIndex { get; private set; } =
            new Dictionary<int, Label>();

        /// <summary>
        /// Gets the is inverted by index.
        /// </summary>
        /// <value>The is inverted by index.</value>
        [DataMember]
        public Dictionary<int, bool> IsInvertedByIndex { get; private set; } = new Dictionary<int, bool>();
    }
}
