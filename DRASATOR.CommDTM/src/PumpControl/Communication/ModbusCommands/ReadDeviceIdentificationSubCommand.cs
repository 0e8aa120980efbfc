/*
 * Builds and sends a Modbus Read Device Identification request to device 247 for one object and
 * returns the raw reply frame. Sending is handed to a CustomerModbusSubCommand created with the
 * customer flag off, which shares the caller's driver and log buffer.
 */
using System.Text;
using DRASATOR.CommDTM.Communication.Modbus;
using DRASATOR.CommDTM.PumpControl.Communication.CustomerModbusCommands;
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.Drivers;
using DRASATOR.LevelControlLib.Communication;

namespace DRASATOR.CommDTM.PumpControl.Communication.ModbusCommands
{
	/// <summary>
	/// Modubs, 0x2B, 0E
	/// </summary>
	public class ReadDeviceIdentificationSubCommand
	{
		private ModbusSubCommandBase mModbusSubCommandBase;

		public ReadDeviceIdentificationSubCommand(IDriverTransaction driver, StringBuilder logMessage)
		{
			bool isCustomerModbus = false;
			mModbusSubCommandBase = new CustomerModbusSubCommand(driver, logMessage, 0x0A, isCustomerModbus, 0);
		}

		public void SetProtocolname(string protocolName)
		{
			mModbusSubCommandBase.SetProtocolName(protocolName);
		}

		public CustomerModbusResponseFrame ReadDeviceIdentifictionInformation(RequestSettings requestSettings, ProtocolSettings protocolSettings, 
			byte deviceIdentificationCode)
		{
			var request = new CustomerModbusRequestFrame();
			request.DeviceAddress = 247;
			request.FunctionCode = (byte)ModbusFunctionCode.ReadDeviceIdentification;
			// In Modbus, 0x0E is the MEI type for device identification, and read code 4 asks for
			// one individual object, which the request data then names.
			request.HeaderInfo = new byte[] { 0x0E, 4 };
			request.RequestData = new byte[]{
				deviceIdentificationCode
			};
			// The cast expects the sub-command to return a CustomerModbusResponseFrame; any other
			// frame type throws InvalidCastException.
			return (CustomerModbusResponseFrame)mModbusSubCommandBase.Execute(request, requestSettings, protocolSettings);		
		}

		public void AssignLoggingDelegate(LogMethodDelegate logMethodDelegate)
		{
			mModbusSubCommandBase.AssignLoggingDelegate(logMethodDelegate);
		}
	}
}
