/*
 * Holds the device id, firmware version and serial number that DeviceConnectedEvent copies.
 */
namespace DRASATOR.BusinessModel.Tracking.TelemetryInternal
{
	public class DeviceInformation
	{
		public int DeviceId { get; set; }
		public string FirmwareVersion { get; set; }
		public string SerialNumber { get; set; }
	}
}
