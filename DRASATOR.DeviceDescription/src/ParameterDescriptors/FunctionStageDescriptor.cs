using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using DRASATOR.DeviceDescription.Dependency;

namespace DRASATOR.DeviceDescription.ParameterDescriptors
{
    /// <summary>
    /// Function stage descriptor.
    /// </summary>
    [Serializable]
    [DataContract]
    public class FunctionStageDescriptor
    {
        /// <summary>
        /// Starts with empty lists, so stages and parameters can be added at once.
        /// </summary>
        public FunctionStageDescriptor()
        {
            SubFunctionStages = new List<FunctionStageDescriptor>();
            InParameter = new List<ParameterDescriptor>();
            OutParameter = new List<ParameterDescriptor>();
        }
        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the stage number.
        /// </summary>
        /// <value>The stage number.</value>
        [DataMember]
        public int StageNumber { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="DRASATOR.DeviceDescription.ParameterDescriptors.ParameterDescriptor"/> reload after change.
        /// </summary>
        /// <value><c>true</c> if reload after change; otherwise, <c>false</c>.</value>
        [DataMember]
        public bool ReloadAfterChange { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="DRASATOR.DeviceDescription.ParameterDescriptors.ParameterDescriptor"/> reset after change.
        /// </summary>
        /// <value><c>true</c> if reset after change; otherwise, <c>false</c>.</value>
        [DataMember]
        public bool ResetAfterChange { get; set; }
        /// <summary>
        /// Gets or sets the parent function stage.
        /// </summary>
        /// <value>The parent function stage.</value>
        [DataMember]
        public FunctionStageDescriptor ParentFunctionStage { get; set; }
        /// <summary>
        /// Gets or sets the sub function stages.
        /// </summary>
        /// <value>The sub function stages.</value>
        [DataMember]
        public List<FunctionStageDescriptor> SubFunctionStages { get; set; }
        /// <summary>
        /// Gets or sets the in parameter.
        /// </summary>
        /// <value>The in parameter.</value>
        [DataMember]
        public List<ParameterDescriptor> InParameter { get; set; }
        /// <summary>
        /// Gets or sets the out parameter.
        /// </summary>
        /// <value>The out parameter.</value>
        [DataMember]
        public List<ParameterDescriptor> OutParameter { get; set; }
        /// <summary>
        /// Gets or sets the dependencies descriptor.
        /// </summary>
        /// <value>The dependencies descriptor.</value>
        [DataMember]
        public DependenciesDescriptor ReadDependenciesDescriptor { get; set; }
    }
}
