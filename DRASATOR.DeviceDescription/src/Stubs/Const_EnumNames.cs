using System.CodeDom.Compiler;

namespace DRASATOR.DeviceDescription.Stubs
{
    /// <summary>
    /// Definitions of ordinal enum wrapper key names. (Manual written)
    /// </summary>
    [GeneratedCode("Manual code writing for TEST purpose only", "0.0")]
    public static class Const_EnumNames
    {
        /// <summary>
        /// Enum 'AlarmstateEnum'.
        /// </summary>
        public const string AlarmstateEnum = "AlarmStatusEnum";
        
        /// <summary>
        /// Enum 'PumpModeEnum'.
        /// </summary>
        public const string PumpModeEnum = "PumpmodeEnum";
        
        /// <summary>
        /// Enum 'PumpStateEnum'.
        /// </summary>
        public const string PumpStateEnum = "PumpstatusEnum";
    }
}
