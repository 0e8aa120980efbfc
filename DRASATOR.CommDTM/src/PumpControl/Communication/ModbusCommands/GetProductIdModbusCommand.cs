/*
 * Runs the inherited device-identification request with 0x04 passed to the base, then appends a
 * read offset of "0" to the returned data, so "ABC" becomes "ABC;0".
 */
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.Drivers;

namespace DRASATOR.CommDTM.PumpControl.Communication.ModbusCommands
{
	public class GetProductIdModbusCommand : DeviceIdentificationModbusCommand
	{
		public GetProductIdModbusCommand(IDriver driver) : base(driver, 0x04)
		{
		}

		protected override ProtocolResponseFrame OnExecute(ProtocolRequestFrame protocolRequestFrame, RequestSettings requestSettings, ProtocolSettings protocolSettings)
		{
			ProtocolResponseFrame responseFrame = base.OnExecute(protocolRequestFrame, requestSettings, protocolSettings);
			string bizzarDataBluetoothFieldsAreNeeded = responseFrame.Data;
			string bizzarDataReadOutOffset = "0"; // the "read"-offset in the file record
			// The value;offset form matches the two-field replies the other commands here produce.
			responseFrame.Data = string.Format("{0};{1}", bizzarDataBluetoothFieldsAreNeeded, bizzarDataReadOutOffset);
			
			return responseFrame;
		}
	}
}
