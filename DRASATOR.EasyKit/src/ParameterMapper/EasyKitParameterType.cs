/*
 * Lists the value types an EasyKit parameter can have, numbered 0 to 10. Int32 is 0, so it is the
 * enum's default.
 */
namespace DRASATOR.EasyKit.ParameterMapper
{
    public enum EasyKitParameterType
    {
        EasyTypeInt32 = 0,
        EasyTypeInt8 = 1,
        EasyTypeInt16 = 2,
        EasyTypeInt64  = 3,
        EasyTypeUInt32 = 4,
        EasyTypeUInt8 = 5,
        EasyTypeUInt16 = 6,
        EasyTypeUInt64 = 7,
        EasyTypeBool = 8,
        EasyTypeDouble = 9,
        EasyTypeFloat = 10
    }
}
