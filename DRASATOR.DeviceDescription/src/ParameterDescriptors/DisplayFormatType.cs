/*
 * Picks a number display base; Decimal is 0 and so the default.
 */
namespace DRASATOR.DeviceDescription.ParameterDescriptors
{
    public enum DisplayFormatType
    {
        Decimal,
        Hexadecimal,
        Binary
    }
}
