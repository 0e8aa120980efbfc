using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace DRASATOR.DeviceDescription.ParameterDescriptors
{
    /// <summary>
    /// Multiple list view node descriptor.
    /// </summary>
    [Serializable]
    [DataContract]
    public class MultipleListViewNodeDescriptor : ParameterDescriptor, ILinkedDTMFunction
    {
        /// <summary>
        /// Gets or sets the max number of allowed views.
        /// </summary>
        /// <value>The max number of allowed views.</value>
        [DataMember]
        public int MaxNumberOfAllowedViews
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the linked DTM function.
        /// </summary>
        /// <value>The linked DTM function.</value>
        [DataMember]
        public string LinkedDTMFunction
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the assignments.
        /// </summary>
        /// <value>The assignments.</value>
        [DataMember]
        public List<MultipleViewNodeAssignment> Assignments
        {
            get;
            set;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MultipleListViewNodeDescriptor"/> class.
        /// </summary>
        public MultipleListViewNodeDescriptor()
        {
            // Starts with an empty list, so assignments can be added at once.
            Assignments = new List<MultipleViewNodeAssignment>();
        }
    }
}
