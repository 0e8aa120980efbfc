namespace DRASATOR.CommDTM.Firmware.Worksteps
{
    /// <summary>
    /// The status result of the executed init worksteps.
    /// </summary>
    public enum UpToDateState
    {
        /// <summary>
        /// file date and device date are equal
        /// </summary>
        FileIsUpToDate,

        /// <summary>
        /// file date is older than that of the device software
        /// </summary>
        FileIsOlder,

        /// <summary>
        /// file date is newer than that of the device software
        /// </summary>
        FileIsNewer,

        /// <summary>
        /// no valid versions to compare (the update is recommended)
        /// </summary>
        FilesNoValidVersions
    }
}
