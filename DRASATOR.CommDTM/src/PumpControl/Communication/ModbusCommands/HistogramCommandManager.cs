/*
 * Reads a two-dimensional histogram from the device as a series of HistogramData file-record reads
 * and collects it in a HistogramInfo. First, record 0 with 2 words gives the dimension count and
 * element type. Next, record 0 with 2 + dimensions words gives the limit of each dimension.
 * Finally, records 1 to n give one row each, and every step relies on values the previous one
 * stored. A reply whose length differs from twice the requested word count plus one header byte is
 * logged and raised as a localized HighLevelExecuterException.
 */
using System;
using System.Text;
using DRASATOR.DTMLib.Communication;
using DRASATOR.LevelControlLib.Communication;
using Ixmetia.ProtocolContract;
using DRASATOR.DTMLib.Parameter;
using DRASATOR.CommDTM.Communication;
using Ixmetia.Common.Localization;
using DRASATOR.CommDTM.PumpControl.Communication.DrasatorService.HighLevel.Executer;
using DRASATOR.CommDTM.PumpControl.Communication.CustomerModbusCommands;
using DRASATOR.DTMLib.Drivers;

namespace DRASATOR.CommDTM.PumpControl.Communication.ModbusCommands
{
	public class HistogramCommandManager
	{
		private FileRecordModbusSubCommand mFileRecordModbusSubCommand;
		private readonly ILocalizationManager mLocalizationManager;
		private StringBuilder mLogMessage;

		/// <summary>
		/// Raised after every row record is read, with the row number just read and the total row
		/// count, so listeners can show progress.
		/// </summary>
		public event AfterIOExecutedDelegate AfterIOExecuted;

		public HistogramCommandManager(ILocalizationManager localizationManager, IDriverTransaction driver, StringBuilder logMessage)
		{
			mFileRecordModbusSubCommand = new FileRecordModbusSubCommand(driver, logMessage);
			// Localization is needed to build the error text for failed reads.
			mLocalizationManager = localizationManager ?? throw new ArgumentNullException("localizationManager");
			mLogMessage = logMessage;
		}

		public HistogramInfo ReadHistogramInfo(ProtocolSettings protocolSettings, RequestSettings requestSettings)
		{
			HistogramInfo histogramInfo = new HistogramInfo();

			// The order is required: reading limits needs NumberOfDimensions, and reading content
			// needs ElementType and exactly two DimensionLimits.
			ReadHistogramSizesInfo(protocolSettings, requestSettings, ref histogramInfo);
			ReadDimensionLimits(protocolSettings, requestSettings, ref histogramInfo);
			ReadHistogramContent(protocolSettings, requestSettings, ref histogramInfo);

			return histogramInfo;
		}

		private void ReadHistogramContent(ProtocolSettings protocolSettings, RequestSettings requestSettings, ref HistogramInfo histogramInfo)
		{
			int cFirstHeaderLength = 1; // Firstheader length = 1 byte
			// The first limit sets how many row records are read, and the second sets how many
			// elements each row holds. For example, limits 3 and 10 read records 1 to 3 with 10
			// values each.
			ushort numElementsInDimension2 = histogramInfo.DimensionLimits[0];
			ushort dimension2 = histogramInfo.DimensionLimits[1];

			// Record length in 16-bit words, e.g. 10 UInt32 elements give 4*10/2 = 20 words; odd
			// byte counts of Int8 data are rounded up to a whole word.
			ushort recordLength = (ushort)((GetElementLengthInBytes(histogramInfo.ElementType) * dimension2 + 1) / 2);  // Size in Words

			// This throws unless exactly two limits were read, so other dimension counts stop here
			// before any row is requested.
			var histogramDataArray = histogramInfo.CreateHistogramDataArray();

			for (ushort recordNumber = 0; recordNumber < numElementsInDimension2; recordNumber++)
			{
				// Row records start at 1 because record 0 holds the sizes and limits.
				ushort fullRecordNumber = (ushort)(recordNumber + 1);
				var responseData = mFileRecordModbusSubCommand.ReadFileRecord(protocolSettings, requestSettings, FileRecordType.HistogramData, fullRecordNumber, recordLength);
				if (AfterIOExecuted != null)
				{
					AfterIOExecuted(this, new AfterIOExecutedEventArgs(recordNumber + 1, numElementsInDimension2));
				}

				// A reply is one header byte plus the record's words; for example, 20 words expect
				// 2 * 20 + 1 = 41 bytes.
				int expectedLength = recordLength * 2 + cFirstHeaderLength;

				if (responseData.Length == expectedLength)
				{
					for (ushort indexDimension2 = 0; indexDimension2 < dimension2; indexDimension2++)
					{
						// Values are decoded from just after the header byte, and only replies of
						// exactly the expected length reach this loop.
						histogramDataArray[recordNumber, indexDimension2] = GetElementValue(histogramInfo.ElementType, responseData, cFirstHeaderLength, indexDimension2);
					}
				}
				else
				{
					FileRecordModbusSubCommand.LogErrorBadResponseLength(mLogMessage, fullRecordNumber, FileRecordType.HistogramData, responseData.Length, expectedLength);
					// This throws, so reading stops at the first bad row and no HistogramInfo is
					// returned.
					ThrowReadingHistogramDataFailedException();
				}
			}
		}

		private void ThrowReadingHistogramDataFailedException()
		{
			throw new HighLevelExecuterException(mLocalizationManager.GetResString(DRASATOR.DTMLib.Config.DefaultResource + "ERR_TEXT_READING_HISTOGRAMDATA_FAILED"));
		}

		private void ReadDimensionLimits(ProtocolSettings protocolSettings, RequestSettings requestSettings, ref HistogramInfo histogramInfo)
		{
			int cFirstHeaderLength = 1; // Firstheader length = 1 byte
			ushort recordNumber = 0;
			// Two leading words come before the limits, then one word per dimension. With 2
			// dimensions this requests 4 words and expects 9 bytes, with limits at bytes 5 and 7.
			ushort recordLength = (ushort)(2 + histogramInfo.NumberOfDimensions);    // Size in Words + timebase = 6
			byte[] responseData = mFileRecordModbusSubCommand.ReadFileRecord(protocolSettings, requestSettings,
																 FileRecordType.HistogramData, recordNumber, recordLength);

			int expectedLength = recordLength * 2 + cFirstHeaderLength;

			if (responseData.Length != expectedLength)
			{
				FileRecordModbusSubCommand.LogErrorBadResponseLength(mLogMessage, recordNumber, FileRecordType.HistogramData, responseData.Length, expectedLength);
				ThrowReadingHistogramDataFailedException();
			}

			int offsetDimensionLimits = 4 + cFirstHeaderLength; // OpCode (2 bytes), (Frame?)Length (2bytes)

			for (int indexDimension = 0; indexDimension < histogramInfo.NumberOfDimensions; indexDimension ++)
			{
				// BitConverter uses the host's byte order, so the limits are taken as
				// little-endian only on a little-endian machine.
				ushort dimensionLimit = BitConverter.ToUInt16(responseData, offsetDimensionLimits);
				histogramInfo.AddDimensionLimit(dimensionLimit);
				offsetDimensionLimits += 2;
			}
		}

		private void ReadHistogramSizesInfo(ProtocolSettings protocolSettings, RequestSettings requestSettings, ref HistogramInfo histogramInfo)
		{
			ushort recordNumber = 0;
			// Two words are requested, so a valid reply is 5 bytes: the header byte, the dimension
			// count and the element type.
			byte[] responseData = mFileRecordModbusSubCommand.ReadFileRecord(protocolSettings, requestSettings,
																 FileRecordType.HistogramData, recordNumber, 0x02); // Size in Words
			int cFirstHeaderLength = 1; // Firstheader length = 1 byte
			int expectedLength = 4 + cFirstHeaderLength; // OpCode (2 bytes), (Frame?)Length (2bytes)

			if (responseData.Length != expectedLength)
			{
				FileRecordModbusSubCommand.LogErrorBadResponseLength(mLogMessage, recordNumber, FileRecordType.HistogramData, responseData.Length, expectedLength);
				ThrowReadingHistogramDataFailedException();
				return;
			}

			// Little Edian conversion
			ushort numDimensions = BitConverter.ToUInt16(responseData, cFirstHeaderLength);
			histogramInfo.ElementType = (FileRecordElementType)BitConverter.ToUInt16(responseData, cFirstHeaderLength + 2); // Endianness !!!
			histogramInfo.NumberOfDimensions = numDimensions;
		}

		private object GetElementValue(FileRecordElementType fileRecordElementType, byte[] responseData, int offsetData, ushort indexDimension2)
		{
			// Element i starts at the header length plus i times the element size; for example,
			// UInt32 element 3 starts at 1 + 3 * 4 = 13.
			int offset = offsetData + indexDimension2 * GetElementLengthInBytes(fileRecordElementType);

			switch (fileRecordElementType)
			{
				case FileRecordElementType.Int8:
				case FileRecordElementType.UInt8:
					// Signed and unsigned 8-bit elements both come back as the raw byte value.
					return responseData[offset];
				case FileRecordElementType.Int16:
					return BitConverter.ToInt16(responseData, offset);
				case FileRecordElementType.UInt16:
					return BitConverter.ToUInt16(responseData, offset);
				case FileRecordElementType.Int32:
					return BitConverter.ToInt32(responseData, offset);
				case FileRecordElementType.UInt32:
					return BitConverter.ToUInt32(responseData, offset);
				default:
					// Element types not listed decode to 0 for every element.
					return 0;
			}
		}

		private ushort GetElementLengthInBytes(FileRecordElementType fileRecordElementType)
		{
			switch (fileRecordElementType)
			{
				case FileRecordElementType.Int8:
				case FileRecordElementType.UInt8:
					return 1;
				case FileRecordElementType.Int16:
				case FileRecordElementType.UInt16:
					return 2;
				case FileRecordElementType.Int32:
				case FileRecordElementType.UInt32:
					return 4;
				default:
					// A size of 0 gives a row record length of (0 + 1) / 2 = 0 words, so each row
					// request asks for no data and expects only the header byte.
					return 0;
			}
		}

		public void AssignLoggingDelegate(LogMethodDelegate logMethodDelegate)
		{
			mFileRecordModbusSubCommand.AssignLoggingDelegate(logMethodDelegate);
		}
	}
}
