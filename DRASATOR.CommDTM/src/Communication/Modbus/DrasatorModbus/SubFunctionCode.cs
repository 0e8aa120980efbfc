namespace DRASATOR.CommDTM.Communication.Modbus.DrasatorModbus
{
    /// <summary>
    /// Sub-Function codes of the Modbus commands for Drasator Modbus Master DTM.
    /// </summary>
    public enum SubFunctionCode : byte
    {
        /// <summary>
        /// The members are named after their numeric values only.
        /// </summary>
        One = 0x01,
        Two = 0x02,
        Three = 0x03,
        Four = 0x04,
        Seven = 0x07,
        Nine = 0x09,
        Ten = 0x0A,
        Eleven = 0x0B,
        Twelve = 0x0C
    }
}
