using System.CodeDom.Compiler;

namespace DRASATOR.DeviceDescription.Stubs
{
    /// <summary>
    /// Static definitions of unit object name enums. (Manual written)
    /// </summary>
    [GeneratedCode("Manual code writing for TEST purpose only", "0.0")]
    public static class Const_UnitEnumNames
    {
        /// <summary>
        /// Unit enum 'PressureUnitEnum'.
        /// </summary>
        public const string PressureEnumUnit = "pressureUnitEnum";
    }
}
