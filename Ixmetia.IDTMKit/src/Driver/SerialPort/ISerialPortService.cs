/*
 * Lets subscribers react when serial ports are added or removed.
 */
using System;

namespace Ixmetia.IDTMKit.Driver.SerialPort
{
	public interface ISerialPortService
	{
		event EventHandler<SerialPortsChangedEventArgs> SerialPortsChanged;
	}
}
