/*
 * Reads each parameter of an upload command from the device's holding registers and writes the
 * decoded text back into that parameter. The constructor wraps the driver in a
 * RegisterModbusSubCommand that logs through the delegate the transport handler supplies.
 * ExecuteInternal then, for each parameter, builds Modbus request settings, reads the server guard
 * time from the instance data set and sends the read. It either stores the value or adds a NACK
 * error to the command. A failed parameter does not stop the loop, and a command that is not an
 * UploadParameter is ignored.
 */
using DRASATOR.CommDTM.PumpControl.Communication.ModbusCommands;
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.Drivers;
using DRASATOR.LevelControlLib.Communication;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.ProtocolContract;
using DRASATOR.DTMLib.Engine;
using Parameter = Ixmetia.DTMKit.DeviceDescription.Parameter;


namespace DRASATOR.CommDTM.Communication.Modbus.Calio.HighLevel.Executer
{
    /// <summary>
    /// Reads each upload parameter from holding registers and stores the result as a value string.
    /// </summary>
    public class UploadExecuterCalio : HighLevelCommandExecuter
    {
        private readonly RegisterModbusSubCommand mRegisterModbusSubCommand;
        /// <summary>
        /// Used only for the guard-time lookup in ExecuteInternal.
        /// </summary>
        private readonly DRASATOR.DTMLib.Drivers.Parameters mParametersHandler;

        public UploadExecuterCalio(DRASATOR.DTMLib.Engine.Kernel kernel, IDriver driver, LogMethodDelegate logMethodDelegate)
            : base(kernel)
        {
            mParametersHandler = kernel.Configuration.Parameters as DRASATOR.DTMLib.Drivers.Parameters;
            // The driver is used through its IDriverTransaction interface, and each executer has
            // its own StringBuilder.
            mRegisterModbusSubCommand = new RegisterModbusSubCommand(driver as IDriverTransaction, new System.Text.StringBuilder());
            mRegisterModbusSubCommand.AssignLoggingDelegate(logMethodDelegate);
        }

        protected override void ExecuteInternal(Command highLevelCommand, ProtocolSettings protocolSettings)
        {
            UploadParameter upParam = highLevelCommand as UploadParameter;

            if (upParam != null)
            {
                foreach (var param in upParam.UploadParameters)
                {
                    // The mapped type goes into the request settings, so the register read and the
                    // later decoding both use the 16-bit type, not the parameter's own type.
                    var paramDataType16Bit = Map32BitIntegerDataTypeToIts16BitEquivalent(param.ParameterDataType);
                    RequestSettings requestSettings = new RequestSettings(true, CRCEnum.Modbus, param.MapToVariable, paramDataType16Bit);

                    // The server guard time comes from group 0 and slot 4, and is read for every
                    // parameter.
                    Parameter serverGuardTime = mParametersHandler.Manager.GetParameter(0x00000000, 0x00000004);
                    var serverGuardTimeValue = mParametersHandler.Manager.InstanceDataSet.Read(serverGuardTime);

                    // The register address is the parameter's InternalId cast to ushort, and the
                    // guard time's display text must parse as a ushort.
                    var response = mRegisterModbusSubCommand.ReadHoldingRegisterValue(requestSettings, protocolSettings, ushort.Parse(serverGuardTimeValue.DisplayValue), (ushort)param.InternalId);

                    // A null response body is recorded as a protocol-layer error. The parameter
                    // keeps its previous value.
                    if (response.ResponseDataBody != null)
                    {
                        // The decoding uses requestSettings.ParameterDataType, the mapped 16-bit
                        // type.
                        param.Value = RegisterModbusSubCommand.GetValueStringOfParameter(response.ResponseDataBody, requestSettings.ParameterDataType);
                    }
                    else
                    {
                        Error errCode = CreateErrorParameter("No response data received for 'ReadHoldingRegister()'.", param);
                        errCode.ErrorCode = Error.ErrorCodes.NACK;
                        upParam.Errors.Add(errCode);
                    }
                }
            }
        }
    }
}
