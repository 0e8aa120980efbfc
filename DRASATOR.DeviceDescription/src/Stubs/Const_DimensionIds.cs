using System.CodeDom.Compiler;

namespace DRASATOR.DeviceDescription.Stubs
{
    /// <summary>
    /// Static definitions of physical dimension object ids. (Manual written)
    /// </summary>
    [GeneratedCode("Manual code writing for TEST purpose only", "0.0")]
    public static class Const_DimensionIds
    {
        /// <summary>
        /// Dimension 'Pressure'
        /// </summary>
        public const string Pressure = "pressure";

        /// <summary>
        /// Dimension 'Integer'
        /// </summary>
        public const string Integer = "integer";

        /// <summary>
        /// Dimension 'Decimal'
        /// </summary>
        public const string Decimal = "decimal";
    }
}
