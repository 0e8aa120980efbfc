namespace DRASATOR.PumpDriveLib.DTMHandler
{
    /// <summary>
    /// Function ids of the pump drive DTM: its own functions, the standard trend view and the
    /// functions read from the functions file (PumpDriveConfig.FunctionsFile).
    /// </summary>
    public enum FunctionID
    {
        PROCESS_DATA_TREND = DTMLib.StandardFunctionIds.TrendView,
        FLUX_REDUCTION = PumpDriveFunctionIds.FluxReduction,
        DIGITAL_INPUTS_MONITOR = PumpDriveFunctionIds.DigitalInputsMonitor,

        // functions file entries
        USER_PASSWORD = 2001,
        USER_PASSWORD_FLUX,
        SIMULATION,
        POCObjectControl,
        POCScnd,
        POCRSO,
        LagBased_Correction_Cntrl_OPTION_C1,
        DisplayStandardView,
        CSWDisplayView,
        Filter_Filling_POC,
        BatchDosing,
        TwoOutputTableView,
        OneOutputTableView,
        ASInputTable,
        ASOutputTable,
        TerminalFunction,
    }
}
