using System;

namespace DRASATOR.CommDTM.PumpControl.Communication.ModbusCommands
{
    /// <summary>
    /// Function codes of the modbus commands <see cref="RegisterModbusSubCommand"/>, <see cref="CoilModbusSubCommand"/>.
    /// Type of values of the enumeration: byte / char
    /// </summary>
    public enum ModbusFunctionCode : byte
    {
        /// <summary>
        /// These are the standard Modbus function codes 3, 5, 16, 20, 21 and 43, listed out of
        /// numeric order.
        /// </summary>
        ReadHoldingRegister         = 0x03,
        WriteSingleCoil             = 0x05,
        ReadDeviceIdentification    = 0x2B,
        ReadFileRecord              = 0x14,
        WriteFileRecord             = 0x15,
        WriteMultipleRegister       = 0x10
    }
}
