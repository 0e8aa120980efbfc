/*
 * An exception for a reply shorter than expected. It keeps the parameter name, the received and
 * expected byte counts and the bytes that did arrive. The commands here rethrow it unchanged
 * instead of wrapping it.
 */
using System;

namespace DRASATOR.CommDTM.PumpControl.Communication.ModbusCommands
{
	public class NotAllBytesReceivedException : Exception
	{
		private int mBytesReceived; 
		private int mBytesExpected;
		private string mParameter="";

		public NotAllBytesReceivedException(string parameter, int bytesReceived, int bytesExpected, byte[] receivedBytes = null, Exception innerException = null)
			: base("", innerException)
		{
			// A null byte array is stored as an empty one, so ReceivedBytes is not null after
			// construction.
			ReceivedBytes = receivedBytes ?? new byte[0];
			mParameter = parameter;
			mBytesReceived = bytesReceived;
			mBytesExpected = bytesExpected;
		}

		public string Parameter
		{
			get { return mParameter; }
		}

		public int BytesExpected
		{
			get { return mBytesExpected; }
		}

		public int BytesReceived
		{
			get { return mBytesReceived; }
		}

		public byte[] ReceivedBytes { get; private set; }
}
}
