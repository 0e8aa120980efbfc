namespace DRASATOR.CommDTM.Communication.Modbus.DrasatorModbus
{
    /// <summary>
    /// Field lengths of the request data of the DRASATOR Modbus commands. Device address, function
    /// code and sub code are set on the frame itself, so the request data starts with the 2-byte
    /// parameter address; a written value is preceded by its data type byte and its length byte.
    /// </summary>
    public static class DrasatorModbusConstants
    {
        public const int RequestDataHeaderLength = 0;
        public const int RequestDataProtocolInformationLength = 0;
        public const int RequestDataAddressLength = 2;
        public const int RequestDataLengthLength = 2;
    }
}
