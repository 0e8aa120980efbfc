/*
 * A short-read exception for the case where nothing arrived. It records 0 bytes received and an
 * empty byte array, and only the expected count is supplied.
 */
using System;

namespace DRASATOR.CommDTM.PumpControl.Communication.ModbusCommands
{
	public class NoBytesReceivedException : NotAllBytesReceivedException
	{
		public NoBytesReceivedException(string parameter, int bytesExpected, Exception innerException = null)
			: base(parameter, 0, bytesExpected, new byte[] { }, innerException)
		{ }
	}
}
