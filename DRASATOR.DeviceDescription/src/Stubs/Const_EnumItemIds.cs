using System.CodeDom.Compiler;

namespace DRASATOR.DeviceDescription.Stubs
{
    /// <summary>
    /// Static definitions of enum item ids. (Manual written)
    /// </summary>
    [GeneratedCode("Manual code writing for TEST purpose only", "0.0")]
    public static class Const_EnumItemIds
    {
        /// <summary>
        /// Enum item 'KEY_ALARM_ON'.
        /// </summary>
        public const string KEY_ALARM_ON = "ALARM_ON";
        
        /// <summary>
        /// Enum item 'KEY_ALARM_OFF'.
        /// </summary>
        public const string KEY_ALARM_OFF = "ALARM_OFF";
        
        /// <summary>
        /// Enum item 'KEY_STATE_ON'.
        /// </summary>
        public const string KEY_STATE_ON = "STATE_ON";
        
        /// <summary>
        /// Enum item 'KEY_STATE_OFF'.
        /// </summary>
        public const string KEY_STATE_OFF = "STATE_OFF";
        
        /// <summary>
        /// Enum item 'KEY_MODE_AUTO'.
        /// </summary>
        public const string KEY_MODE_AUTO = "MODE_AUTO";
        
        /// <summary>
        /// Enum item 'KEY_MODE_HAND'.
        /// </summary>
        public const string KEY_MODE_HAND = "MODE_HAND";
        
        /// <summary>
        /// Enum item 'KEY_MODE_MANUAL'.
        /// </summary>
        public const string KEY_MODE_MANUAL = "MODE_MANUAL";
    }
}
