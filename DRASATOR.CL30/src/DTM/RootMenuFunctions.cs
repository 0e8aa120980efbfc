namespace DRASATOR.CL30.DTM
{
    /// <summary>
    /// Function ids of the CL30's root menu (values as the DTM's function list uses them).
    /// </summary>
    public enum RootMenuFunctions
    {
        CreateMonitoringReportFunc = 10,
        CreateShortProtocolFunc = 11,
        HistoryFunc = 12,
        HMIControlFunc = 13,
        TrendViewFunc = 14,
        AlertsFunc = 15,
        SystemFailureHistoryFunc = 16,
        ParameterComparerFunc = 17,
        ToggleUnitLineFunc = 18,
        RootMenu = 19,
        PrintConfigSubMenu = 20,
        MessagesFunc = 1001,
        DateTimeFunc = 1002,
        PumpStatusFunc = 1003,
        ConfigureSDFunc = 1004,
        LoadSpectrumFunc = 1005,
        HMISimulatorFunc = 1006,
        AlternativeSetpointFunc = 1007,
        FlowDimensionsFunc = 1008,
        OperationHistoryFunc = 1009,
        ExportHistograms = 1010,
    }
}
