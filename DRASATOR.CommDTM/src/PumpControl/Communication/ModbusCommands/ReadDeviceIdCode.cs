namespace DRASATOR.CommDTM.PumpControl.Communication.ModbusCommands
{
    /// <summary>
    /// ReadDeviceIdentification ID Codes of the modbus subcommand <see cref="ReadDeviceIdentificationModbusSubCommand"/>.
    /// </summary>
    public enum ReadDeviceIdCode : byte
    {
        /// <summary>
        /// Only read the basic device information.
        ///
        /// Object id 0x00: VendorName          e.g. "DRASATOR"
        /// Object id 0x01: ProductCode         e.g. KSBSMU
        /// Object id 0x02: Major.Minor.Patch   e.g. 1.01.00
        /// </summary>
        BasicDeviceIdentification = 0x01,

        /// <summary>
        /// Read basic device information and PCU type.
        ///
        /// Object id 0x80:                     //PCU Type    e.g. for iSMU 35w: 65024=0xFE00   
        /// </summary>
        RegularDeviceIdentification = 0x02,

        /// <summary>
        /// Not implemented.
        /// </summary>
        ExtendedDeviceIdentification = 0x03,

        /// <summary>
        /// Not implemented.
        /// </summary>
        SpecificDeviceIdentification = 0x04
    }
}
