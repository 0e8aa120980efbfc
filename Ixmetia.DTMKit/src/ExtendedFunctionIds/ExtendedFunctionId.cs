namespace Ixmetia.DTMKit.ExtendedFunctionIds
{
    /// <summary>
    /// Function ids of the toolkit's extended functions (values as the DTM's function list uses them).
    /// </summary>
    public enum ExtendedFunctionId
    {
        AdtAxis = 10,
        AdtTemperatureSensor = 11,
        ADT = 20,
        EnhancedDTMGUI = 1001,
        FdtBatchProcessing = 1002,
        CommissioningDemo = 1003,
        PumpVerifier = 1005,
        DTM2GUI = 1009,
    }
}
