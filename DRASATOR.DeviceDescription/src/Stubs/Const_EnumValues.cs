using System.CodeDom.Compiler;

namespace DRASATOR.DeviceDescription.Stubs
{
    /// <summary>
    /// Definitions of enum item values. (Manual written)
    /// </summary>
    [GeneratedCode("Manual code writing for TEST purpose only", "0.0")]
    public static class Const_EnumValues
    {
        /// <summary>
        /// Enum value 'KEY_STATE_ON'.
        /// </summary>
        public const string STATE_ON = "ON";
        
        /// <summary>
        /// Enum value 'KEY_STATE_OFF'.
        /// </summary>
        public const string STATE_OFF = "OFF";
        
        /// <summary>
        /// Enum value 'KEY_MODE_AUTO'.
        /// </summary>
        public const string MODE_AUTO = "AUTO";
        
        /// <summary>
        /// Enum value 'KEY_MODE_HAND'.
        /// </summary>
        public const string MODE_HAND = "HAND OFF";
        
        /// <summary>
        /// Enum value 'KEY_MODE_MANUAL'.
        /// </summary>
        public const string MODE_MANUAL = "MANUAL";
    }
}
