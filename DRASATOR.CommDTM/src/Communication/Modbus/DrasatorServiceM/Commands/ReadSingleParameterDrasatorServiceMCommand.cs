/*
 * Reads one parameter by its 16-bit internal id with function code 65 and sub-code 1. The request
 * is only the id. The reply has an 8-byte header and a body of variable length. The shared
 * DrasatorModbus helper extracts the typed value and is given the data-type position, the
 * encryption flag, the driver and UTF-8 for text. The list-read subclass reuses the request
 * builder, the constants and the error mapping.
 */
using System;
using DRASATOR.CommDTM.Communication.Modbus.DrasatorModbus.Commands;
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.Drivers;
using DRASATOR.DTMLib.Parameter;
using Ixmetia.ProtocolContract;

namespace DRASATOR.CommDTM.Communication.Modbus.DrasatorServiceM.Commands
{
    public class ReadSingleParameterDrasatorServiceMCommand : DrasatorServiceMCommand
    {
        /// <summary>
        /// Position in the response where the helper looks for the data type. It is protected so
        /// the list-read subclass passes the same position.
        /// </summary>
        protected const int DataTypeIndexInResponse = 6;

        public ReadSingleParameterDrasatorServiceMCommand(IDriver driver, bool encryptionActivated) : base(driver, encryptionActivated)
        {
        }

        protected override bool HasFixedResponseDataBodyLength
        {
            get{ return false; }
        }

        protected override byte FixedResponseDataBodyLength
        {
            get{ return 0; }
        }

        protected override int LengthResponseHeaders
        {
            get{ return 8; }
        }

        protected override byte FunctionCodeModbusProtocol
        {
            get { return 65; }
        }

        protected override bool HasRequestValueToEncrypt
        {
            get { return false; }
        }

        protected override byte SubCode
        {
            get { return 1; }
        }

        /// <summary>
        /// The caller's parameterDataType is passed to the helper along with the response frame.
        /// Value is filled only when the frame reports no error.
        /// </summary>
        public CommandResultDrasatorServiceM ReadParameter(int deviceNumber, UInt16 internalId, ParameterDataType parameterDataType, ProtocolSettings protocolSettings)
        {
            var requestData = CreateRequestData(internalId);
            var info = new RequestSettings
            {
                ExpectResponse = true,
                CrcCalculationMode = CRCEnum.Modbus
            };
            var responseFrame = Execute(deviceNumber: (byte)deviceNumber, requestData: requestData, requestSettings: info, protocolSettings: protocolSettings);
            var result = new CommandResultDrasatorServiceM
            {
                HdrInfo = responseFrame.CommandHeader,
                NACKErrorCode = GetMappedErrorCode(responseFrame.ModbusExceptionCode),
                Succeeded = !responseFrame.IsError
            };
            
            if(result.Succeeded)
            {
                result.Value = ReadSingleParameterDrasatorModbus.GetValueStringOfParameter(
                    responseFrame, 
                    parameterDataType, 
                    DataTypeIndexInResponse, 
                    EncryptionActivated, 
                    Driver, 
                    System.Text.Encoding.UTF8, 
                    Log);
            }
            
            return result;
        }
        
        /// <summary>
        /// Exception code 0x10 becomes ACCESS_DENIED, and every other code goes to the base
        /// mapping.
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
                default:
                    return base.GetMappedErrorCode(modbusExceptionType);
            }
        }

        /// <summary>
        /// Static so subclasses can build the same 2-byte body. IOFrame.AddValue writes the id and
        /// advances the index.
        /// </summary>
        protected static byte[] CreateRequestData(UInt16 internalId)
        {
            byte[] requestData = new byte[2];
            int requestDataIndex = 0;

            IOFrame.AddValue(requestData, ref requestDataIndex, internalId);
            return requestData;
        }
    }
}
