using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace DRASATOR.DeviceDescription.DataObjectDescriptors
{
    [Serializable]
    [DataContract]
    public class UIntArrayDataObjectDescriptor : NumberDataObjectDescriptor
    {
        /// <summary>
        /// Both defaults start empty, not null. MaxArraySize stays 0 until it is set.
        /// </summary>
        public UIntArrayDataObjectDescriptor()
        {
            DefaultValue = new uint[0];
            DefaultArrayElements = new List<uint>();
        }

        /// <summary>
        /// Gets or sets the default array elements.
        /// </summary>
        /// <value>The default array elements.</value>
        [DataMember]
        public List<uint> DefaultArrayElements { get; set; }

        /// <summary>
        /// Gets or sets the maximum allowed size of the array
        /// </summary>
        /// <value>The size of the maximum array.</value>
        [DataMember]
        public uint MaxArraySize { get; set; }

        public override bool IsUpDownloadAllowed
        {
            get { return true; }
        }
    }
}
