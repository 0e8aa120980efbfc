namespace DRASATOR.CommDTM.PumpControl.Communication.ModbusCommands
{
    /// <summary>
    /// This indicates the type of file involved, it is controlled by the File INDEX element within the
    /// Read/Write File Record sub-PDU.
    /// </summary>
    public enum FileRecordType : ushort
    {
        /// <summary>
        /// The values give the file index used in Read and Write File Record requests.
        /// </summary>
        FailureHistory  = 1,
        ActiveFailures  = 2,
        DdfFile         = 3,
        HistogramData   = 4,
        FwFile          = 5,
        PumpStatusFile  = 6
    };
}
