namespace DRASATOR.PM.DTM
{
    /// <summary>
    /// Function ids of the PumpMeter DTM (values as the DTM's function list uses them).
    /// </summary>
    public enum FunctionIds
    {
        Messages = 14,
        Regler = 15,
        Overrides = 16,
        PumpStatus = 17,
        HMIControl = 18,
        RootmenuDocument = 19,
        RootmenuGuide = 20,
    }

    /// <summary>
    /// Function ids of the standard functions the PumpMeter DTM hides (values as the DTM's function list uses them).
    /// </summary>
    public enum StandardFunctionId
    {
        TraceIndicator = 11,
        Firmware = 12,
        OCXGUI = 13,
    }
}
