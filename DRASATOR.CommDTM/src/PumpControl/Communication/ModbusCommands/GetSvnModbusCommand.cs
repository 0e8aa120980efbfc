/*
 * Reads three device-identification objects (vendor product name, major/minor revision and
 * bootloader revision) in that fixed order through one ReadDeviceIdentificationSubCommand. It
 * decodes each body as UTF-8 and joins the three texts with semicolons into a single response
 * frame. The sub-command is built in the constructor from the driver and the command's log buffer,
 * and later receives the logging delegate.
 */
using System.Text;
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
	/// Answers "productName;firmwareRev;bootRev" from three device-identification reads.
	/// </summary>
	public class GetSvnModbusCommand : CustomerModbusCommand
	{
		private ReadDeviceIdentificationSubCommand mReadDeviceIdentificationSubCommand;
		public GetSvnModbusCommand(IDriver driver)
			: base(driver)
		{
			// The driver must also implement IDriverTransaction, or this cast throws.
			mReadDeviceIdentificationSubCommand = new ReadDeviceIdentificationSubCommand((IDriverTransaction)driver, mLogMessage);
		}

		protected override byte FunctionCodeModbusProtocol
		{
			get { return (byte)ModbusFunctionCode.ReadDeviceIdentification; }
		}

		protected override ProtocolResponseFrame OnExecute(ProtocolRequestFrame protocolRequestFrame,
															RequestSettings requestSettings,
															ProtocolSettings protocolSettings)
		{
			// error is never changed here, so all three reads always run.
			int error = 0; // Exit code
			// The fields start empty, so the answer always holds two semicolons; if all three
			// reads report errors it is ";;".
			string productName = "", firmwarerev = "", bootrev = "";
			// Get Meta
			CustomerModbusResponseFrame response = mReadDeviceIdentificationSubCommand.ReadDeviceIdentifictionInformation(requestSettings, protocolSettings, 
				(byte)DeviceIdentificationCategeories.VendorProductName);
			// A read that returns an error leaves its field empty instead of failing the command,
			// e.g. "Pump;;1.0".
			if (!response.IsError)
				productName = Encoding.UTF8.GetString(response.ResponseDataBody);

			// Get FW
			if (error == 0)
			{
				// The same response variable is reused, so each IsError check looks only at the
				// latest read.
				response = mReadDeviceIdentificationSubCommand.ReadDeviceIdentifictionInformation(requestSettings, protocolSettings, 
					(byte)DeviceIdentificationCategeories.MajorMinorRevision);
				if (!response.IsError)
					firmwarerev = Encoding.UTF8.GetString(response.ResponseDataBody);
			}

			// Get Boot
			if (error == 0)
			{
				response = mReadDeviceIdentificationSubCommand.ReadDeviceIdentifictionInformation(requestSettings, protocolSettings, 
					(byte)DeviceIdentificationCategeories.BootloaderMajorMinorRevision);
				if (!response.IsError)
					bootrev = Encoding.UTF8.GetString(response.ResponseDataBody);
			}



			// The reads have no try/catch here, so their exceptions propagate unwrapped rather
			// than as ProtocolCommandException.
			return new ProtocolResponseFrame()
			{
				Data = string.Format("{0};{1};{2}",productName,firmwarerev,bootrev),
				Address = 0x01,
				FunctionCode = GetFunctionCodeServiceProtocol()
			};
		}


		/// <summary>
		/// The sub-command performs all three reads, so it is the one that needs the delegate.
		/// </summary>
		protected override void OnAssigningLoggingDelegate(LogMethodDelegate logMethodDelegate)
		{
			mReadDeviceIdentificationSubCommand.AssignLoggingDelegate(logMethodDelegate);
		}
	}
}
