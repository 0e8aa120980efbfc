using System;
using System.Runtime.Serialization;
using DRASATOR.DeviceDescription.DataObjectDescriptors;
using Ixmetia.Common.Localization;

namespace DRASATOR.DeviceDescription.ParameterDescriptors
{
    /// <summary>
    /// Bool parameter descriptor.
    /// </summary>
    [Serializable]
    [DataContract]
    public class BoolParameterDescriptor : ParameterDescriptor
    {
        #region Public Properties

        /// <summary>
        /// Gets or sets the text false.
        /// </summary>
        /// <value>The text false.</value>
        [DataMember]
        public Label TextFalse
        {
            // Label shown for false; it is carried as a data member to other processes.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the text true.
        /// </summary>
        /// <value>The text true.</value>
        [DataMember]
        public Label TextTrue
        {
            get;
            set;
        }

        #endregion
    }
}
