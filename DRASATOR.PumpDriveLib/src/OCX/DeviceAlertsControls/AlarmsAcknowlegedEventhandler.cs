
/*
 * Delegate signatures for alarm-acknowledgement events and for passing a refresh button's enabled
 * flag.
 */
namespace DRASATOR.PumpDriveLib.OCX.DeviceAlertsControls
{
    public delegate void AlarmsAcknowlegedEventhandler(object sender, AlarmsAcknowlegedEventArgs e);
    public delegate void OnRefreshButtonStateDelegate(bool isEnabled);
}
