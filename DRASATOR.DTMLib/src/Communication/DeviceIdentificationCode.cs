/*
 * Byte-sized identification codes used in binary-protocol requests. The values are sparse, so
 * casting an arbitrary byte can yield a value with no named member.
 */
namespace DRASATOR.DTMLib.Communication
{
    /// <summary>
    /// Device identification codes for request of the binary protocol.
    /// </summary>
    public enum DeviceIdentificationCode : byte
    {
        VendorName                  = 0x00,
        ProductName                 = 0x04,
        DeviceId                    = 0x05,
        /// <summary>
        /// Codes from 0x80 upward form blocks apart from the low codes 0x00 to 0x05. For example,
        /// 0x86 to 0x88 and 0x8C to 0x8F have no member.
        /// </summary>
        DeviceSerial                = 0x80,
        ProductCode                 = 0x81,
        DeviceFirmwareVersion       = 0x82,
        DeviceHardwareVersion       = 0x83,
        DeviceFirmwareRevision      = 0x84,
        VariantCode                 = 0x85,
        DeviceSvnUrl                = 0x89,
        DeviceSvnModified           = 0x8A,
        DeviceSvnDate               = 0x8B,
        DeviceTypeCode              = 0x90,
        ProductIdentifier           = 0x91
    }
}
