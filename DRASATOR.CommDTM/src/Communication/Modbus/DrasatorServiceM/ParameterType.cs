using System;

namespace DRASATOR.CommDTM.Communication.Modbus.DrasatorServiceM
{
    /// <summary>
    /// IEC/DIN-ISO-16486-2-compatible data types of the
    /// Modbus commands for Drasator Service-Modbus Master DTM.
    /// </summary>
    public enum ParameterType
    {
        /// <summary>
        /// The values start at 1, so zero is not a valid type.
        /// </summary>
        Bool = 1,
        Int8 = 2,
        UInt8 = 3,
        Int16 = 4,
        UInt16 = 5,
        Int32 = 6,
        UInt32 = 7,
        Float = 8,
        Float64 = 9,
        Enum = 10,
        String = 11,
        Binary = 12
    }
}
