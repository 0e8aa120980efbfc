/*
 * Configures the Modbus transport for pump-control devices. It names the protocol, builds a
 * device-table manager over a low-level IO wrapper, maps numeric command codes to Modbus command
 * objects, and creates an RS-232 driver set to even parity. BuildCommandMappingtable fills
 * mCommandManager, so an incoming job code selects the command that runs it. Several commands are
 * built around a shared helper command instance, so related codes reuse one object. All commands
 * share the base class's mDriver.
 */
using DRASATOR.BusinessModel.Fdt.XML.LevelControlLib;
using DRASATOR.DTMLib.Communication;
using Ixmetia.DTMKit.Trace;
using Ixmetia.DTMKit.Engine;

using DRASATOR.CommDTM.Communication.Modbus;
using DRASATOR.CommDTM.PumpControl;
using DRASATOR.CommDTM.PumpControl.Communication.ModbusCommands;
using DRASATOR.DTMLib.Drivers;
using DRASATOR.LevelControlLib.Communication;
using DRASATOR.LevelControlLib.Communication.Commands;


namespace DRASATOR.CommDTM.PumpControl.Communication
{
    public class CustomerModbusIOTransporthandler : DRASATOR.CommDTM.Communication.Modbus.ModbusIOTransportHandlerBase
    {
        public CustomerModbusIOTransporthandler(DRASATOR.DTMLib.Drivers.IIOJobManager ioJobManager, Ixmetia.DTMKit.Trace.KitLogger ioResultLogger, Ixmetia.DTMKit.Engine.Kernel kernel, DRASATOR.DTMLib.Drivers.DeviceDriverType driverType, string namedPipeName, string uniqueName) 
            : base (ioJobManager, ioResultLogger, kernel, driverType, namedPipeName, uniqueName)
        {
        }

  

        public override string ProtocolName
        {
            get { return "DRASATOR Modbus Protocol"; }
        }

        protected override DRASATOR.DTMLib.Communication.DeviceTableManager OnCreateDeviceTableManager()
        {
            // Both the wrapper and the manager receive the current mDriver, plus this handler's
            // logger, log-encryption flag and kernel.
            DRASATOR.CommDTM.Communication.LowLevelIOWrapper lowLevel = new DRASATOR.CommDTM.Communication.LowLevelIOWrapper(this, mDriver, IOResultLogger, IsLogEncrypted, mKernel);
            return new DRASATOR.CommDTM.Communication.Modbus.DeviceTableManagerStandardDrasatorModbus(ProtocolType, IOResultLogger, mKernel, lowLevel, mDriver);
        }

        /// <summary>
        /// code is reassigned before each AddCommand, so each registration uses the value set just
        /// above it; for example, code = 74 registers GetParameterUsingIdModbusCommand under 74.
        /// </summary>
        protected override void BuildCommandMappingtable()
        {
            int code = 0;

            mCommandManager.AddCommand(code, new PingModbusCommand(mDriver));
            code = 10;
            mCommandManager.AddCommand(code, new GetDeviceIdModbusCommand(mDriver));
            code = 14;
            // Codes 14, 75 and 80 all use WriteSingleCoilModbusCommand and are told apart only by
            // the ModbusCoilCommandId passed in.
            mCommandManager.AddCommand(code, new WriteSingleCoilModbusCommand(mDriver, ModbusCoilCommandId.Reset));
            code = 15;
            mCommandManager.AddCommand(code, new GetProductIdModbusCommand(mDriver));
            code = 16;
            mCommandManager.AddCommand(code, new GetSvnModbusCommand(mDriver));
            code = 17;
            // Codes 10 and 17 each get their own GetDeviceIdModbusCommand instance.
            mCommandManager.AddCommand(code, new GetDeviceIdModbusCommand(mDriver));
            code = 61;
            // Codes 61 and 77 share the command type and differ only in the numeric argument: 128
            // here and 133 for 77.
            mCommandManager.AddCommand(code, new DeviceIdentificationModbusCommand(mDriver, 128));
            code = 73;
            mCommandManager.AddCommand(code, new PutParameterUsingIdModbusCommand(mDriver));
            code = 74;
            mCommandManager.AddCommand(code, new GetParameterUsingIdModbusCommand(mDriver));
            code = 75;
            mCommandManager.AddCommand(code, new WriteSingleCoilModbusCommand(mDriver, ModbusCoilCommandId.AcknowledgeAllFailures));
            code = 77;
            mCommandManager.AddCommand(code, new DeviceIdentificationModbusCommand(mDriver, 133));
            code = 78;
            mCommandManager.AddCommand(code, new ExecuteFunctionStageModbusCommand(mDriver));
            // Code 72 is registered directly, so 72 and 78 run separate
            // ExecuteFunctionStageModbusCommand instances.
            mCommandManager.AddCommand(72, new ExecuteFunctionStageModbusCommand(mDriver));
            code = 26;
            // The literal 23 is used here while code still holds 26 for the next line, so
            // PutFixedBinFile sits under 23 and FastDownloadFirmware under 26.
            mCommandManager.AddCommand(23, new PutFixedBinFileModbusCommand(mDriver));
            mCommandManager.AddCommand(code, new FastDownloadFirmwareModbusCommand(mDriver));
            code = 306;
            mCommandManager.AddCommand(code, new StringParameterModbusCommand(mDriver));


            // One failure-count command is passed into both failure-log commands, so codes 30, 31
            // and 35 work with the same instance.
            GetNumberOfFailuresLogModbusCommand cmdGetNumberOfFailures = new GetNumberOfFailuresLogModbusCommand(mDriver);
            code = 30;
            mCommandManager.AddCommand(code, cmdGetNumberOfFailures);
            code = 31;
            mCommandManager.AddCommand(code, new GetFailureLogModbusCommand(mDriver, cmdGetNumberOfFailures));
            code = 35;
            mCommandManager.AddCommand(code, new GetFailureLogModbusCommand(mDriver, cmdGetNumberOfFailures));

            // In the same way, codes 32, 33 and 34 share a single active-failures command.
            GetActiveFailuresModbusCommand cmdGetFailures = new GetActiveFailuresModbusCommand(mDriver);
            code = 33;
            mCommandManager.AddCommand(code, cmdGetFailures);
            code = 32;
            mCommandManager.AddCommand(code, new GetFailureStateModbusCommand(mDriver, cmdGetFailures));
            code = 34;
            mCommandManager.AddCommand(code, new GetFailureStateModbusCommand(mDriver, cmdGetFailures));

            // The histogram dimension command, built with Localization, is shared by the
            // boundaries and data commands under 301 and 302.
            GetHistogramDimensionModbusCommand cmdGetSelAddr = new GetHistogramDimensionModbusCommand(Localization, mDriver);
            code = 300;
            mCommandManager.AddCommand(code, cmdGetSelAddr);
            code = 301;
            mCommandManager.AddCommand(code, new GetHistogramBoundariesModbusCommand(mDriver, cmdGetSelAddr));
            code = 302;
            mCommandManager.AddCommand(code,new ReadHistogramDataModbusCommand(mDriver, cmdGetSelAddr));

            code = 80;
            mCommandManager.AddCommand(code, new WriteSingleCoilModbusCommand(mDriver, ModbusCoilCommandId.SaveParameters));

            //---- dummy entry
            mCommandManager.AddCommand(256, new AckCommand());
            // Codes 256 and 257 each map to their own AckCommand instance.
            mCommandManager.AddCommand(257, new AckCommand());
            //---- dummy entry
        }

        protected override DRASATOR.DTMLib.Drivers.IDriver OnCreateRS232Driver()
        {
            DRASATOR.DTMLib.Drivers.DRASATORDriver driver = (DRASATOR.DTMLib.Drivers.DRASATORDriver)base.OnCreateRS232Driver();
            // The device link uses even parity; the cast assumes the base driver is a
            // DRASATORDriver.
            driver.Settings.Parity = System.IO.Ports.Parity.Even;
            return driver;
        }
    }
}
