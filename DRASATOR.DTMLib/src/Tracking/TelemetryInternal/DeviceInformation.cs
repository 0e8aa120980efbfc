/*
 * Mutable holder of device id, firmware version and serial number, copied into a
 * DeviceConnectedEvent.
 */
namespace DRASATOR.DTMLib.Tracking.TelemetryInternal
{
	public class DeviceInformation
	{
		public int DeviceId { get; set; }

		public string FirmwareVersion { get; set; }

		public string SerialNumber { get; set; }
	}
}
