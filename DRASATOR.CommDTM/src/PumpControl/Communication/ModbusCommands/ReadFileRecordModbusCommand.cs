/*
 * Base class for commands that read Modbus file records. It fixes the function code to
 * ReadFileRecord, declares a 4-byte response header and sets the request's header byte count.
 * BuildRequestDataFileRecord lays out one sub-request.
 */
using DRASATOR.CommDTM.Communication.Modbus;
using DRASATOR.CommDTM.PumpControl.Communication.CustomerModbusCommands;
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.Communication.Modbus;
using DRASATOR.DTMLib.Drivers;
using DRASATOR.LevelControlLib.Communication;
using DRASATOR.DTMLib.Parameter;

namespace DRASATOR.CommDTM.PumpControl.Communication.ModbusCommands
{
	public abstract class ReadFileRecordModbusCommand : CustomerModbusCommand
	{
		protected override int LengthResponseHeaders
		{
			get { return 4; }
		}

		protected ReadFileRecordModbusCommand(IDriver driver) : base(driver)
		{
		}

		protected override byte FunctionCodeModbusProtocol
		{
			get { return (byte)ModbusFunctionCode.ReadFileRecord; }
		}

		protected override void OnConvertToModbusProtocolRequest(ProtocolRequestFrame protocolRequestFrame,
																 RequestSettings requestSettings,
																 ModbusRequestFrameBase modbusRequestFrame)
		{
			// 0x07 matches the 7 bytes that BuildRequestDataFileRecord produces: one count byte
			// plus three 16-bit fields.
			byte responseDataLength = 0x07;
			modbusRequestFrame.HeaderInfo = new [] { responseDataLength };
		}

		public static byte[] BuildRequestDataFileRecord(FileRecordType fileRecordType, ushort recordNumber,
		                                                ushort recordLength)
		{
			// Byte 0 holds the count of following bytes. Then file type, record number and record
			// length in words are each written as 16 bits by IOFrame.Add, which advances offset;
			// the three fields fill bytes 1 to 6.
			var requestData = new byte[7];
			requestData[0] = 0x06;  // Databytes following
			int offset = 1;
			IOFrame.Add(requestData, ref offset, (ushort)fileRecordType);
			IOFrame.Add(requestData, ref offset, recordNumber);
			IOFrame.Add(requestData, ref offset, recordLength);
			return requestData;
		}
	}
}
