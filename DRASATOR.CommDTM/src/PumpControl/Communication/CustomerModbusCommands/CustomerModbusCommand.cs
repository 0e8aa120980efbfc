/*
 * Adapts the generic Modbus command base to a customer protocol variant whose responses start with
 * a 3-byte header and have a body of varying length. Request conversion builds a customer frame
 * with a fixed device address and the command's function code, then passes it to the subclass hook
 * OnConvertToModbusProtocolRequest to fill in the rest. Sub-commands run over the driver viewed as
 * a transaction and share this command's log buffer and response-length settings. Modbus exception
 * codes from the device are turned into text for messages and into service-protocol NACK codes.
 */
using DRASATOR.CommDTM.Communication.Modbus;
using DRASATOR.CommDTM.PumpControl.Communication.ModbusCommands;
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.Communication.Modbus;
using DRASATOR.DTMLib.Drivers;

namespace DRASATOR.CommDTM.PumpControl.Communication.CustomerModbusCommands
{
    public abstract class CustomerModbusCommand : ModbusCommandBase
    {
        protected override bool HasFixedResponseDataBodyLength => false;

        protected override byte FixedResponseDataBodyLength => 0;

        /// <summary>
        /// Three header bytes come before the response data body.
        /// </summary>
        protected override int LengthResponseHeaders => 3;

        protected CustomerModbusCommand(IDriver driver) : base(driver, true) { }

        #region Methods

        protected override ModbusSubCommandBase NewModbusSubCommand(IDriver driver)
        {
            // The driver must also implement IDriverTransaction, or this cast throws
            // InvalidCastException.
            return new CustomerModbusSubCommand((IDriverTransaction)driver, mLogMessage, LengthResponseHeaders,
                                        HasFixedResponseDataBodyLength, FixedResponseDataBodyLength);
        }

        protected override ModbusRequestFrameBase ConvertToModbusProtocolRequest(
      ProtocolRequestFrame protocolRequestFrame, RequestSettings requestSettings, ProtocolSettings protocolSettings)
        {
            CustomerModbusRequestFrame modbusRequestFrame = new CustomerModbusRequestFrame();
            // Every request is sent to this fixed address, whatever the request or protocol
            // settings hold.
            modbusRequestFrame.DeviceAddress = 0xF7;
            modbusRequestFrame.FunctionCode = this.FunctionCodeModbusProtocol;
            // The address and function code are set before the subclass hook runs, so subclasses
            // only need to add their request data.
            OnConvertToModbusProtocolRequest(protocolRequestFrame, requestSettings, modbusRequestFrame);
            return modbusRequestFrame;
        }

        protected override string GetModbusErrorCodeDescription(byte modbusExceptionCode)
        {
            // Only the listed codes are rendered as enum names. For example, 7 or 9 falls to the
            // default and yields "Unknown Exception".
            switch (modbusExceptionCode)
            {
                case 0:
                case 1:
                case 2:
                case 3:
                case 4:
                case 5:
                case 6:
                case 8:
                case 10:
                case 11:
                case 0xFF:
                    return ((ModbusExceptionType)modbusExceptionCode).ToString();
                default:
                    return "Unknown Exception";
            }
        }

        protected override NACKErrorCode GetMappedErrorCode(byte modbusExceptionType)
        {
            // Only five exception types have a NACK equivalent. For example, a gateway target that
            // failed to respond is reported as TIMEOUT.
            switch (modbusExceptionType)
            {
                case (byte)ModbusExceptionType.SlaveDeviceBusy:
                    return NACKErrorCode.BUSY;
                case (byte)ModbusExceptionType.IllegalFunction:
                    return NACKErrorCode.UNKNOWN_COMMAND;
                case (byte)ModbusExceptionType.IllegalDataValue:
                    return NACKErrorCode.PARAM_OUT_OF_RANGE;
                case (byte)ModbusExceptionType.IllegalDataAddress:
                    return NACKErrorCode.ID_NOT_FOUND;
                case (byte)ModbusExceptionType.GatewayTargetDeviceFailedToRespond:
                    return NACKErrorCode.TIMEOUT;
                // Codes without a mapping are logged and reported as UNDEFINED, including codes that
                // do have a description above.
                default:
                    string errorString = string.Format("Cannot map modbus exception code '{0}' to serviceprotocol NACK error code.", modbusExceptionType);
                    mLogMessage.Append(errorString);
                    return NACKErrorCode.UNDEFINED;
            }
        }

        #endregion



    }
}
