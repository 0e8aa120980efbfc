namespace DRASATOR.HA.DTM
{
    /// <summary>
    /// Function ids of the HA's functions (values as the DTM's function list uses them).
    /// </summary>
    public enum FunctionIds
    {
        SetLevels = 10,
        Run = 11,
        Diagnose = 12,
        ShowIODiagnosis = 13,
        MeasuredValue = 14,
        Eastron = 15,
        EKMStandard = 16,
        EKMZaehlung = 17,
        EKMRealtime = 18,
        MotorstartCounter = 19,
        PrintSetpoints = 20,
        Modulation = 1001,
        Diagboard = 1002,
        Obiswerte = 1003,
        ReadFromINITextfile = 1004,
        SetClock = 1005,
        MasterslaveConfig = 1006,
        ReadDevicedata = 1007,
        LevelFunction = 1008,
        ReadDeviceLimitData = 1009,
        AnalogAusgang = 1010,
    }
}
