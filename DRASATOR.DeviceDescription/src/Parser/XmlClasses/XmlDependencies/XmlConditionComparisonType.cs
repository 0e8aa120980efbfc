/*
 * Lists condition comparisons whose first six members are ordered differently from
 * DependencyOperator's, so their numeric values do not line up there.
 */
using System;

namespace DRASATOR.DeviceDescription.Parser.XmlClasses.XmlDependencies
{
    [Serializable]
    public enum XmlConditionComparisonType
    {
        EqualTo,
        NotEqualTo,
        GreaterThan,
        GreaterEqualThan,
        SmallerThan,
        SmallerEqualThan,
        Set,
        NotSet,
        BWAnd,
        BWOr,
        BWNot,
        BWXOr
    }
}
