/*
 * Reads the failure-history summary from the device through a FailuresCommandManager and reports
 * the number of failure log entries to the service protocol. The last summary read stays available
 * through FailureInfo.
 */
using System;
using DRASATOR.LevelControlLib.Communication;
using Ixmetia.ProtocolContract;
using DRASATOR.DTMLib.Communication;
using DRASATOR.CommDTM.Communication;
using DRASATOR.CommDTM.Communication.Modbus;
using DRASATOR.CommDTM.PumpControl.Communication.CustomerModbusCommands;
using DRASATOR.DTMLib.Drivers;

namespace DRASATOR.CommDTM.PumpControl.Communication.ModbusCommands
{
	/// <summary>
	/// gets number of failures log entries.
	/// </summary>
	public class GetNumberOfFailuresLogModbusCommand : ReadFileRecordModbusCommand
	{
		private FailuresCommandManager mFailuresCommandManager;
		private FailuresInfo mFailureInfo;


		public GetNumberOfFailuresLogModbusCommand(IDriver driver)
			: base(driver)
		{
			// The driver must also implement IDriverTransaction, otherwise this cast throws.
			mFailuresCommandManager = new FailuresCommandManager((IDriverTransaction)driver, mLogMessage);
		}


		public FailuresInfo FailureInfo
		{
			get { return mFailureInfo; }
		}

		protected override ProtocolResponseFrame OnExecute(ProtocolRequestFrame protocolRequestFrame,
															RequestSettings requestSettings,
															ProtocolSettings protocolSettings)
		{
			try
			{
				return ExecuteNumberOfFailuresCommand(protocolSettings, requestSettings);
			}
			catch (NotAllBytesReceivedException)
			{
				// Short-read exceptions keep their type; other errors become a
				// ProtocolCommandException that carries this command.
				throw;
			}
			catch (Exception ex)
			{
				throw new ProtocolCommandException(ex.Message, this, ex);
			}
		}

		private ProtocolResponseFrame ExecuteNumberOfFailuresCommand(ProtocolSettings protocolSettings, RequestSettings requestSettings)
		{
			ProtocolResponseFrame responseFrame = new ProtocolResponseFrame();
			responseFrame.Address = 0x01;	// Dummyaddress => isn't transferred
			responseFrame.FunctionCode = GetFunctionCodeServiceProtocol();
			// mFailureInfo is overwritten before the null check, so after a read that returns
			// null, FailureInfo is null too.
			mFailureInfo = mFailuresCommandManager.ReadFailureHistoryInfo(protocolSettings, requestSettings);
			if (mFailureInfo == null)
			{
				throw new Exception("No failure history available.");
			}

			// The reply has the form count;0, so 12 entries give "12;0". The second field is
			// always 0 here.
			responseFrame.Data = mFailureInfo.NumberOfFailures.ToString() + ";0";
			return responseFrame;
		}

		protected override void OnAssigningLoggingDelegate(LogMethodDelegate logMethodDelegate)
		{
			mFailuresCommandManager.AssignLoggingDelegate(logMethodDelegate);
		}
	}
}
