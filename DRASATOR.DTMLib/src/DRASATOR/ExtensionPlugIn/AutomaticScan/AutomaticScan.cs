/*
 * Defines scan outcome states and a separate device family enum whose explicit values order
 * PumpDrive 0, PumpControl 1, NoFamily 2.
 */
namespace DRASATOR.ExtensionPlugIn.AutomaticScan
{
    public enum AutomaticScanState
    {
        NotExecuted,
        NoDeviceConnected,
        PumpDriveDeviceConnected,
        PumpControlDeviceConnected
    }

    public enum DeviceFamily
    {
        PumpControl = 1,
        PumpDrive = 0,
        NoFamily = 2
    }
}
