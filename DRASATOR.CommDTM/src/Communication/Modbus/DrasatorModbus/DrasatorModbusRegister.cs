namespace DRASATOR.CommDTM.Communication.Modbus.DrasatorModbus
{
    /// <summary>
    /// Communication registers for Modbus commands for Drasator Modbus Master DTM.
    /// </summary>
    public enum DrasatorModbusRegister
    {
        // Fails.
        AcknowledgeAllFailures = 0x8003
    }
}
