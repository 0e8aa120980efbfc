namespace DRASATOR.DTMLib.DeviceTypes
{
    /// <summary>
    /// Describes the numeric type identifiers.
    /// </summary>
    public enum DeviceTypesId
    {
        NoDeviceType = -1,
        PumpDrive = 1,
        PumpDriveHMI = 2,
        PumpDriveAdvancedHMI = 3,
        PumpDriveLON = 4,
        PumpDrivePROFI = 5,
        PumpDriveDPM = 9,
        /// <summary>
        /// Values above 0xFFFF differ in their high 16 bits: 0x1, 0x2, 0x3 and 0x4.
        /// </summary>
        MFPumpDrive = 0x40001,
        LevelControlDrive = 0x10001,
        BoosterControlAdvancedDrive = 0x10003,
        BoosterControlBasicDrive = 0x10002,
        HebeanlageAdvancedDrive = 0x10006,
        LevelControlHMI = 0x10005,
        HebeanlageAdvancedHMI = 0x10007,
        PumpensensorDrive = 0x30001,
        LevelControlBasic2 = 0x10008,
        PumpDriveHmiInsourcing = 0x20002,
        /// <summary>
        /// 0x7fffffff is int.MaxValue. Only NoDeviceType and Error are negative, -1 and -3.
        /// </summary>
        DeviceBootMode = 0x7fffffff,
        Error = -3,
        // Modules of the pump drive on DRASATOR Modbus (comm DTM's DeviceTableManagerPumpDriveDrasatorModbus);
        // no part gives their ids, these are this project's own (high word 0x5).
        DRASATORModbus = 0x50001,
        DRASATORModbusDRQ = 0x50002,
        DRASATORModbusCoolerExt = 0x50003,
        DRASATORModbusHMI = 0x50004,
        DRASATORModbusMeasModule = 0x50005
    }
}
