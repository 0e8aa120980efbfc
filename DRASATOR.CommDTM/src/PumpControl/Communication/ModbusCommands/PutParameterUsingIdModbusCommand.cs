/*
 * Writes one parameter value to holding registers of device 247 and reports whether the device
 * acknowledged it. CommandHelpers extracts the address and value from the request data, and the
 * write goes through a RegisterModbusSubCommand that shares this command's driver and log buffer.
 */
using System;
using DRASATOR.CommDTM.Communication.Modbus;
using DRASATOR.CommDTM.PumpControl.Communication.CustomerModbusCommands;
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.Drivers;
using DRASATOR.LevelControlLib.Communication;
using Ixmetia.ProtocolContract;

namespace DRASATOR.CommDTM.PumpControl.Communication.ModbusCommands
{
	public class PutParameterUsingIdModbusCommand : CustomerModbusCommand
	{
		private RegisterModbusSubCommand mRegistersSubCommand;
		public PutParameterUsingIdModbusCommand(IDriver driver)
			: base(driver)
		{
			mRegistersSubCommand = new RegisterModbusSubCommand((IDriverTransaction)driver, mLogMessage);
		}

		protected override byte FunctionCodeModbusProtocol
		{
			get { return (byte)ModbusFunctionCode.WriteMultipleRegister; }
		}

		protected override ProtocolResponseFrame OnExecute(ProtocolRequestFrame protocolRequestFrame,
															RequestSettings requestSettings,
															ProtocolSettings protocolSettings)
		{
			try
			{
				return ExecutePutParameterUsingId(protocolRequestFrame, requestSettings, protocolSettings);
			}
			catch (NotAllBytesReceivedException)
			{
				// Short-read exceptions keep their own type; all others are wrapped with this
				// command attached.
				throw;
			}
			catch (Exception ex)
			{
				throw new ProtocolCommandException(ex.Message, this, ex);
			}
		}

		private ProtocolResponseFrame ExecutePutParameterUsingId(ProtocolRequestFrame protocolRequestFrame,
																 RequestSettings requestSettings,
																 ProtocolSettings protocolSettings)
		{
			ProtocolResponseFrame responseFrame = new ProtocolResponseFrame();
			responseFrame.Address = 0x01;	// Dummyaddress => isn't transferred
			responseFrame.FunctionCode = GetFunctionCodeServiceProtocol();

			string requestData = protocolRequestFrame.Data;
			if (null == requestData && requestData.Length == 0)
			{
				throw new Exception("ServiceprotcolRequestFrame doesn't have fields for address an value.");
			}

			// In the default unchecked context, this cast keeps only the low 16 bits of the
			// address, which is then used as the starting register index.
			ushort index = (ushort)CommandHelpers.GetAddressFromRequestData(requestData);
			string parameterValue = CommandHelpers.GetValueFromRequestData(requestData);

			// Only the acknowledge flag of the write reply decides the result, so a rejected write
			// yields a NACK frame instead of an exception.
			if (mRegistersSubCommand.WriteMultipleRegisters(requestSettings, protocolSettings, 247, index, parameterValue).IsAcknowledge)
			{
				responseFrame.Data = "1";
				responseFrame.IsAcknowledge = true;
			}
			else
			{
				responseFrame.Data = "";
				responseFrame.Error = "NACK";
			}

			return responseFrame;
		}

		protected override void OnAssigningLoggingDelegate(LogMethodDelegate logMethodDelegate)
		{
			mRegistersSubCommand.AssignLoggingDelegate(logMethodDelegate);
		}
	}
}
