using System;

namespace Ixmetia.ProtocolContract
{
    /// <summary>
    /// Data Type used in the protocol.
    /// In fact the lsb means the sign. I.e. 2 = Int8, 3 = UInt8.
    /// </summary>
    [Serializable]
    public enum ParameterDataType
    {
        NoType,
        Bool,
        Int8,
        UInt8,
        Int16,
        UInt16,
        Int32,
        UInt32,
        Float,
        Float64,
        Enum,
        String,
        Binary,
        Function,
        PackedString,
        UInt24,
        Int64,
        UInt64,
        /// <summary>A list of parameter ids (uint16 each).</summary>
        ListOfParameters,
        /// <summary>A Modbus device identification object (read with 0x2B/0x0E) rather than a register.</summary>
        Identification
    }
}
