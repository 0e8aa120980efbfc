using System;

namespace DRASATOR.CommDTM.PumpControl.Communication.ModbusCommands
{
    /// <summary>
    /// This indicates the type of the records which are contained inside the data block of a
    /// Record[i] (within Read/Write File Record, the filerecord data field). This information enables a
    /// Modbus interface to provide specific data format conversions for the record data.
    /// </summary>
    public enum FileRecordElementType : ushort
    {
        /// <summary>
        /// NoTypeMin and NoTypeMax mark the bounds, and valid element types lie strictly between
        /// them.
        /// </summary>
        NoTypeMin = 0,
        Int8 = 1,
        UInt8 = 2,
        Int16 = 3,
        UInt16 = 4,
        Int32 = 5,
        UInt32 = 6,
        Float32 = 7,
        String = 8,
        Enum = 9,
        NoTypeMax = 10
    };
}
