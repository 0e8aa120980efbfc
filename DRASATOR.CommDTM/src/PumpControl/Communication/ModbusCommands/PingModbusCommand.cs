/*
 * A ping is a device-ID read: it runs the inherited GetDeviceIdModbusCommand request unchanged, so
 * a ping succeeds exactly when reading the device ID does.
 */
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.Drivers;

namespace DRASATOR.CommDTM.PumpControl.Communication.ModbusCommands
{
	public class PingModbusCommand : GetDeviceIdModbusCommand
	{
		public PingModbusCommand(IDriver driver)
			: base(driver)
		{
		}

		protected override ProtocolResponseFrame OnExecute(ProtocolRequestFrame protocolRequestFrame,
															RequestSettings requestSettings,
															ProtocolSettings protocolSettings)
		{
			return base.OnExecute(protocolRequestFrame, requestSettings, protocolSettings);
		}
	}
}
