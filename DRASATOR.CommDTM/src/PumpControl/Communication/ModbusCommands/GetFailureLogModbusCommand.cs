/*
 * Service-protocol command that answers with one entry of the failure log. The entry comes from
 * the FailuresInfo already held by a GetNumberOfFailuresLogModbusCommand, and the device is not
 * read again. That command must run first so its FailureInfo is filled. The request Data holds a
 * zero-based index, and the function code picks the short or the full log format.
 */
using System;
using DRASATOR.LevelControlLib.Communication;
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.Drivers;

namespace DRASATOR.CommDTM.PumpControl.Communication.ModbusCommands
{
	public class GetFailureLogModbusCommand : ReadFileRecordModbusCommand
	{
		private GetNumberOfFailuresLogModbusCommand mGetNumberOfFailuresLogModbusCommand;
	
		public GetFailureLogModbusCommand(IDriver driver, GetNumberOfFailuresLogModbusCommand getNumberOfFailuresLogModbusCommand) 
			: base(driver)
		{
			mGetNumberOfFailuresLogModbusCommand = getNumberOfFailuresLogModbusCommand;
        }

        protected override ProtocolResponseFrame OnExecute(ProtocolRequestFrame protocolRequestFrame, RequestSettings requestSettings, ProtocolSettings protocolSettings)
        {
			ProtocolResponseFrame protocolResponseFrame = new ProtocolResponseFrame();
			protocolResponseFrame.Address = 1;
			protocolResponseFrame.FunctionCode = GetFunctionCodeServiceProtocol();

			uint failureIndex = GetFailureIndex(protocolRequestFrame.Data);
			
			// The index is checked against the decoded list rather than the announced count, so
			// records skipped while reading cannot be selected.
			if (mGetNumberOfFailuresLogModbusCommand.FailureInfo.CheckFailureIndexExists(failureIndex))
			{
				Failure failure = mGetNumberOfFailuresLogModbusCommand.FailureInfo.GetFailureByIndex(failureIndex);
				// 0x1F selects the six-field form and 0x23 the nine-field form with hour counters;
				// any other code throws.
				if (GetFunctionCodeServiceProtocol() == 0x1F)
				{
					protocolResponseFrame.Data = failure.ToServiceProtocolFailureLog();
				}
				else if (GetFunctionCodeServiceProtocol() == 0x23)
				{
					protocolResponseFrame.Data = failure.ToServiceProtocolFailureLogFull();
				}
				else
				{
					throw new ProtocolCommandException(string.Format("Function code {0} not possible for this command.", GetFunctionCodeServiceProtocol().ToString()), this);
				}
			}
			else
			{
				throw new ProtocolCommandException(string.Format("Falure index {0} doesn't exist.", failureIndex), this);
			}

			return protocolResponseFrame;
		}

		private uint GetFailureIndex(string data)
		{			
			uint failureIndex;
			if (data != null && data.Length > 0)
			{
				// Leading and trailing ';' are removed, so "2;" gives index 2; a negative or
				// non-numeric value throws a ProtocolCommandException that quotes the data.
				data = data.Trim(new char[] { ';' });
				try
				{
					failureIndex = Convert.ToUInt32(data);
				}
				catch (Exception ex)
				{
					throw new ProtocolCommandException(string.Format("Can't get failure index from data '{0}'.", data), this, ex);
				}
			}
			else
			{
				throw new ProtocolCommandException("Can't get failure index", this);
			}
			return failureIndex;
		}
    }
}
