/*
 * Transport handler for the DRASATOR Modbus protocol. It creates the RS232 driver with even
 * parity, registers the default PumpMeter keys for its driver at construction, and maps
 * service-protocol command ids to Modbus command objects. A string-parameter request that the
 * device rejects as an unknown command is retried once with a string-packet command. Both
 * constructors run Init, which registers the keys in DrasatorModbusEncryption under mDriver and
 * creates the logging delegate passed to that fallback command.
 */
using System;
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.Communication.Modbus;
using DRASATOR.DTMLib.Drivers;
using DRASATOR.CommDTM.Communication.Modbus.DrasatorModbus.Commands;
using DRASATOR.CommDTM.Communication.Modbus.DrasatorModbus.ExceptionCodes;
using DRASATOR.CommDTM.PumpControl.Communication.ModbusCommands;
using DRASATOR.LevelControlLib.Communication;
using DRASATOR.LevelControlLib.Communication.Commands;
using DRASATOR.PumpDriveLib;
using Ixmetia.DTMKit.Drivers.RS232;
using Ixmetia.DTMKit.Engine;
using Ixmetia.DTMKit.Trace;
using Ixmetia.ProtocolContract;
using DeviceTypes = DRASATOR.CommDTM.DeviceTypes;

namespace DRASATOR.CommDTM.Communication.Modbus.DrasatorModbus
{
    public class DrasatorModbusIOTransportHandler : ModbusIOTransportHandlerBase
    {
        /// <summary>
        /// Created once in Init and handed to each fallback string command, so its log output goes
        /// to IOResultLogger.
        /// </summary>
        private LogMethodDelegate mLogMethodDelegate;
        public DrasatorModbusIOTransportHandler(IIOJobManager ioJobManager, KitLogger ioResultLogger,
                                           Kernel kernel, DeviceDriverType driverType, string namedPipeName, string uniqueName)
            : base (ioJobManager, ioResultLogger, kernel, driverType, namedPipeName, uniqueName)
        {
            Init ();
        }

        public DrasatorModbusIOTransportHandler (IIOJobManager ioJobManager, KitLogger ioResultLogger,
                                           Kernel kernel, IDriver driver)
            : base (ioJobManager, ioResultLogger, kernel, driver)
        {
            Init();
        }

        private void Init()
        {
            // No device id or serial number is passed, so an existing entry keeps its device
            // fields; a new entry uses device id 0 in Get1.
            DrasatorModbusEncryption.SetEncryptionSettings (mDriver, DeviceTypes.PumpMeter.Settings.A, DeviceTypes.PumpMeter.Settings.B, DeviceTypes.PumpMeter.Settings.S);
            mLogMethodDelegate = OnLogging;
        }

        public override string ProtocolName { get { return "DRASATOR Modbus Protocol"; } }

        protected override DeviceTableManager OnCreateDeviceTableManager ()
        {
            // The wrapper and the table manager share this handler's driver, logger and kernel.
            var lowLevelIOWrapper = new LowLevelIOWrapper (this, mDriver, IOResultLogger, IsLogEncrypted, mKernel);
            return new DeviceTableManagerStandardDrasatorModbus (ProtocolType, IOResultLogger, mKernel, lowLevelIOWrapper, mDriver);
        }

        /// <summary>
        /// The fallback runs only when the base returns UNKNOWN_COMMAND for a String data type, and
        /// only for a string parameter upload or a GET_PARAMETER_USING_ID request. Its response
        /// then replaces the original; in all other cases the base response is returned unchanged.
        /// </summary>
        protected override ProtocolResponseFrame OnTransmitJobToDevice (ProtocolRequestFrame protocolRequestFrame,
                                                                        RequestSettings requestSettings, ProtocolSettings protocolSettings)
        {
            var response = base.OnTransmitJobToDevice (protocolRequestFrame, requestSettings, protocolSettings);

            if (response.NackErrorCode == NACKErrorCode.UNKNOWN_COMMAND && requestSettings.ParameterDataType == ParameterDataType.String)
            {
                if (Commands.StringParameterDrasatorModbus.IsStringParameterUpload (protocolRequestFrame) ||
                    protocolRequestFrame.FunctionCode == (int)LevelControlLib.FunctionCodes.GET_PARAMETER_USING_ID)
                {
                    var stringPacketCommand = new StringParameterModbusCommand(mDriver);
                    stringPacketCommand.SetFunctionCodeServiceProtocol((int)LevelControlLib.FunctionCodes.STRING_PARAMETER);
                    stringPacketCommand.AssignLoggingDelegate(mLogMethodDelegate);
                    response = stringPacketCommand.Execute(protocolRequestFrame, requestSettings, protocolSettings);
                }
            }

           return response;
        }

        /// <summary>
        /// Keys are service-protocol command ids. Some classes are registered several times with
        /// different arguments, e.g. DeviceIdentificationModbusCommand with 130, 128 and 133.
        /// </summary>
        protected override void BuildCommandMappingtable ()
        {
            int commandId = 0;
            mCommandManager.AddCommand (commandId, new PingModbusCommand (mDriver));

            mCommandManager.AddCommand (73, new WriteSingleParameterDrasatorModbus (mDriver, IsLogEncrypted));
            mCommandManager.AddCommand (74, new ReadSingleParameterDrasatorModbus (mDriver, IsLogEncrypted));

            mCommandManager.AddCommand (78, new ExecuteFunctionDrasatorModbus (mDriver, IsLogEncrypted));
            mCommandManager.AddCommand (72, new ExecuteFunctionDrasatorModbus (mDriver, IsLogEncrypted));

            mCommandManager.AddCommand (75, new AcknowledgeAllFailuresDrasatorModbus (mDriver, DrasatorModbusRegister.AcknowledgeAllFailures, IsLogEncrypted));
            mCommandManager.AddCommand (130, new DeviceIdentificationModbusCommand (mDriver, 130));
            mCommandManager.AddCommand (10, new GetDeviceIdModbusCommand (mDriver));
            mCommandManager.AddCommand (14, new WriteSingleCoilModbusCommand (mDriver, ModbusCoilCommandId.Reset));
            mCommandManager.AddCommand (15, new GetProductIdModbusCommand (mDriver));
            mCommandManager.AddCommand (16, new GetSvnModbusCommand (mDriver));
            mCommandManager.AddCommand (17, new GetDeviceIdModbusCommand (mDriver));
            mCommandManager.AddCommand (61, new DeviceIdentificationModbusCommand (mDriver, 128));
            mCommandManager.AddCommand (77, new DeviceIdentificationModbusCommand (mDriver, 133));
            mCommandManager.AddCommand (23, new PutFixedBinFileModbusCommand (mDriver));
            mCommandManager.AddCommand (26, new FastDownloadFirmwareModbusCommand (mDriver));
            mCommandManager.AddCommand (306, new StringParameterDrasatorModbus (mDriver, IsLogEncrypted));
            // A single instance is registered under 30 and also passed to the commands for 31 and
            // 35, so they work with that same instance.
            var getNumberOfFailuresModbusCommand = new GetNumberOfFailuresLogModbusCommand (mDriver);
            mCommandManager.AddCommand (30, getNumberOfFailuresModbusCommand);
            mCommandManager.AddCommand (31, new GetFailureLogModbusCommand (mDriver, getNumberOfFailuresModbusCommand));
            mCommandManager.AddCommand (35, new GetFailureLogModbusCommand (mDriver, getNumberOfFailuresModbusCommand));
            // Shared the same way: 32 and 34 receive the instance registered under 33.
            var getActiveFailuresModbusCommand = new GetActiveFailuresModbusCommand (mDriver);
            mCommandManager.AddCommand (33, getActiveFailuresModbusCommand);
            mCommandManager.AddCommand (32, new GetFailureStateModbusCommand (mDriver, getActiveFailuresModbusCommand));
            mCommandManager.AddCommand (34, new GetFailureStateModbusCommand (mDriver, getActiveFailuresModbusCommand));
            // 301 and 302 receive the instance registered under 300.
            var getHistogramDimensionModbusCommand = new GetHistogramDimensionModbusCommand (Localization, mDriver);
            mCommandManager.AddCommand (300, getHistogramDimensionModbusCommand);
            mCommandManager.AddCommand (301, new GetHistogramBoundariesModbusCommand (mDriver, getHistogramDimensionModbusCommand));
            mCommandManager.AddCommand (302, new ReadHistogramDataModbusCommand (mDriver, getHistogramDimensionModbusCommand));
            mCommandManager.AddCommand (80, new WriteSingleCoilModbusCommand (mDriver, ModbusCoilCommandId.SaveParameters));
            mCommandManager.AddCommand (256, new AckCommand ());
            mCommandManager.AddCommand (257, new AckCommand ());
        }

        protected override IDriver OnCreateRS232Driver ()
        {
            // The cast throws if the base creates a driver of another type; parity is set after
            // the base has built it.
            var rs232Driver = (DRASATORDriver) base.OnCreateRS232Driver ();
            rs232Driver.Settings.Parity = System.IO.Ports.Parity.Even;
            return rs232Driver;
        }

        /// <summary>
        /// Virtual so a subclass can redirect logging; by default it forwards to the shared
        /// LogIOResult with this handler's IOResultLogger.
        /// </summary>
        protected virtual void OnLogging(LoggingCommandEventArgs e)
        {
            LevelControlLib.Communication.IOTransportHandler.LogIOResult(IOResultLogger, e);
        }
    }
}
