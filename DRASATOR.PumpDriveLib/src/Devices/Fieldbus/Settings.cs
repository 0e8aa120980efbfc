namespace DRASATOR.PumpDriveLib.Devices.Fieldbus
{
    /// <summary>
    /// Provides a list of settings for fieldbus sub devices communication.
    /// </summary>
    public class Settings
    {
        #region Public Properties

        /// <summary>
        /// Gets the string length.
        /// </summary>
        public static int StringLength { get { return 32; } }
        /// <summary>
        /// Gets the serial number length.
        /// </summary>
        public static int SerialNumberlength { get { return 8; } }
        /// <summary>
        /// Gets the devicetype string length.
        /// </summary>
        public static int DevicetypeStringLength { get { return 16; } }
        /// <summary>
        /// Gets the software version string length.
        /// </summary>
        public static int SoftwareversionStringLength { get { return 16; } }
        /// <summary>
        /// Gets the freeprogramming string length.
        /// </summary>
        public static int FreeprogrammingStringLength { get { return 4; } }
        /// <summary>
        /// Gets the maximum number of bytes that can be downloaded with one command.
        /// </summary>
        public static int MaxDownloadBytes { get { return 128; } }
        #endregion
    }
}
