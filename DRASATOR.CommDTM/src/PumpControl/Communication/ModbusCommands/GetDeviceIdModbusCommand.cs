/*
 * Runs the inherited device identification request and turns the hex string it returns into a
 * decimal string, e.g. "1A" becomes "26". If the text cannot be parsed as hex, the error is logged
 * and Data becomes "-1", so the request still completes normally.
 */
using System;
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.Drivers;
using DRASATOR.LevelControlLib.Communication;
using Ixmetia.DTMKit.Trace;

namespace DRASATOR.CommDTM.PumpControl.Communication.ModbusCommands
{
	public class GetDeviceIdModbusCommand : DeviceIdentificationModbusCommand
	{
		public GetDeviceIdModbusCommand(IDriver driver)
			: base(driver, 5)
        {
        }

		protected override ProtocolResponseFrame OnExecute(ProtocolRequestFrame protocolRequestFrame, RequestSettings requestSettings, ProtocolSettings protocolSettings)
        {
			ProtocolResponseFrame deviceIdentificationResponse = base.OnExecute(protocolRequestFrame, requestSettings, protocolSettings);
			string hex = deviceIdentificationResponse.Data;
			int deviceId = -1;
			try
			{
				deviceId = Convert.ToInt32(hex, 16);
			}
			catch (Exception ex)
			{
				KitLogger.GetErrorLogger().Error("Unknown exception on trying to read modbus device id!", ex);
			}

			deviceIdentificationResponse.Data = deviceId.ToString();
			return deviceIdentificationResponse;
		}
    }
}
