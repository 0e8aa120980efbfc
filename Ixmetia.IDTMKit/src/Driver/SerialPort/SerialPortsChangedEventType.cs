/*
 * Names the two kinds of change a serial-port event reports.
 */
namespace Ixmetia.IDTMKit.Driver.SerialPort
{
	public enum SerialPortsChangedEventType
	{
		Added,
		Removed
	}
}
