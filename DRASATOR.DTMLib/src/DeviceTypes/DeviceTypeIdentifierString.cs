namespace DRASATOR.DTMLib.DeviceTypes
{
    /// <summary>
    /// Type identifiers of the sub devices; the device description's devType attribute is
    /// compared with them case-insensitively (XMLParameterLoader).
    /// </summary>
    public static class DeviceTypeIdentifierString
    {
        public const string Pump = "Pump";
        public const string BasicHmi = "BasicHmi";
        public const string AdvancedHmi = "AdvancedHmi";
        public const string DpmHmi = "DpmHmi";
        public const string Lon = "Lon";
        public const string Profibus = "Profibus";

        /// <summary>The type identifier an HMI of this type carries (TabbedView.xml names its attribute so).</summary>
        public static string GetMappedHmiTypeIdentifierString(DRASATOR.IDTMLib.BinaryLoading.HMIType hmiType)
        {
            switch (hmiType)
            {
                case DRASATOR.IDTMLib.BinaryLoading.HMIType.Basic: return BasicHmi;
                case DRASATOR.IDTMLib.BinaryLoading.HMIType.Advanced: return AdvancedHmi;
                case DRASATOR.IDTMLib.BinaryLoading.HMIType.Dpm: return DpmHmi;
                default: return "NoHMI";
            }
        }

        /// <summary>The TabbedView.xml attribute of a sub device: its type identifier.</summary>
        public static string GetMappedSubdeviceTypeAttributeName(string typeIdentifierString)
        {
            return typeIdentifierString;
        }
    }
}
