using System;
using System.Runtime.Serialization;

namespace DRASATOR.DeviceDescription.Dependency
{
    /// <summary>
    /// Describes the different link types of a dependency.
    /// </summary>
    [Serializable]
    [DataContract]
    public enum DependencyLinkType
    {
        /// <summary>
        /// Condition1 AND Condition2 ... ANDConditionN must be true to evaluate the dependency as true.
        /// If not, the evaluation of the dependency results in false.
        /// </summary>
        [EnumMember] And,
        /// <summary>
        /// Condition1 OR Condition2 ... ORConditionN must be true to evaluate the dependency as true.
        /// If not, the evaluation of the dependency results in false.
        /// </summary>
        [EnumMember] Or,
        /// <summary>
        /// Dependency evaluation results in true independently from the status of the conditions.
        /// NeverLinkType should be used with creating dependencies with no actual condition.
        /// </summary>
        [EnumMember] Never
    }
}
