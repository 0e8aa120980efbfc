using System;

namespace DRASATOR.CommDTM.Communication.Modbus.DrasatorServiceM
{
    /// <summary>
    /// Object Ids of the Modbus commands for Drasator Service-Modbus Master DTM.
    /// </summary>
    public enum DeviceIdentificationCodeDrasatorServiceM : byte
    {
        /// <summary>
        /// Values 0x00 to 0x06 are the basic and regular objects, and Bootloader may be absent.
        /// </summary>
        VendorName = 0x00,
        MaterialNumber = 0x01,
        ProductReleaseVersion = 0x02,
        VendorUrl = 0x03,
        ProductName = 0x04,
        VariantCode = 0x05,
        Bootloader = 0x06, // Optional

        /// <summary>
        /// Object ids from 0x80 upward are vendor-specific identification objects.
        /// </summary>
        ServiceModBusProtocolVersion = 0x80,
        DeviceId = 0x81,
        SerialNumber = 0x82,
        HardwareVersion = 0x83,
        SoftwareVersion = 0x84,
        SoftwareRevision = 0x85,
        BuildDate = 0x86,
        CompatibilityVersion = 0x87
    }
}
