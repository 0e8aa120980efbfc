using DRASATOR.CommDTM.PumpControl.Communication.ModbusCommands;
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.Drivers;
using DRASATOR.DTMLib.Parameter;
using System;
using System.Collections.Generic;
using System.Linq;
using Ixmetia.Common.Helper;

namespace DRASATOR.CommDTM.Communication.Modbus.DrasatorServiceM.Commands.ReadMessages
{
	public abstract class ReadMessagesDrasatorServiceMCommandBase : DrasatorServiceMCommand
	{
		#region Attributes
		/// <summary>
		/// Size of one message record in the response body; parsing and the expected body length
		/// both depend on it.
		/// </summary>
		private const int MESSAGE_OBJECT_BYTE_SIZE = 28;
		/// <summary>
		/// The index of the byte that represent the MoreFollows flag inside the response byte array
		/// </summary>
		private const int MORE_FOLLOWS_INDEX_IN_RESPONSE = 4;
		private DRASATOR.DTMLib.Communication.ProtocolSettings mProtocolSettings;
		private readonly IDriverTransaction2 mDriver;
		#endregion

		#region Construction
		protected ReadMessagesDrasatorServiceMCommandBase(IDriver driver, bool isLogEncrypted) : base(driver, isLogEncrypted)
		{
			// The cast throws if the driver does not implement IDriverTransaction2, which the body
			// receive needs.
			this.mDriver = (IDriverTransaction2)driver;
		}
		#endregion

		#region Protected Properties
		/// <summary>
		/// The master does not know the exact size of the response databody since it is completely dependent from the device' state (number of active messages)
		/// -> return false and handle the variable response length inside the 'OnReceiveDataBody()' method
		/// </summary>
		protected override bool HasFixedResponseDataBodyLength
		{
			get { return false; }
		}
		/// <summary>
		/// In the case of the messages request there is no databody length defined (0) and the actual response length is only
		/// known after the header has been received
		/// </summary>
		protected override byte FixedResponseDataBodyLength
		{
			get { return 0x00; }
		}
		/// <summary>
		/// For reasons of performance it is usefule to tell the length of the response header to the driver in
		/// advance even though it is calculated by the base class (using Configuration in 'DRASATORCommunicationDTM\ConstantValues.cs')
		/// and therefor unknown as well in this constructor of 'ReadMessagesDrasatorServiceMCommandBase'
		/// -> make sure 8 bytes are received with the first receive call (only this one is not retried -> for performance)
		/// </summary>
		protected override int LengthResponseHeaders { get { return 8; } }
		#endregion

		#region Polymorphic Behavior
		/// <summary>
		/// Used function code of the 'Modbus over serial line' protocol: '0x65'/'101'
		/// </summary>
		protected override byte FunctionCodeModbusProtocol { get { return 0x65; } }
		protected override bool HasRequestValueToEncrypt { get { return false; } }
		#endregion

		#region Public Interface
		public GetFailuresCommandResultDrasatorServiceM ReadMessages(int deviceNumber, UInt16 index, ProtocolSettings protocolSettings)
		{
			// Stored before Execute because OnReceiveDataBody reads the RS232 timeouts from it
			// during the receive.
			mProtocolSettings = protocolSettings;

			// Create the request params
			byte[] parBytes = CreateRequestData(index);

			RequestSettings reqSets = new RequestSettings()
			{
				ExpectResponse = true,
				CrcCalculationMode = CRCEnum.Modbus
			};

			// Send the request
			DrasatorServiceMResponseFrame response = Execute(
				(byte)deviceNumber,
				parBytes,
				reqSets,
				protocolSettings,
				OnReceiveDataBody);

			GetFailuresCommandResultDrasatorServiceM res = new GetFailuresCommandResultDrasatorServiceM()
			{
				HdrInfo = response.CommandHeader,
				NACKErrorCode = GetMappedErrorCode(response.ModbusExceptionCode),
				Succeeded = !response.IsError
			};

			if (res.Succeeded)
			{
				res.Messages.AddRange(GetMesssagesFromResponseByteArray(response));

				// Any non-zero byte at index 4 counts as true; NextIndex is only set when it is,
				// otherwise it stays 0.
				Boolean moreFollows = Convert.ToBoolean(response.Response[MORE_FOLLOWS_INDEX_IN_RESPONSE]);
				res.MoreFollows = moreFollows;
				if (moreFollows == true)
				{
					// Bytes 5 and 6 hold the next index high byte first; they are swapped so
					// BitConverter (little-endian) yields it, e.g. 0x01,0x02 gives 0x0102 = 258.
					byte[] nextIndex = new byte[] { response.Response[6], response.Response[5] };
					res.NextIndex = BitConverter.ToUInt16(nextIndex, 0);
				}
			}

			return res;
		}
		#endregion

		#region Event Handler
		/// <summary>
		/// After the defined response header is received, this gets called.
		/// </summary>
		private byte[] OnReceiveDataBody(byte[] headerBytes)
		{
			List<byte> response = new List<byte>();
			
			// MessageCount-value is always the last item of the header response
			byte messageCount = headerBytes[headerBytes.Length - 1];

			if (messageCount > 0)
			{
				// Create an array of bytes with the length of the expected response
				byte[] respBytes = new byte[messageCount * MESSAGE_OBJECT_BYTE_SIZE];

				// Try to receive all expected bytes, 
				// throw an exception if there were less than expected
				int byteCount = mDriver.Receive(respBytes, mProtocolSettings.RS232TimeoutBetweenRetries, mProtocolSettings.RS232MaxTimeoutOfAllRetries);
				// The bytes are kept even on a short read so the exception below can carry what
				// did arrive.
				response.AddRange(respBytes);

				// A short body would misalign the fixed-size records, so the whole read fails
				// instead of parsing partial messages.
				if (byteCount != respBytes.Length)
				{
					throw new NotAllBytesReceivedException(
						"response databody",
						byteCount,
						respBytes.Length,
						response.ToArray());
				}
			}

			return response.ToArray();
		}
		#endregion

		#region Private Functions
		private IEnumerable<MessageObject> GetMesssagesFromResponseByteArray(DrasatorServiceMResponseFrame response)
		{
			IList<MessageObject> messages = new List<MessageObject>();

			// MessageCount-value is always the last item of the header response
			byte messageCount = response.DataHeader[response.DataHeader.Length - 1];

			// For each 'MessageCount' create one 'MessageObject' 
			for (int i = 0; i < messageCount; i++)
			{
				// Create message with the offset of i * MESSAGE_OBJECT_BYTE_SIZE
				MessageObject msg = StructHelper.CreateStructObject<MessageObject>(response.ResponseDataBody, i * MESSAGE_OBJECT_BYTE_SIZE);
				messages.Add(msg);
			}

			return messages;
		}

		private byte[] CreateRequestData(ushort index)
		{
			// The packet always has a length of two bytes ('data high' and 'data low')
			// This length should not be changed!
			byte[] requestDataBytes = new byte[2];

			int offset = 0;
			IOFrame.AddValue(requestDataBytes, ref offset, index);

			return requestDataBytes;
		}
		#endregion
	}
}
