/*
 * Base for Service/M commands. It builds request frames from the inherited device address,
 * function code and sub code plus an optional device number, sends them through the
 * DrasatorServiceMSubCommand created in NewModbusSubCommand, and maps Modbus exception codes to
 * NACK error codes. Derived commands pass their own request bytes to Execute and get a
 * DrasatorServiceMResponseFrame back.
 */
namespace DRASATOR.CommDTM.Communication.Modbus.DrasatorServiceM
{
    public abstract class DrasatorServiceMCommand : DrasatorModbus.DrasatorModbusCommand
    {
        /// <summary>
        /// Set from the constructor argument and later through EncryptionActivated, as the device
        /// table manager does after identifying a device.
        /// </summary>
        private bool mEncryptionActivated;

        public bool EncryptionActivated
        {
            get { return mEncryptionActivated; }
            // The setter only stores the flag in this class's field.
            set
            {
                mEncryptionActivated = value;
            }
        }

        protected DrasatorServiceMCommand(DTMLib.Drivers.IDriver driver, bool encryptionActivated) : base(driver, encryptionActivated)
        {
            mEncryptionActivated = encryptionActivated;
            SetProtocolname("DRASATOR Service/M protocol");
        }

        protected DrasatorServiceMResponseFrame Execute(byte? deviceNumber, byte[] requestData, DTMLib.Communication.RequestSettings requestSettings, DTMLib.Communication.ProtocolSettings protocolSettings, System.Func<byte[], byte[]> receiveDataBodyDelegate = null)
        {
            DrasatorServiceMRequestFrame requestFrame = CreateRequestFrame(deviceNumber, requestData);

            // The sub command's result is cast to DrasatorServiceMResponseFrame; any other frame
            // type makes the cast throw InvalidCastException.
            return (DrasatorServiceMResponseFrame)mModbusSubCommand.Execute(requestFrame, requestSettings, protocolSettings, mIsLogEncrypted, receiveDataBodyDelegate);
        }

        public void SetProtocolname(string protocolName)
        {
            mModbusSubCommand.SetProtocolName(protocolName);
        }

        private DrasatorServiceMRequestFrame CreateRequestFrame(byte? deviceNumber, byte[] requestData)
        {
            return new DrasatorServiceMRequestFrame()
            {
                DeviceAddress = ModbusDeviceAddress,
                FunctionCode = FunctionCodeModbusProtocol,
                SubCode = SubCode,
                DeviceNumber = deviceNumber,
                RequestData = requestData
            };
        }

        protected override byte[] BuildRequestData(Ixmetia.ProtocolContract.ParameterDataType dataType, ushort parameterAddress, byte[] value)
        {
            // Returns an empty array; the request bytes reach the frame through Execute's
            // requestData argument instead.
            return new byte[] { };
        }

        protected override ModbusSubCommandBase NewModbusSubCommand(DTMLib.Drivers.IDriver driver)
        {
            // The driver must also be an IDriverTransaction, otherwise the cast throws
            // InvalidCastException.
            return new DrasatorServiceMSubCommand((DTMLib.Drivers.IDriverTransaction)driver, LengthResponseHeaders, mLogMessage, HasFixedResponseDataBodyLength, FixedResponseDataBodyLength);
        }

        protected override DTMLib.Communication.NACKErrorCode GetMappedErrorCode(byte modbusExceptionType)
        {
            // Codes 0x00, 0x02, 0x04, 0x13 and 0x14 all map to UNDEFINED. Any unlisted code
            // throws; for example, 0x07 gives the message 'No mapping for exception code '7'
            // defined'.
            switch (modbusExceptionType)
            {
                case 0x00:
                    return DTMLib.Communication.NACKErrorCode.UNDEFINED;
                case 0x06:
                    return DTMLib.Communication.NACKErrorCode.BUSY;
                case 0x01:
                    return DTMLib.Communication.NACKErrorCode.UNKNOWN_COMMAND;
                case 0x04:
                    return DTMLib.Communication.NACKErrorCode.UNDEFINED;
                case 0x03:
                    return DTMLib.Communication.NACKErrorCode.NOT_LOGGED_IN;
                case 0x02:
                    return DTMLib.Communication.NACKErrorCode.UNDEFINED;        // unmapped code that could be returned on write access to a DRASATOR controller
                case 0x10:
                    return DTMLib.Communication.NACKErrorCode.ACCESS_DENIED;
                case 0x14:
                    return DTMLib.Communication.NACKErrorCode.UNDEFINED;    // unmapped code that could be returned on read access to a DRASATOR controller
                case 0x13:
                    return DTMLib.Communication.NACKErrorCode.UNDEFINED;    // unmapped code that could be returned on access to a DRASATOR controller
                default:
                    throw new System.ArgumentOutOfRangeException("modbusExceptionType", string.Format("No mapping for exception code '{0:X}' defined", modbusExceptionType));
            }
        }
    }
}
