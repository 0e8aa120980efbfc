namespace DRASATOR.CommDTM.Communication.Modbus.DrasatorServiceM
{
    /// <summary>
    /// File-Access-Modes of the Modbus commands for Drasator Service-Modbus Master DTM.
    /// </summary>
    public enum FileAccessMode : byte
    {
        /// <summary>
        /// Read and Write are bit flags, so ReadWrite is 1 plus 2, which is 3.
        /// </summary>
        Closed = 0,
        Read = 1,
        Write = 2,
        ReadWrite = 3,
    }
}
