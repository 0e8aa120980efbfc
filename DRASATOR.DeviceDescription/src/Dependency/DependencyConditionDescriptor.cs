using System;
using System.Runtime.Serialization;
using Ixmetia.Common.Remoting;

namespace DRASATOR.DeviceDescription.Dependency
{
    /// <summary>
    /// Describes a dependency considering a block setting as a condition, the current block setting and an operator.
    /// </summary>
    [Serializable]
    [DataContract]
    public class DependencyConditionDescriptor : RemotingObject
    {
        #region Properties

        /// <summary>
        /// Reference to a DataObjectDescriptor which is taken to compare with a certain value to evaluate this dependency.
        /// </summary>
        [DataMember]
        public DataObjectDescriptor DependentOnDataObject { get; set; }

        /// <summary>
        /// Value in a string representation to compare the data objects value against.
        /// </summary>
        [DataMember]
        public string CompareValue { get; set; }

        /// <summary>
        /// Defines which mathematical or logical operator is used to evaluate the dependency based on the dependent block setting value,
        /// the current block setting value and this operator.
        /// </summary>
        [DataMember]
        public DependencyOperator DependencyOperator { get; set; }

        /// <summary>
        /// True if the CompareValue is the ordinal reference of a DataObjectDescriptor.
        /// </summary>
        [DataMember]
        public bool CompareValueIsDataObject { get; set; }

        #endregion
    }
}
