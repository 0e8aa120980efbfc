using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace DRASATOR.DeviceDescription.ParameterDescriptors
{
    /// <summary>
    /// Function parameter descriptor.
    /// </summary>
    [Serializable]
    [DataContract]
    public class FunctionParameterDescriptor : ParameterDescriptor, ILinkedDTMFunction
    {
        /// <summary>
        /// Starts with an empty stage list, so callers can add stages without a null check.
        /// </summary>
        public FunctionParameterDescriptor()
        {
            FunctionStages = new List<FunctionStageDescriptor>();
        }
        /// <summary>
        /// Gets or sets the linked DTM function.
        /// </summary>
        /// <value>The linked DTM function.</value>
        [DataMember]
        public string LinkedDTMFunction { get; set; }
        /// <summary>
        /// Gets or sets the function stages.
        /// </summary>
        /// <value>The function stages.</value>
        [DataMember]
        public List<FunctionStageDescriptor> FunctionStages { get; set; }
    }
}
