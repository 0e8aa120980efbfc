/*
 * Failure identifiers held as unsigned 32-bit values, one for each sensor, level, pressure, tank
 * or temperature failure. Every member's value lies between 0x40000000 and 0x4000004F.
 */
namespace DRASATOR.LevelControlLib
{
    public enum FailIds : uint
    {
        InletSensorOor = 0x4000002C,

        InletSensorNc = 0x4000004F,

        RunDry = 0x40000003,

        InletLevelCritical = 0x4000002E,

        InletLevelTooLow = 0x4000002F,

        InletLevelTooHigh = 0x4000002D,

        ThermicFillValve = 0x4000002B,

        SystemPressureSensorOor = 0x40000000,

        SystemPressureSensorNc = 0x4000004E,

        SystemUnderpressure = 0x40000001,

        RefreshmentTank1 = 0x40000006,

        RefreshmentTank2 = 0x40000007,

        RefreshmentTank3 = 0x40000008,

        AverageTempTooHigh = 0x40000009,

        CurrentTempTooHigh = 0x4000000A,

        TempSensorOor = 0x40000047,
    }
}
