namespace DRASATOR.IFSE.DTM
{
    /// <summary>
    /// Function ids of the IFSE's functions (values as the DTM's function list uses them).
    /// </summary>
    public enum FunctionIds
    {
        fuIdPrintPreview = 10,
        fuIdPrintPage = 11,
        fuIdDateTimeSelector = 12,
        fuIdDateTimeSelectorNew = 13,
        fuIdAlternativeSetpoint = 14,
        fuIdAlertDialog = 15,
        fuIdShowPlot0 = 16,
        fuIdShowPlot1 = 17,
        fuIdShowPlot2 = 18,
        fuIdLoadDefaults = 19,
        fuIdPrint = 20,
        fuIdHmi = 1001,
        fuIdMessages = 1002,
        fuIdLoadSpectrum = 1003,
        fuIdParameterComparison = 1004,
        fuIdForceIO = 1005,
        fuIdHMISimulator = 1006,
        fuIdPumpStatus = 1007,
        fuIdTrendView = 1008,
        fuIdOpHistory = 1009,
        fuIdExportVarHisto = 1010,
    }
}
