namespace DRASATOR.DTMLib.Drivers
{
    /// <summary>
    /// Describes the internal identifiers used by comm dtms.
    /// </summary>
    public enum CommDtmInternalIds : uint
    {
        /// <summary>
        /// Starts at 1. The following members take 2 to 5 implicitly, so inserting one shifts them.
        /// </summary>
        Comport = 1,
        OpcServerProgId,
        TransportHandler,
        CalioDeviceAddress,
        CalioBaudRate
    }
}
