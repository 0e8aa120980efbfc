// Stand-in for the null-annotation attributes of the FDT 1.2 interop assembly (Jigfdt.Annotations).
using System;

namespace Jigfdt.Annotations
{
    /// <summary>Marks a parameter or return value that is never null.</summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter)]
    public sealed class NotNullAttribute : Attribute { }

    /// <summary>Marks a parameter or return value that may be null.</summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter)]
    public sealed class CanBeNullAttribute : Attribute { }
}
