/*
 * Service-protocol command that answers with the histogram dimension limits already read by a
 * GetHistogramDimensionModbusCommand, so that command must run first. It does not read from the
 * device itself.
 */
using DRASATOR.LevelControlLib.Communication;
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.Drivers;
using System.Text;

namespace DRASATOR.CommDTM.PumpControl.Communication.ModbusCommands
{
	public class GetHistogramBoundariesModbusCommand : ReadFileRecordModbusCommand
	{
		private GetHistogramDimensionModbusCommand mGetHistogramDimensionModbusCommand;

        public GetHistogramBoundariesModbusCommand(IDriver driver, GetHistogramDimensionModbusCommand getHistogramDimensionModbusCommand)
			: base(driver)
        {
            mGetHistogramDimensionModbusCommand = getHistogramDimensionModbusCommand;
        }

		protected override ProtocolResponseFrame OnExecute(ProtocolRequestFrame protocolRequestFrame, RequestSettings requestSettings, ProtocolSettings protocolSettings)
		{
			ProtocolResponseFrame protocolResponseFrame = new ProtocolResponseFrame();
			protocolResponseFrame.Address = 1;
			protocolResponseFrame.FunctionCode = GetFunctionCodeServiceProtocol();
			protocolResponseFrame.Data = GetBoundariesString();
			return protocolResponseFrame;
		}

		private string GetBoundariesString()
		{
			StringBuilder boundariesString = new StringBuilder();
			ushort[] dimensionLimits = mGetHistogramDimensionModbusCommand.HistogramInfo.DimensionLimits;
			// The limits are joined with ';' and no trailing separator, e.g. {10, 20, 30} gives
			// "10;20;30"; an empty array gives an empty string.
			for (int i = 0; i < dimensionLimits.Length; i++)
			{
				boundariesString.Append(dimensionLimits[i].ToString());
				if (i < dimensionLimits.Length - 1)
				{
					boundariesString.Append(";");
				}
			}
			return boundariesString.ToString();
		}
    }
}
