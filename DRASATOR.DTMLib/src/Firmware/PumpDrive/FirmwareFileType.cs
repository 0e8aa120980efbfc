namespace DRASATOR.DTMLib.Firmware.PumpDrive
{
    /// <summary>
    /// Kind of pump drive device files
    /// </summary>
    public enum FirmwareFileType
    {
        /// <summary>
        /// Implicit values: Firmware = 0 and Ddf = 1, so Firmware is the default.
        /// </summary>
        Firmware,
        Ddf
    };
}
