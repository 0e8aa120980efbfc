namespace DRASATOR.DTMLib.DeviceTypes
{
    /// <summary>
    /// Describes Modbus addresses.
    /// <para>Modbus TCP: Unit Identifier</para>
    /// <para>Modbus RTU: Node Address</para>
    /// </summary>
    /// <remarks>
    /// Some addresses are reserved for special usage.
    /// </remarks>
    public enum ModbusAddressValue
    {
        Modem = 0xFF,
        /// <summary>
        /// Drives span 1 to 7 and fieldbus modules 8 to 15.
        /// </summary>
        DriveBase = 1, 
        DriveMaximum =7, 
        FieldbusBase = 8, 
        FieldbusMaximum = 15, // FieldBus module base, maximum is 32 legal CAN-ID (but 32 is fieldbus and reserved)
        /// <summary>
        /// HMI is 247, outside its own range 16 to 23. Modem 0xFF is 255.
        /// </summary>
        HMI = 247, 
        HMIBase = 16, 
        HMIMaximum = 23, 
        ModuleMaxCanId = 31
    }
}
