/*
 * Service-protocol command that reads every active failure from the device through
 * FailuresCommandManager and answers with the failure count and their Ids. The decoded
 * FailuresInfo is kept in FailureInfo after each run, so other commands, such as the failure state
 * command, can look up failures without reading the device again. Those commands see the result of
 * the latest run, or null before the first one.
 */
using System;
using System.Text;
using DRASATOR.LevelControlLib.Communication;
using DRASATOR.DTMLib.Drivers;
using DRASATOR.DTMLib.Communication;

namespace DRASATOR.CommDTM.PumpControl.Communication.ModbusCommands
{
	public class GetActiveFailuresModbusCommand : ReadFileRecordModbusCommand
	{
		private FailuresCommandManager mFailuresCommandManager;
		private FailuresInfo mFailureInfo;

        public GetActiveFailuresModbusCommand(IDriver driver) 
			: base(driver)
		{
			// The base constructor has already run, so the manager logs into the same mLogMessage
			// as this command.
			mFailuresCommandManager = new FailuresCommandManager((IDriverTransaction)driver, mLogMessage);
        }

		public FailuresInfo FailureInfo
		{
			get { return mFailureInfo; }
		}
		
		protected override ProtocolResponseFrame OnExecute(ProtocolRequestFrame protocolRequestFrame, RequestSettings requestSettings, ProtocolSettings protocolSettings)
        {
			try
            {
                return ExecuteActiveFailuresCommand(protocolSettings, requestSettings);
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
		
		private ProtocolResponseFrame ExecuteActiveFailuresCommand(ProtocolSettings protocolSettings, RequestSettings requestSettings)
		{
			ProtocolResponseFrame activeFailuresResponseFrame = new ProtocolResponseFrame();
			activeFailuresResponseFrame.Address = 1;
			activeFailuresResponseFrame.FunctionCode = GetFunctionCodeServiceProtocol();

			// Replaces the stored result, so earlier FailuresInfo objects are no longer reachable
			// through FailureInfo.
			mFailureInfo = mFailuresCommandManager.ReadActiveFailuresInfo(protocolSettings, requestSettings);

			if (mFailureInfo == null)
			{
				throw new Exception("");
			}

			activeFailuresResponseFrame.Data = GetActiveFailuresString();
			return activeFailuresResponseFrame;
		}

		private string GetActiveFailuresString()
		{
			StringBuilder activeFailures = new StringBuilder();

			if (mFailureInfo != null)
			{
				// The answer is the count, then ';' and the Ids separated by spaces, e.g. "3;5 7
				// 9"; with no failures it is just "0".
				activeFailures.Append(mFailureInfo.NumberOfFailures.ToString());

				if (mFailureInfo.NumberOfFailures > 0)
				{
					Failure[] failures = mFailureInfo.Failures;
					activeFailures.Append(";");
					// Loops up to NumberOfFailures, the announced count, and reads the decoded
					// array by position.
					for (int index = 1; index <= mFailureInfo.NumberOfFailures; index++)
					{
						Failure failure = failures[index - 1];
						activeFailures.Append(failure.Id.ToString());
						if (index < mFailureInfo.NumberOfFailures)
						{
							activeFailures.Append(" ");
						}
					}
				}
			}

			return activeFailures.ToString();
		}

		/// <summary>
		/// Hooks the delegate into the manager's sub-commands so their traffic is logged as well.
		/// </summary>
		protected override void OnAssigningLoggingDelegate(LogMethodDelegate logMethodDelegate)
		{
			mFailuresCommandManager.AssignLoggingDelegate(logMethodDelegate);
		}
    }
}
