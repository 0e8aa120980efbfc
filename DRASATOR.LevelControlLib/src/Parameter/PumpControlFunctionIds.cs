/*
 * Function IDs for pump control actions, numbered consecutively from 1001 to 1010, with MaxId set
 * to 2000.
 */
namespace DRASATOR.LevelControlLib.Parameter
{
    public enum PumpControlFunctionIds
    {
        MessageSettings = 1001,
        SetDateTime = 1002,
        PumpStatus = 1003,
        SaveAsFactorySettings = 1004,
        LoadSpectrum = 1005,
        HMISimulator = 1006,
        AlternativeSetpoint = 1007,
        RootmenuSettings = 1008,
        OperationHistory = 1009,
        ExportHistograms = 1010,

        MaxId = 2000,
    }
}
