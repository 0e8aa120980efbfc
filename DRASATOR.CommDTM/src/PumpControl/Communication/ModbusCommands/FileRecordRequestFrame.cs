/*
 * Holds the fields of a single Modbus file-record sub-request and flattens them into the request
 * data of a CustomerModbusRequestFrame, with the data length placed in a one-byte header.
 */
using System;
using DRASATOR.CommDTM.PumpControl.Communication.CustomerModbusCommands;

namespace DRASATOR.CommDTM.PumpControl.Communication.ModbusCommands
{
	public struct FileRecordRequestFrame
	{
		public byte Address;
		public byte FunctionCode;
		public byte ReferenceType;
		public byte[] FileNumber;
		public byte[] RecordNumber;
		public byte[] RecordLength;
		public byte[] RecordData;

		public CustomerModbusRequestFrame ToModbusRequestFrame()
		{
			CustomerModbusRequestFrame customerModbusRequestFrame = new CustomerModbusRequestFrame();
			customerModbusRequestFrame.DeviceAddress = Address;
			customerModbusRequestFrame.FunctionCode = FunctionCode;
			customerModbusRequestFrame.RequestData = BuildRequestData();
			// The length byte counts only the request data: 7 bytes for a read without record
			// data, 7 plus n for n data bytes.
			byte length = (byte)customerModbusRequestFrame.RequestData.Length;
			customerModbusRequestFrame.HeaderInfo = new byte[] { length };
			return customerModbusRequestFrame;
		}

		public byte[] BuildRequestData()
		{
			// Layout: reference type at 0, file number at 1-2, record number at 3-4, record length
			// at 5-6 and record data from 7 on.
			byte[] requestData = new byte[GetLengthRequestData()];
			requestData[0] = ReferenceType;
			// A field that is null or shorter than two bytes is skipped, leaving zeros in its
			// slot; longer arrays contribute only their first two bytes.
			if (FileNumber != null && FileNumber.Length >= 2)
			{
				System.Buffer.BlockCopy(FileNumber, 0, requestData, 1, 2);
			}
			if (RecordNumber != null && RecordNumber.Length >= 2)
			{
				System.Buffer.BlockCopy(RecordNumber, 0, requestData, 3, 2);
			}
			if (RecordLength != null && RecordLength.Length >= 2)
			{
				System.Buffer.BlockCopy(RecordLength, 0, requestData, 5, 2);
			}
			if (RecordData != null && RecordData.Length != 0)
			{
				System.Buffer.BlockCopy(RecordData, 0, requestData, 7, RecordData.Length);
			}
			return requestData;
		}

		private int GetLengthRequestData()
		{
			int sizeOfReferenceType = 1;
			int sizeOfFileNumber = 2;
			int sizeOfRecordNumber = 2;
			int sizeOfRecordLength = 2;
			int sizeOfRecordData = GetLengthRecordData();

			return sizeOfReferenceType + sizeOfFileNumber + sizeOfRecordNumber + sizeOfRecordLength + sizeOfRecordData;
		}

		private int GetLengthRecordData()
		{
			if (RecordData != null && RecordData.Length != 0)
			{
				return RecordData.Length;
			}
			return 0;
		}
	}
}
