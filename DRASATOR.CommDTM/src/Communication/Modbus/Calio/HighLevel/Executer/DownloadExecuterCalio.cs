/*
 * Writes each parameter of a download command to a Calio device with a Modbus
 * WriteMultipleRegisters request, using the parameter's internal id as register address and a
 * server guard time read from the configuration. An unacknowledged request adds a NACK error to
 * the command and the loop goes on with the next parameter.
 */
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.Drivers;
using DRASATOR.LevelControlLib.Communication;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.ProtocolContract;
using DRASATOR.CommDTM.PumpControl.Communication.ModbusCommands;
using DRASATOR.DTMLib.Engine;
using Parameter = Ixmetia.DTMKit.DeviceDescription.Parameter;
using Parameters = Ixmetia.DTMKit.DeviceDescription.Parameters;

namespace DRASATOR.CommDTM.Communication.Modbus.Calio.HighLevel.Executer
{
    public class DownloadExecuterCalio : HighLevelCommandExecuter
    {
        private readonly RegisterModbusSubCommand mRegisterModbusSubCommand;
        private readonly Parameters mParametersHandler;

        public DownloadExecuterCalio(DRASATOR.DTMLib.Engine.Kernel kernel, IDriver driver, LogMethodDelegate logMethodDelegate)
            : base(kernel)
        {
            mParametersHandler = kernel.Configuration.Parameters as Parameters;
            // One sub-command, built on the driver's transaction interface, serves every write of
            // this executer and logs through the delegate given here.
            mRegisterModbusSubCommand = new RegisterModbusSubCommand(driver as IDriverTransaction, new System.Text.StringBuilder());
            mRegisterModbusSubCommand.AssignLoggingDelegate(logMethodDelegate);
        }

        protected override void ExecuteInternal(Command highLevelCommand, ProtocolSettings protocolSettings)
        {
            // Any other command type falls through without action.
            DownloadParameter downParam = highLevelCommand as DownloadParameter;

            if (downParam != null)
            {
                foreach (var param in downParam.DownloadParameters)
                {
                    // Requests use the 16-bit equivalent of 32-bit integer types, together with
                    // the Modbus CRC and the parameter's variable mapping.
                    var paramDataType16Bit = Map32BitIntegerDataTypeToIts16BitEquivalent(param.ParameterDataType);
                    RequestSettings requestSettings = new RequestSettings(true, CRCEnum.Modbus, param.MapToVariable, paramDataType16Bit);

                    // The guard time is read anew for every parameter and parsed as a ushort, so a
                    // non-numeric value or one above 65535 makes ushort.Parse throw.
                    Parameter serverGuardTime = mParametersHandler.Manager.GetParameter(0x00000000, 0x00000004);
                    var serverGuardTimeValue = mParametersHandler.Manager.InstanceDataSet.Read(serverGuardTime);

                    if (!mRegisterModbusSubCommand.WriteMultipleRegisters(requestSettings, protocolSettings, ushort.Parse(serverGuardTimeValue.DisplayValue), (ushort)param.InternalId, param.Value).IsAcknowledge)
                    {
                        Error errCode = CreateErrorParameter("No acknowledgement received for 'WriteMultipleRegisters()'.", param);
                        errCode.ErrorCode = Error.ErrorCodes.NACK;
                        downParam.Errors.Add(errCode);
                    }
                }
            }
        }
    }
}
