namespace DRASATOR.CoESM.DTM
{
    /// <summary>
    /// Function ids of the DTM's own functions (values as the DTM's function list uses them).
    /// </summary>
    public enum Functions_Dtm
    {
        Functions_DtmTrendView = 1001,
        Functions_DtmParameterDialog = 1002,
        Functions_DtmAlternativeSetpoint = 1003,
        Functions_DtmConfiguration = 1004,
        Functions_DtmPossibleSafeFilterSolution = 1005,
        Functions_DtmHMIControl = 1006,
        Functions_DtmPrint = 1007,
        Functions_DtmAlerts = 1008,
        Functions_DtmHistogramsStatisticDialog = 1009,
        Functions_DtmSetpumpId = 1010,
    }

    /// <summary>
    /// Function ids of the device functions (values as the DTM's function list uses them).
    /// </summary>
    public enum Functions_Device
    {
        Functions_DevParameter = 12,
        Functions_DevSpectrumViewer2 = 13,
        Functions_DevSimulator = 14,
        Functions_DevOperatingPoints = 15,
        Functions_DevAlarm = 16,
        Functions_DevHistory = 17,
        Functions_DevStatistic = 18,
        Functions_DevManual = 19,
        Functions_DevControlStatusInformation = 20,
    }
}
