/*
 * Service-protocol command that answers with the timestamps and count of one active failure,
 * looked up by Id in the FailuresInfo held by GetActiveFailuresModbusCommand. It sends nothing to
 * the device, so the active-failures command must run first. Function code 0x20 gives the
 * four-field state, and 0x22 gives the nine-field form that starts with the bit index derived from
 * Status.
 */
using System;
using DRASATOR.LevelControlLib.Communication;
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.Drivers;

namespace DRASATOR.CommDTM.PumpControl.Communication.ModbusCommands
{
	
	public class GetFailureStateModbusCommand : ReadFileRecordModbusCommand
	{
        private GetActiveFailuresModbusCommand mGetActiveFailuresModbusCommand;

        public GetFailureStateModbusCommand(IDriver driver, GetActiveFailuresModbusCommand getActiveFailuresModbusCommand)
			: base(driver)
        {
            mGetActiveFailuresModbusCommand = getActiveFailuresModbusCommand;
        }


        protected override ProtocolResponseFrame OnExecute(ProtocolRequestFrame protocolRequestFrame, RequestSettings requestSettings, ProtocolSettings protocolSettings)
        {
			// Every exception except NotAllBytesReceivedException, including those from parsing
			// and from an unsupported function code, reaches the caller as a
			// ProtocolCommandException.
			try
            {
				return ExecuteGetFailureStateCommand(protocolRequestFrame);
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

		private ProtocolResponseFrame ExecuteGetFailureStateCommand(ProtocolRequestFrame protocolRequestFrame)
        {
			ProtocolResponseFrame activeFailureStateResponseFrame = new ProtocolResponseFrame();
			activeFailureStateResponseFrame.Address = 1;
			activeFailureStateResponseFrame.FunctionCode = GetFunctionCodeServiceProtocol();

			int failureId = GetFailureId(protocolRequestFrame.Data);
			activeFailureStateResponseFrame.Data = GetFailureLogString(failureId);

			return activeFailureStateResponseFrame;
		}

		private string GetFailureLogString(int failureId)
		{
			// An Id that is not among the active failures yields a default Failure, so the reply
			// holds zero values rather than an error.
			Failure failure = mGetActiveFailuresModbusCommand.FailureInfo.GetFailureById((uint)failureId);
			if (GetFunctionCodeServiceProtocol() == 0x20)
			{
				return failure.ToServiceProtocolFailureState();
			}
			else if (GetFunctionCodeServiceProtocol() == 0x22)
			{
				return failure.ToServiceProtocolFailureStateFull();
			}
			throw new Exception(string.Format("Function code {0} not possible.", GetFunctionCodeServiceProtocol().ToString()));
		}

		private int GetFailureId(string data)
		{
			if (data != null && data.Length > 0)
			{
				// "12;" becomes 12; empty or non-numeric data falls through to the exception
				// below.
				data = data.Trim(new char[] { ';' });
				try
				{
					return Convert.ToInt32(data);
				}
				catch (Exception)
				{
				}
			}

			throw new Exception("Can't get failure id.");
		}
    }
}
