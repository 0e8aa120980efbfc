/*
 * Lists logic types in the same order as DependencyLinkType's And, Or and Never.
 */
using System;

namespace DRASATOR.DeviceDescription.Parser.XmlClasses.XmlDependencies
{
    [Serializable]
    public enum XmlDependencyLogicType
    {
        AND,
        OR,
        NEVER
    }
}
