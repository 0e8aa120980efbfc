/*
 * Keeps DisplayFormatType's first three members in the same order and adds date and time formats
 * after them.
 */
using System;

namespace DRASATOR.DeviceDescription.Parser.XmlClasses.XmlMenu
{
    [Serializable]
    public enum XmlDisplayFormatType
    {
        Decimal,
        Hexadecimal,
        Binary,
        DateAndTime,
        Date,
        Time
    }
}
