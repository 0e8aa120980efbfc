/*
 * Answers a request for a single histogram value without device traffic, using the HistogramInfo
 * that a GetHistogramDimensionModbusCommand filled earlier. That command must have run
 * successfully first, and the two share data only through the instance passed to the constructor.
 */
using System;
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.Drivers;
using DRASATOR.DTMLib.Parameter;
using DRASATOR.LevelControlLib.Communication;
using Ixmetia.ProtocolContract;

namespace DRASATOR.CommDTM.PumpControl.Communication.ModbusCommands
{
	public class ReadHistogramDataModbusCommand : ReadFileRecordModbusCommand
	{
		private GetHistogramDimensionModbusCommand mGetHistogramDimensionModbusCommand;

		public ReadHistogramDataModbusCommand(IDriver driver, GetHistogramDimensionModbusCommand getHistogramDimensionModbusCommand)
			: base(driver)
		{
			mGetHistogramDimensionModbusCommand = getHistogramDimensionModbusCommand;
		}

		protected override ProtocolResponseFrame OnExecute(ProtocolRequestFrame protocolRequestFrame,
															RequestSettings requestSettings,
															ProtocolSettings protocolSettings)
		{
			try
			{
				return ExecuteReadHistogramData(protocolRequestFrame);
			}
			catch (NotAllBytesReceivedException)
			{
				throw;
			}
			catch (Exception ex)
			{
				throw new ProtocolCommandException(ex.Message, this, ex);
			}
		}

		private ProtocolResponseFrame ExecuteReadHistogramData(ProtocolRequestFrame protocolRequestFrame)
		{
			// The indices come from the request data with the first field skipped, so "x;2;5"
			// gives row 2, column 5.
			ushort[] histogramIndices = GetHistogramIndices(protocolRequestFrame.Data);

			ProtocolResponseFrame responseFrame = new ProtocolResponseFrame();
			responseFrame.Address = 0x01;	// Dummyaddress => isn't transferred
			responseFrame.FunctionCode = GetFunctionCodeServiceProtocol();

			// With fewer than two index fields, indexing fails with IndexOutOfRangeException,
			// which OnExecute wraps in a ProtocolCommandException.
			object histogramValue = mGetHistogramDimensionModbusCommand.HistogramInfo.GetHistogramValue(histogramIndices[0], histogramIndices[1]);
			// A null cell is reported as an error, not as empty data.
			if (histogramValue == null)
			{
				throw new Exception("Histogram value is null.");
			}

			responseFrame.Data = histogramValue.ToString();
			return responseFrame;
		}

		/// <summary>
		/// Data with a single field gives an empty array, and a non-numeric field makes
		/// Convert.ToUInt16 throw.
		/// </summary>
		private ushort[] GetHistogramIndices(string data)
		{
			data = data.Trim(new char[] { ';' });
			string[] dataParts = data.Split(new char[] { ';'});
			if (dataParts.Length > 1)
			{
				ushort[] retVal = new ushort[dataParts.Length-1];
				for (int i = 1; i < dataParts.Length; i++ )
				{
					ushort value = Convert.ToUInt16(dataParts[i]);
					retVal[i-1] = value;
				}
				return retVal;
			}

			return new ushort[]{};
		}
	}
}
