namespace DRASATOR.IDTMLib.Firmware.DrasatorServiceM
{
    /// <summary>
    /// The kind of update data we have contract extension for.
    /// </summary>
    public enum FirmwareContentType
    {
        /// <summary>
        /// Default value, meaning no update content is set.
        /// </summary>
        None,
        SRecord_File,
        Normal_File
    }
}
