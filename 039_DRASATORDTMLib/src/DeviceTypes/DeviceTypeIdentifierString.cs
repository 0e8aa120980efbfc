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
    }
}
