using System;
using System.IO.Ports;

namespace RalleTec
{
	/// <summary> Probes whether a serial port can be opened (used by the COM port dialog)</summary>
	public class CommBase
	{
		public enum PortStatus
		{
			unavailable = 0,
			available = 1,
			absent = -1
		}

		public static readonly CommBase Instance = new CommBase();

		/// <summary> Opens and closes the port: in use is unavailable, any other failure absent</summary>
		/// <param name="portName">port to check, e.g. COM1:</param>
		public PortStatus IsPortAvailable(string portName)
		{
			SerialPort sp = new SerialPort(portName.TrimEnd(':'));
			try
			{
				sp.Open();
			}
			catch (UnauthorizedAccessException)
			{
				return PortStatus.unavailable;
			}
			catch (InvalidOperationException)
			{
				return PortStatus.unavailable;
			}
			catch (Exception)
			{
				return PortStatus.absent;
			}
			sp.Close();
			return PortStatus.available;
		}
	}
}
