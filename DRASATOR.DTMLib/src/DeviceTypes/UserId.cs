namespace DRASATOR.DTMLib.DeviceTypes
{
    /// <summary>
    /// Describes the physical user IDs used by components.
    /// </summary>
    /// <remarks>
    /// These user ids in combination with an internal communication protocol of DRASATOR allow reaching each component.
    /// Hence users can download and manage parameterisations from each module/device by using only one serial channel.
    /// </remarks>
    public enum UserId
    {
        /// <summary>
        /// Pumps use 1 to 6 directly.
        /// </summary>
        Pump1                   = 1,
        Pump2                   = 2,
        Pump3                   = 3,
        Pump4                   = 4,
        Pump5                   = 5,
        Pump6                   = 6,
        /// <summary>
        /// FieldbusModuleN = FieldbusModuleOffset + N, e.g. module 3 is 0x08 + 3 = 11.
        /// </summary>
        FieldbusModuleOffset    = 0x08,
        FieldbusModule1         = 9,
        FieldbusModule2         = 10,
        FieldbusModule3         = 11,
        FieldbusModule4         = 12,
        FieldbusModule5         = 13,
        FieldbusModule6         = 14
    }
}
