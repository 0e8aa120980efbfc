namespace DRASATOR.LevelControlLib.Configuration
{
    /// <summary>
    /// A plain settings holder with no validation: every path and the prefix may be null until
    /// assigned.
    /// </summary>
    public class PumpDriveSettings
    {
        /// <summary>
        /// Directory containing the firmware zip file.
        /// </summary>
        public string FirmwareDirectory { get; set; }
        /// <summary>
        /// Unpacked firmware path is taken for programming.
        /// </summary>
        public string UnpackedFirmwareDirectory { get; set; }
        /// <summary>
        /// Prefix added at the front of the firmware zip file. The prefix allows to emphasis a DTM with firmware from others.
        /// </summary>
        public string FirmwareZipfilePrefix { get; set; }
        /// <summary>
        /// Directory where CommDTM is installed.
        /// </summary>
        public string InstallDirectory { get; set; }
    }
}
