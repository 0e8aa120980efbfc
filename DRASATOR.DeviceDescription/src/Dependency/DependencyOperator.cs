using System;
using System.Runtime.Serialization;

namespace DRASATOR.DeviceDescription.Dependency
{
    /// <summary>
    /// Describes the different dependency comparison types of a dependency.
    /// </summary>
    [Serializable]
    [DataContract]
    public enum DependencyOperator
    {
        /// <summary>
        /// Mathematical operator: DependentOnDataObjectsValue == CompareValue
        /// </summary>
        [EnumMember] Equal,
        /// <summary>
        /// Mathematical operator: DependentOnDataObjectsValue &lt; CompareValue
        /// </summary>
        [EnumMember] Less,
        /// <summary>
        /// Mathematical operator: DependentOnDataObjectsValue &gt; CompareValue
        /// </summary>
        [EnumMember] More,
        /// <summary>
        /// Mathematical operator: DependentOnDataObjectsValue != CompareValue
        /// </summary>
        [EnumMember] ExclusiveOr,
        /// <summary>
        /// Mathematical operator: DependentOnDataObjectsValue &gt;= CompareValue
        /// </summary>
        [EnumMember]
        MoreOrEqual,

        /// <summary>
        /// Mathematical operator: DependentOnDataObjectsValue &lt;= CompareValue
        /// </summary>
        [EnumMember]
        LessOrEqual,
        /// <summary>
        /// Logical operator: Checks if a certain bit in a data object value is set to 1 e.g.
        /// <para>DependentOnDataObjectsValue == 5 (0101 binary)</para>
        /// <para>Dependency CompareValue = 1 (0001)</para>
        /// Result: Condition is true because 1 is set (0001)
        /// </summary>
        [EnumMember] Set,
        /// <summary>
        /// Same behavior as <see cref="Set"/>, but inverse. This means it is true if the bit is not set.
        /// </summary>
        [EnumMember] NotSet,
        /// <summary>
        /// Bitwise AND operator: DependentOnDataObjectsValue AND CompareValue == CompareValue
        /// </summary>
        [EnumMember] BitwiseAnd,
        /// <summary>
        /// Bitwise OR operator: DependentOnDataObjectsValue AND CompareValue != 0
        /// </summary>
        [EnumMember] BitwiseOr,
        /// <summary>
        /// Bitwise NOT operator: (NOT DependentOnDataObjectsValue) AND CompareValue == CompareValue
        /// </summary>
        [EnumMember] BitwiseNot,
        /// <summary>
        /// Bitwise XOR operator: DependentOnDataObjectsValue AND CompareValue == 0
        /// </summary>
        [EnumMember] BitwiseXOr
    };
}
