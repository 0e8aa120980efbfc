/*
 * Reads a device's whole histogram through file-record requests and answers the service-protocol
 * request with its number of dimensions. The constructor builds a HistogramCommandManager that
 * shares the driver and the inherited log buffer. While OnExecute runs, the manager's per-record
 * progress events are passed on as this command's own IO-executed events. The filled HistogramInfo
 * stays on the instance, so ReadHistogramDataModbusCommand can later look up single values without
 * further device traffic.
 */
using System;
using DRASATOR.LevelControlLib.Communication;
using Ixmetia.ProtocolContract;
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.Parameter;
using DRASATOR.CommDTM.Communication;
using Ixmetia.Common.Localization;
using DRASATOR.CommDTM.Communication.Modbus;
using DRASATOR.CommDTM.PumpControl.Communication.CustomerModbusCommands;
using DRASATOR.DTMLib.Drivers;

namespace DRASATOR.CommDTM.PumpControl.Communication.ModbusCommands
{
	public class GetHistogramDimensionModbusCommand : ReadFileRecordModbusCommand
	{
		private HistogramCommandManager mHistogramCommandManager;

		public GetHistogramDimensionModbusCommand(ILocalizationManager localization, IDriver driver)
			: base(driver)
		{
			if (localization == null)
			{
				throw new ArgumentNullException("localization");
			}

			// The driver is cast to IDriverTransaction, so a driver that does not implement it
			// makes the constructor throw InvalidCastException.
			mHistogramCommandManager = new HistogramCommandManager(localization, (IDriverTransaction)driver, mLogMessage);
		}

		public HistogramInfo HistogramInfo { get; private set; }


		protected override ProtocolResponseFrame OnExecute(ProtocolRequestFrame protocolRequestFrame, RequestSettings requestSettings, ProtocolSettings protocolSettings)
		{
			try
			{
				// The handler is subscribed for each call and removed in finally. Progress events
				// therefore reach listeners only during this execution, and handlers do not pile
				// up over repeated runs.
				mHistogramCommandManager.AfterIOExecuted += OnIOExecuted;

				return ExecuteGetHistogramDimensions(protocolSettings, requestSettings);
			}
			catch (NotAllBytesReceivedException)
			{
				// Short-read and IO-response exceptions pass through with their own type so
				// callers can tell them apart; every other error is wrapped in a
				// ProtocolCommandException that carries this command.
				throw;
			}
			catch (DRASATOR.DTMLib.Communication.IOResponse.IOResponseException)
			{
				throw;
			}
			catch (Exception ex)
			{
				throw new ProtocolCommandException(ex.Message, this, ex);
			}
			finally
			{
				mHistogramCommandManager.AfterIOExecuted -= OnIOExecuted;
			}
		}

		private void OnIOExecuted(object sender, AfterIOExecutedEventArgs e)
		{
			RaiseIOExecutedEvent(e);
		}

		private ProtocolResponseFrame ExecuteGetHistogramDimensions(ProtocolSettings protocolSettings, RequestSettings requestSettings)
		{
			ProtocolResponseFrame responseFrame = new ProtocolResponseFrame();
			responseFrame.Address = 0x01;	// Dummyaddress => isn't transferred
			responseFrame.FunctionCode = GetFunctionCodeServiceProtocol();
			// HistogramInfo is assigned as soon as the read returns, even if the dimension check
			// below then throws.
			HistogramInfo = mHistogramCommandManager.ReadHistogramInfo(protocolSettings, requestSettings);

			if (HistogramInfo.NumberOfDimensions == 0)
			{
				throw new Exception("No dimensions available.");
			}

			// Only the dimension count goes back as data; for example, a two-dimensional histogram
			// answers "2".
			responseFrame.Data = HistogramInfo.NumberOfDimensions.ToString();
			return responseFrame;
		}

		protected override void OnAssigningLoggingDelegate(LogMethodDelegate logMethodDelegate)
		{
			mHistogramCommandManager.AssignLoggingDelegate(logMethodDelegate);
		}
	}
}
