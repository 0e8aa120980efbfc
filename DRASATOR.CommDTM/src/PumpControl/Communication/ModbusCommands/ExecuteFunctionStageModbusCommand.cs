/*
 * Routes a parameter write by service function code and target address. Under 0x48, two address
 * pairs trigger single-coil writes, an Identification data type reads a device identification
 * object, and any other address is written as UInt16 value 0 through the inherited parameter
 * write. Under 0x4E, the address is written with the value taken from the request. Failures other
 * than NotAllBytesReceivedException are wrapped in ProtocolCommandException. Logging and the
 * service function code are forwarded to the owned helper commands.
 */
using System;
using DRASATOR.CommDTM.Communication.Modbus;
using DRASATOR.CommDTM.PumpControl.Communication.ModbusCommands;
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.Communication.Modbus;
using DRASATOR.DTMLib.Drivers;
using DRASATOR.LevelControlLib.Communication;

namespace DRASATOR.CommDTM.PumpControl.Communication.ModbusCommands
{
    public class ExecuteFunctionStageModbusCommand : PutParameterUsingIdModbusCommand
    {
        /// <summary>
        /// Helper commands are created once per instance and reused on every execution.
        /// </summary>
        private ReadDeviceIdentificationSubCommand mReadDeviceIdentificationSubCommand;
        private WriteSingleCoilModbusCommand mClearHistoryCommand;
        private WriteSingleCoilModbusCommand mAcknowledgeAllFailuresCommand;

        /// <summary>
        /// The driver must also implement IDriverTransaction for the identification helper.
        /// </summary>
        public ExecuteFunctionStageModbusCommand(IDriver driver) : base(driver)
        {
            mReadDeviceIdentificationSubCommand = new ReadDeviceIdentificationSubCommand((IDriverTransaction)driver, mLogMessage);
            mClearHistoryCommand = new WriteSingleCoilModbusCommand(driver, ModbusCoilCommandId.ClearHistory);
            mAcknowledgeAllFailuresCommand = new WriteSingleCoilModbusCommand(driver, ModbusCoilCommandId.AcknowledgeAllFailures);
        }

        protected override ProtocolResponseFrame OnExecute(ProtocolRequestFrame protocolRequestFrame, RequestSettings requestSettings, ProtocolSettings protocolSettings)
        {
            try
            {
                int functionCodeService = GetFunctionCodeServiceProtocol();
                // Parsed before branching, so every path uses the same address.
                uint address = CommandHelpers.GetAddressFromRequestData(protocolRequestFrame.Data);
                switch (functionCodeService)
                {
                    case 0x48:
                        // Each address is compared in its full 32-bit form here, before the UInt16
                        // truncation used further down.
                        if(address == 0x00010004 || address == 0x00008004 )
                        {
                            return ExecuteClearHistoryCommand(protocolRequestFrame, requestSettings, protocolSettings);
                        }
                        else if(address == 0x00010003 || address == 0x00008003)
                        {
                            return ExecuteAcknowledgeAllFailuresCommand(protocolRequestFrame, requestSettings, protocolSettings);
                        }
                        else if (requestSettings.ParameterDataType == Ixmetia.ProtocolContract.ParameterDataType.Identification)
                        {
                            return ReadDeviceIdentificationParameter((ushort)address, requestSettings, protocolSettings);
                        }

                        // The fallback forces UInt16 and rewrites Data as "address;0;". The cast
                        // keeps only the low 16 bits, e.g. 0x00010005 is written as 5.
                        requestSettings.ParameterDataType = Ixmetia.ProtocolContract.ParameterDataType.UInt16;
                        protocolRequestFrame.Data = string.Format("{0};{1};", (UInt16)address, (UInt16)0);
                        return base.OnExecute(protocolRequestFrame, requestSettings, protocolSettings);
                    case 0x4E:
                        // The address gets the same low-16-bit truncation as in the fallback
                        // above.
                        return ExecuteExecuteFunctionStageCommand(protocolRequestFrame, (UInt16)address, requestSettings,  protocolSettings);
                    default:
                        throw new Exception(string.Format("Functioncode '{0}' not possible for PutParameterUsingId.", functionCodeService));
                }
            }
            catch (NotAllBytesReceivedException)
            {
                // Rethrown unchanged so callers can tell incomplete reception apart from other
                // command failures.
                throw;
            }
            catch (Exception ex)
            {
                // Any other failure, including an unknown function code, is wrapped with this
                // command as context and the original as the inner exception.
                throw new ProtocolCommandException(ex.Message, this, ex);
            }
        }

        /// <summary>
        /// Overwrites ParameterDataType and Data on the caller's objects, so the inherited write
        /// sends "address;value;" typed as UInt16.
        /// </summary>
        private ProtocolResponseFrame ExecuteExecuteFunctionStageCommand(ProtocolRequestFrame protocolRequestFrame, ushort address, RequestSettings requestSettings, ProtocolSettings protocolSettings)
        {
            requestSettings.ParameterDataType = Ixmetia.ProtocolContract.ParameterDataType.UInt16;

            string valueOfParameter = CommandHelpers.GetValueFromRequestData(protocolRequestFrame.Data);

            protocolRequestFrame.Data = string.Format("{0};{1};", address, valueOfParameter);
            return base.OnExecute(protocolRequestFrame, requestSettings, protocolSettings);
        }


        private ProtocolResponseFrame ExecuteAcknowledgeAllFailuresCommand(ProtocolRequestFrame protocolRequestFrame, RequestSettings requestSettings, ProtocolSettings protocolSettings)
        {
            return ExecuteWriteSingleCoilCommand(mAcknowledgeAllFailuresCommand, protocolRequestFrame, requestSettings, protocolSettings);
        }

        private ProtocolResponseFrame ExecuteClearHistoryCommand(ProtocolRequestFrame protocolRequestFrame, RequestSettings requestSettings, ProtocolSettings protocolSettings)
        {
            return ExecuteWriteSingleCoilCommand(mClearHistoryCommand, protocolRequestFrame, requestSettings, protocolSettings);
        }

        /// <summary>
        /// The coil command runs with new settings built from true and the caller's CRC mode only.
        /// The caller's ParameterDataType and other settings are not passed on.
        /// </summary>
        private ProtocolResponseFrame ExecuteWriteSingleCoilCommand(WriteSingleCoilModbusCommand command, ProtocolRequestFrame protocolRequestFrame, RequestSettings requestSettings, ProtocolSettings protocolSettings)
        {
            RequestSettings newRequestSettings =
           new RequestSettings(true, requestSettings.CrcCalculationMode);
            return command.Execute(protocolRequestFrame, newRequestSettings, protocolSettings);
        }

        /// <summary>
        /// Builds the response locally with Address 1 and this command's service function code.
        /// Data is "address;text", with the identification string decoded as UTF-8 and no trailing
        /// ';', unlike the write frames.
        /// </summary>
        private ProtocolResponseFrame ReadDeviceIdentificationParameter(ushort address, RequestSettings requestSettings, ProtocolSettings protocolSettings)
        {
            ProtocolResponseFrame protocolResponse = new ProtocolResponseFrame();
            protocolResponse.Address = 1;
            protocolResponse.FunctionCode = GetFunctionCodeServiceProtocol();

            DeviceIdentificationCode deviceIdentificationCode = GetDeviceIdentificationCode(address);
            CustomerModbusResponseFrame modbusResponse = mReadDeviceIdentificationSubCommand.ReadDeviceIdentifictionInformation(requestSettings, protocolSettings, (byte)deviceIdentificationCode);
            if (modbusResponse.ResponseDataBody == null)
            {
                throw new Exception("No response data received for ReadDeviceIdentifiction.");
            }
            string valueFromResponse = System.Text.Encoding.UTF8.GetString(modbusResponse.ResponseDataBody);
            protocolResponse.Data = string.Format("{0};{1}", address, valueFromResponse);
            return protocolResponse;
        }

        /// <summary>
        /// Uses the first byte of BitConverter output, which is the low byte on little-endian
        /// machines, e.g. address 0x0102 gives code 0x02; the high byte is dropped.
        /// </summary>
        private DeviceIdentificationCode GetDeviceIdentificationCode(ushort address)
        {
            byte[] addressBytes = BitConverter.GetBytes(address);
            return (DeviceIdentificationCode)addressBytes[0];
        }

        /// <summary>
        /// Keeps the base logging and hands the same delegate to all three helpers.
        /// </summary>
        protected override void OnAssigningLoggingDelegate(LogMethodDelegate logMethodDelegate)
        {
            base.OnAssigningLoggingDelegate(logMethodDelegate);
            mReadDeviceIdentificationSubCommand.AssignLoggingDelegate(logMethodDelegate);
            mClearHistoryCommand.AssignLoggingDelegate(logMethodDelegate);
            mAcknowledgeAllFailuresCommand.AssignLoggingDelegate(logMethodDelegate);
        }

        /// <summary>
        /// The coil commands take over this command's service function code.
        /// </summary>
        protected override void OnSettingFunctionCodeServiceProtocol(int functionCode)
        {
            base.OnSettingFunctionCodeServiceProtocol(functionCode);
            mClearHistoryCommand.SetFunctionCodeServiceProtocol(functionCode);
            mAcknowledgeAllFailuresCommand.SetFunctionCodeServiceProtocol(functionCode);
        }
    }
}
