/*
 * Two enums whose implicit values 0, 1, 2 and 3 give column and function-parameter positions for
 * message settings.
 */
namespace DRASATOR.LevelControlLib.OCX
{
    public enum ColumnNamesMessageSettings2
    {
        Message,
        TrafficLight,
        FaultOnHold
    }

    public enum MessageSettingsFunctionParametersIndex
    {
        Priority,
        TrafficLight,
        FaultOnHold,
        Pump1StopStart
    }
}
