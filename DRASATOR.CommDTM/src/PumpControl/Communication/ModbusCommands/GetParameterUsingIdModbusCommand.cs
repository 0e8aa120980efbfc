/*
 * Reads one parameter from a holding register whose address comes from the request data and
 * returns it as a string formatted for the requested data type. The read goes through a
 * RegisterModbusSubCommand that shares this command's driver and log buffer, and it always
 * addresses device 247.
 */
using System;
using DRASATOR.CommDTM.Communication;
using DRASATOR.CommDTM.PumpControl.Communication.CustomerModbusCommands;
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.Drivers;
using DRASATOR.LevelControlLib.Communication;
using Ixmetia.ProtocolContract;

namespace DRASATOR.CommDTM.PumpControl.Communication.ModbusCommands
{
	public class GetParameterUsingIdModbusCommand : CustomerModbusCommand
	{
		private readonly RegisterModbusSubCommand mReadHoldingRegisterSubcommand;

		public GetParameterUsingIdModbusCommand(IDriver driver)
			: base(driver)
		{
			mReadHoldingRegisterSubcommand = new RegisterModbusSubCommand((IDriverTransaction)driver, mLogMessage);
		}

		protected override byte FunctionCodeModbusProtocol
		{
			get { return (byte)ModbusFunctionCode.ReadHoldingRegister; }
		}

		protected override ProtocolResponseFrame OnExecute(ProtocolRequestFrame protocolRequestFrame,
															RequestSettings requestSettings,
															ProtocolSettings protocolSettings)
		{
			try
			{
				return ExecuteGetParameterUsingId(protocolRequestFrame, requestSettings, protocolSettings);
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

		private ProtocolResponseFrame ExecuteGetParameterUsingId(ProtocolRequestFrame protocolRequestFrame,
																 RequestSettings requestSettings,
																 ProtocolSettings protocolSettings)
		{
			var responseFrame = new ProtocolResponseFrame();
			responseFrame.Address = 0x01;	// Dummyaddress => isn't transferred
			responseFrame.FunctionCode = GetFunctionCodeServiceProtocol();
			// The request data carries the register address with surrounding semicolons; for
			// example, ";1024;" becomes "1024". Convert.ToUInt16 below throws on text that is not
			// a number from 0 to 65535, and OnExecute wraps that error as a
			// ProtocolCommandException.
			string parameterAddress = protocolRequestFrame.Data.Trim(new char[]{';'});

			CustomerModbusResponseFrame responseFrameModbus;

			// Every listed data type takes the same read path. The type only decides how
			// GetValueStringOfParameter formats the register bytes, and any other type is
			// rejected.
			switch (requestSettings.ParameterDataType)
			{
				case ParameterDataType.UInt16:
				case ParameterDataType.Int16:
				case ParameterDataType.Int32:
				case ParameterDataType.Float:
				case ParameterDataType.Binary:
				case ParameterDataType.String:
					responseFrameModbus = mReadHoldingRegisterSubcommand.ReadHoldingRegisterValue(requestSettings,
																								  protocolSettings, 
																								  247,
																								  Convert.ToUInt16(parameterAddress));
					// A reply without a data body is treated as an error, not as an empty value.
					if (responseFrameModbus.ResponseDataBody == null)
					{
						throw new Exception("No response data received for ReadHoldingRegister.");
					}
					responseFrame.Data = RegisterModbusSubCommand.GetValueStringOfParameter(responseFrameModbus.ResponseDataBody, requestSettings.ParameterDataType);
					break;
				default:
					// This is thrown inside the try of OnExecute, so it arrives wrapped in a
					// second ProtocolCommandException.
					throw new ProtocolCommandException("No datatype specified.", this);
			}

			return responseFrame;
		}

		protected override void OnAssigningLoggingDelegate(LogMethodDelegate logMethodDelegate)
		{
			mReadHoldingRegisterSubcommand.AssignLoggingDelegate(logMethodDelegate);
		}
	}
}
