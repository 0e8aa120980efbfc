/*
 * Wraps the Modbus file-record functions. Each request is built as a FileRecordRequestFrame,
 * converted to a customer Modbus frame and run through one of two sub-commands, one for reads and
 * one for writes. Reads return only the response body bytes; an empty array stands for no answer,
 * which callers catch through their length checks. Only reads of HistogramData are retried, and
 * every request goes to unit address 247 with reference type 6.
 */
using System;
using System.Text;
using DRASATOR.CommDTM.Communication.Modbus;
using DRASATOR.DTMLib.Communication;
using DRASATOR.LevelControlLib.Communication;
using DRASATOR.DTMLib.Drivers;
using DRASATOR.DTMLib.Parameter;
using DRASATOR.CommDTM.PumpControl.Communication.CustomerModbusCommands;

namespace DRASATOR.CommDTM.PumpControl.Communication.ModbusCommands
{
	public class FileRecordModbusSubCommand
	{
		private ModbusSubCommandBase mModbusSubCommandBaseReadFileRecord;
		private ModbusSubCommandBase mModbusSubCommandBaseWriteFileRecord;
		private IDriverTransaction mDriver;

		public FileRecordModbusSubCommand(IDriverTransaction driver, StringBuilder logMessage)
		{
			mDriver = driver;

			// Both sub-commands share the driver and the log StringBuilder passed in.
			mModbusSubCommandBaseReadFileRecord = new CustomerModbusSubCommand(driver, logMessage, 0x04, false, 0);
			mModbusSubCommandBaseWriteFileRecord = new CustomerModbusSubCommand(driver, logMessage, 0x03, false, 0);
		}

		public byte[] ReadFileRecord(ProtocolSettings protocolSettings, RequestSettings requestSettings, FileRecordType fileRecordType, ushort recordNumber, ushort recordLength)
		{
			return ReadFileRecord(protocolSettings, requestSettings, fileRecordType, recordNumber, recordLength, null);
		}

		private byte[] ReadFileRecord(ProtocolSettings protocolSettings, RequestSettings requestSettings, FileRecordType fileRecordType, ushort recordNumber, ushort recordLength, byte[] recordData)
		{
			int recordCounter = 0;
			// 0x14 is the Modbus Read File Record function code.
			FileRecordRequestFrame fileRecordRequestFrame = BuildFileRecordRequestFrame(0x14, fileRecordType, recordNumber, recordLength, recordData);
			CustomerModbusResponseFrame modbusResponseFrame;
			do
			{			
				modbusResponseFrame = (CustomerModbusResponseFrame)mModbusSubCommandBaseReadFileRecord.Execute(fileRecordRequestFrame.ToModbusRequestFrame(), requestSettings, protocolSettings);
				// A body means the device answered, so no retry is needed.
				if (modbusResponseFrame.ResponseDataBody != null)
				{
					break;
				}

				// Every other file type gets a single attempt.
				if (fileRecordType != FileRecordType.HistogramData)
				{
					break;
				}
				// recordCounter counts failed attempts, so MaxNumberOfRetries 2 allows three
				// attempts in total and 0 allows one.
				recordCounter++;

			} while (recordCounter <= protocolSettings.MaxNumberOfRetries);

			// A missing body after the last attempt becomes an empty array rather than null.
			if (modbusResponseFrame.ResponseDataBody == null)
			{
				return new byte[] { };
			}
			else
			{
				return modbusResponseFrame.ResponseDataBody;
			}
		}

		public CustomerModbusResponseFrame WriteFileRecord(ProtocolSettings protocolSettings, RequestSettings requestSettings, FileRecordType fileRecordType, ushort recordNumber, ushort recordLength, byte[] recordData)
		{
			// 0x15 is the Modbus Write File Record function code; writes are sent once, and the
			// whole response frame goes back to the caller for inspection.
			FileRecordRequestFrame fileRecordRequestFrame = BuildFileRecordRequestFrame(0x15, fileRecordType, recordNumber, recordLength, recordData);
			return (CustomerModbusResponseFrame)mModbusSubCommandBaseWriteFileRecord.Execute(fileRecordRequestFrame.ToModbusRequestFrame(), requestSettings, protocolSettings);
		}

		public FileRecordRequestFrame BuildFileRecordRequestFrame(byte functionCode, FileRecordType fileRecordType, ushort recordNumber, ushort recordLength, byte[] recordData)
		{
			FileRecordRequestFrame fileRecordRequestFrame = new FileRecordRequestFrame();
			fileRecordRequestFrame.Address = 247;
			fileRecordRequestFrame.FunctionCode = functionCode;
			fileRecordRequestFrame.ReferenceType = 0x06;
			fileRecordRequestFrame.FileNumber = IOFrame.ToBytes((ushort)fileRecordType);
			fileRecordRequestFrame.RecordNumber = IOFrame.ToBytes(recordNumber);
			fileRecordRequestFrame.RecordLength = IOFrame.ToBytes(recordLength);
			// Left null for reads, which keeps the request data at seven bytes.
			if (recordData != null)
			{
				fileRecordRequestFrame.RecordData = recordData;
			}

			return fileRecordRequestFrame;
		}

		public static void LogErrorBadResponseLength(StringBuilder logMessage, ushort recordNumber, FileRecordType fileRecordType, int numberOfBytesReceived, int numberOfBytesExpected)
		{
			string logText = string.Format("Bad response length for reading file record {0} for {1}. Received: {2}, Excpected: {3}.", recordNumber, fileRecordType.ToString(), numberOfBytesReceived, numberOfBytesExpected);
			// The newlines on both sides keep each entry on its own line in the shared log.
			logMessage.Append(Environment.NewLine + logText + Environment.NewLine);
		}

		public void AssignLoggingDelegate(LogMethodDelegate logMethodDelegate)
		{
			mModbusSubCommandBaseReadFileRecord.AssignLoggingDelegate(logMethodDelegate);
			mModbusSubCommandBaseWriteFileRecord.AssignLoggingDelegate(logMethodDelegate);
		}
	}
}
