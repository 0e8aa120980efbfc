/*
 * Writes one parameter by its 16-bit internal id using function code 66 and sub-code 1, expecting
 * a 4-byte header and a 2-byte response body. WriteParameter converts the string value to bytes by
 * data type. CreateRequestData optionally encrypts those bytes, checks the size and lays out the
 * request, and Execute sends it with a Modbus CRC. The list-write subclass reuses
 * CreateRequestData and the error mapping with its own value bytes.
 */
using System;
using DRASATOR.CommDTM.Communication.Modbus.DrasatorModbus;
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.Drivers;
using DRASATOR.DTMLib.Parameter;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.ProtocolContract;

namespace DRASATOR.CommDTM.Communication.Modbus.DrasatorServiceM.Commands
{
    public class WriteSingleParameterDrasatorServiceMCommand : DrasatorServiceMCommand
    {
        /// <summary>
        /// Upper bound on the value bytes after encryption. It also keeps the length within the
        /// single length byte.
        /// </summary>
        protected const int MaxValueLength = 247;
        
        public WriteSingleParameterDrasatorServiceMCommand(IDriver driver, bool encryptionActivated) : base(driver, encryptionActivated)
        {
        }

        protected override bool HasFixedResponseDataBodyLength
        {
            get{ return true; }
        }

        protected override byte FixedResponseDataBodyLength
        {
            get{ return 2; }
        }

        protected override int LengthResponseHeaders
        {
            get{ return 4; }
        }

        protected override byte FunctionCodeModbusProtocol
        {
            get { return 66; }
        }

        protected override bool HasRequestValueToEncrypt
        {
            get { return true; }
        }

        protected override byte SubCode
        {
            get { return 1; }
        }

        /// <summary>
        /// Value is always null in the result, and only success, header and mapped NACK code are
        /// reported.
        /// </summary>
        public CommandResultDrasatorServiceM WriteParameter(int deviceNumber, UInt16 internalId, String valueAsString, ParameterDataType parameterDataType, ProtocolSettings protocolSettings)
        {
            var requestData = CreateRequestData(parameterDataType, internalId, DrasatorModbusCommand.GetBytesForValue(valueAsString, parameterDataType));
            var info = new RequestSettings
            {
                ExpectResponse = true,
                CrcCalculationMode = CRCEnum.Modbus
            };
            
            var responseFrame = Execute(deviceNumber: (byte) deviceNumber, requestData: requestData, requestSettings: info, protocolSettings: protocolSettings);

            return new CommandResultDrasatorServiceM
            {
                HdrInfo = responseFrame.CommandHeader,
                NACKErrorCode = GetMappedErrorCode(responseFrame.ModbusExceptionCode),
                Succeeded = !responseFrame.IsError,
                Value = null
            };
        }
        
        protected byte[] CreateRequestData(ParameterDataType dataType, UInt16 internalId, byte[] valueAsBytes)
        {
            // Encryption runs before the size check, so the limit applies to the bytes actually
            // sent.
            if(EncryptionActivated)
            {
                valueAsBytes = DrasatorModbusEncryption.EncryptValue(Driver, valueAsBytes);
            }

            // A null or too-long value throws before anything is sent, with the internal id in hex
            // in the message.
            if (valueAsBytes == null || valueAsBytes.Length > MaxValueLength)
            {
                throw new Exception($"The value of parameter '{internalId.ToString("X")}' exceeds the allowed limit for command 'Write root menu parameter'.");
            }

            // Layout is a 2-byte id, 1 data-type byte, 1 length byte, then the value, so a 3-byte
            // value gives a 7-byte request.
            var requestData = new byte[4 + valueAsBytes.Length];
            var requestDataIndex = 0;

            IOFrame.AddValue(requestData, ref requestDataIndex, internalId);
            requestData[requestDataIndex++] = (byte)dataType;
            requestData[requestDataIndex++] = (byte)(valueAsBytes.Length);

            CommandHelpers.AssignValueToRequestData(requestData, requestDataIndex, valueAsBytes);
            
            return requestData;
        }

        /// <summary>
        /// 0x10 maps to ACCESS_DENIED, 0x11 and 0x12 both map to NOT_LOGGED_IN, and the rest go to
        /// the base mapping.
        /// </summary>
        protected override NACKErrorCode GetMappedErrorCode(byte modbusExceptionType)
        {
            /* not documented in DRASATOR service manual: 
             *  - 0x10 ->   Opmode error - parameter not available in this device mode
             */
            
            switch (modbusExceptionType)
            {

                case 0x10:
                    return NACKErrorCode.ACCESS_DENIED;
                case 0x11:
                    return NACKErrorCode.NOT_LOGGED_IN;
                case 0x12:
                    return NACKErrorCode.NOT_LOGGED_IN;
                default:
                    return base.GetMappedErrorCode(modbusExceptionType);
            }
        }
    }
}
