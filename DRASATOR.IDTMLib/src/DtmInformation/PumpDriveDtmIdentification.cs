namespace DRASATOR.IDTMLib.DtmInformation
{
    /// <summary>
    /// This interface provides indentication of pumpdrives that are in sourcing mode.
    /// </summary>
    public interface PumpDriveDtmIdentification
    {
        /// <summary>
        /// Returns true if the DTM represents a Pumpdrive and if the liquid level sensor if the system is in sourcing mode.
        /// </summary>
        /// <returns>true if the DTM represents a pumpdrive and sourcing mode is on.</returns>
        bool IsPumpDriveInsourcing();
    }
}
