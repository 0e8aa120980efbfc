/*
 * Enumerations for scan progress, scan steps, scan outcomes, device families and start modes, plus
 * the delegate type for logging events.
 */
namespace DRASATOR.ExtensionPlugIn.AutomaticScan
{
    public enum ScanActionState
    {
        /// <summary>
        /// Zero is DoneFailed, so a default ScanActionState reads as a failed step.
        /// </summary>
        DoneFailed = 0,
        DoneOK = 1,
        InProgress = 2,
        Undone = 3
    }

    public enum ScanAction
    {
        AddingCommDTM = 0,
        BuildingTopology = 1,
        CheckingDeviceConnected = 2,
        ClearProject = 3,
        ConnectingFirstChildDTM = 4,
        NoAction = 5,
        DetectingDeviceOnComports = 6,
        GetCOMPort = 7,
        NextCOMPort = 8,
        Cancel = 9
    }

    public enum AutomaticScanState
    {
        NotExecuted = 0,
        NoDeviceConnected = 1,
        PumpDriveDeviceConnected = 2,
        PumpControlDeviceConnected = 3,
    }

    public enum DeviceFamily
    {
        PumpControl = 1,
        /// <summary>
        /// PumpDrive is zero, so default(DeviceFamily) is PumpDrive, not NoFamily.
        /// </summary>
        PumpDrive = 0,
        NoFamily = 2
    }

    public delegate void LoggingEventhandler(object sender, LoggingEventArgs e);

    public enum QuanevelStartMode
    {
        Normal = 0,
        Direct = 1
    }
}
