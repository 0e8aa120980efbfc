/*
 * Event arguments that carry no data and signal that alarms were acknowledged; each raise reuses
 * the shared internal Empty instance.
 */
using System;


namespace DRASATOR.PumpDriveLib.OCX.DeviceAlertsControls
{
	public class AlarmsAcknowlegedEventArgs: EventArgs
	{		
        internal static readonly AlarmsAcknowlegedEventArgs Empty = new AlarmsAcknowlegedEventArgs();
		public AlarmsAcknowlegedEventArgs(){ }		
	}
}
