namespace DRASATOR.PumpDriveLib.Devices
{
    /// <summary>
    /// Provides an enumeration of all sub devices of the drive.
    /// </summary>
    public enum PumpDriveSubDeviceIndexes
    {
        /// <summary>
        /// The order must match the array in Devices.CreatePumpDriveDRASATORDevice.
        /// </summary>
        HMI = 0,
        PUMP1,
        PUMP2,
        PUMP3,
        PUMP4,
        PUMP5,
        PUMP6,
        LON1,
        LON2,
        LON3,
        LON4,
        LON5,
        LON6,
        PROFIBUS1,
        PROFIBUS2,
        PROFIBUS3,
        PROFIBUS4,
        PROFIBUS5,
        PROFIBUS6,
        // Prerequisite: LonModuleOffset and ProfibusModuleOffset are always related to LON1 and PROFIBUS1.
        LonModuleOffset = 6, 
        ProfibusModuleOffset = 12
    }
}
