/*
 * Carries one serial-port change: whether ports were added or removed, and which port names. Both
 * values are set only in the constructor and cannot change afterwards.
 */
using System;
using System.Collections.Generic;

namespace Ixmetia.IDTMKit.Driver.SerialPort
{
	public class SerialPortsChangedEventArgs : EventArgs
	{
		public SerialPortsChangedEventArgs(SerialPortsChangedEventType serialPortsChangedEventType, IEnumerable<string> serialPorts)
		{
			SerialPortsChangedEventType = serialPortsChangedEventType;
			SerialPorts = serialPorts;
		}

		public SerialPortsChangedEventType SerialPortsChangedEventType { get; }

		public IEnumerable<string> SerialPorts { get; }
	}
}
