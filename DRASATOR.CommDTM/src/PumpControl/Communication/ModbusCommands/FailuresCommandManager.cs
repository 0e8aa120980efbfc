/*
 * Reads a failure table from the device as Modbus file records. Record 0 is a header holding the
 * failure count and the size of one failure struct, then records 1 to count are fetched one at a
 * time and decoded into Failure values. Active failures and the failure history go through the
 * same path and differ only in the file number. Length mismatches are written to the shared log
 * StringBuilder instead of being thrown, so a partial FailuresInfo is returned.
 */
using System;
using System.Text;
using System.Collections;
using DRASATOR.LevelControlLib.Communication;
using DRASATOR.DTMLib.Drivers;
using DRASATOR.DTMLib.Communication;

namespace DRASATOR.CommDTM.PumpControl.Communication.ModbusCommands
{
	public class FailuresCommandManager
	{
		private FileRecordModbusSubCommand mFileRecordModbusSubCommand;
		private ArrayList mFailures = new ArrayList();
		private StringBuilder mLogMessage;

		public FailuresCommandManager(IDriverTransaction driver, StringBuilder logMessage)
		{
			mFileRecordModbusSubCommand = new FileRecordModbusSubCommand(driver, logMessage);
			mLogMessage = logMessage;
		}

		public FailuresInfo ReadActiveFailuresInfo(ProtocolSettings protocolSettings, RequestSettings requestSettings)
		{
			return ReadFailureInfo(protocolSettings, requestSettings, FileRecordType.ActiveFailures);
		}

		public FailuresInfo ReadFailureHistoryInfo(ProtocolSettings protocolSettings, RequestSettings requestSettings)
		{
			return ReadFailureInfo(protocolSettings, requestSettings, FileRecordType.FailureHistory);
		}

		private FailuresInfo ReadFailureInfo(ProtocolSettings protocolSettings, RequestSettings requestSettings, FileRecordType fileRecordType)
		{
			FailuresInfo failuresInfo = new FailuresInfo();

			ushort recordNumber = 0;
			// The header request asks for 3 registers; the reply is expected as 1 leading byte
			// plus 6 data bytes: failure count, struct size and a word that is read but ignored.
			byte[] readActiveFailuresCountResponse = mFileRecordModbusSubCommand.ReadFileRecord(protocolSettings, requestSettings, fileRecordType, recordNumber, 3);
			int sizeOfHeader = 1;
			int sizeOfFooter = 6;
			ushort numberOfFailures = 0;
			ushort structSize = 0;
			int actualResponseLength = sizeOfFooter + sizeOfHeader;

			// On a wrong length numberOfFailures stays 0, so no failure records are requested and
			// NumberOfFailures stays 0.
			if (readActiveFailuresCountResponse.Length == actualResponseLength)
			{
				numberOfFailures = BitConverter.ToUInt16(readActiveFailuresCountResponse, sizeOfHeader);
				structSize = BitConverter.ToUInt16(readActiveFailuresCountResponse, sizeOfHeader + 2);
				ushort unused = BitConverter.ToUInt16(readActiveFailuresCountResponse, sizeOfHeader + 4);
				failuresInfo.NumberOfFailures = numberOfFailures;
			}
			else
			{
				FileRecordModbusSubCommand.LogErrorBadResponseLength(mLogMessage, recordNumber, fileRecordType, readActiveFailuresCountResponse.Length, actualResponseLength);
			}

			if (numberOfFailures > 0)
			{
				for (ushort i = 1; i <= numberOfFailures; i++)
				{
					// Record length is counted in 16-bit registers, so a 56-byte struct is
					// requested as 28 registers and its reply must be 57 bytes.
					ushort recordLength = (ushort)(structSize / 2);
					byte[] failureResponse = mFileRecordModbusSubCommand.ReadFileRecord(protocolSettings, requestSettings, fileRecordType, i, recordLength);
					
					int sizeOfFailureHeader = 1;
					actualResponseLength = structSize + sizeOfFailureHeader;
					
					// A record with the wrong length is logged and skipped, so Failures can hold
					// fewer entries than NumberOfFailures.
					if (failureResponse.Length == actualResponseLength)
					{
						byte[] failureBytes = new byte[structSize];
						System.Buffer.BlockCopy(failureResponse, sizeOfFailureHeader, failureBytes, 0, failureBytes.Length);
						Failure failure = new Failure(failureBytes);
						failuresInfo.AddFailure(failure);
					}
					else
					{
						FileRecordModbusSubCommand.LogErrorBadResponseLength(mLogMessage, i, fileRecordType, failureResponse.Length, actualResponseLength);
					}
				}
			}

			return failuresInfo;
		}

		/// <summary>
		/// Forwards the delegate to the read and write sub-commands alike.
		/// </summary>
		public void AssignLoggingDelegate(LogMethodDelegate logMethodDelegate)
		{
			mFileRecordModbusSubCommand.AssignLoggingDelegate(logMethodDelegate);
		}
	}
}
