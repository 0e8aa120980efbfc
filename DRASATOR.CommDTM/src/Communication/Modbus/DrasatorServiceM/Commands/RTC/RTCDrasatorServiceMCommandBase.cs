/*
 * Shared base for reading and writing the device clock as a 32-bit value over function code 0x64,
 * with a 4-byte response header and a fixed response body length set by each subclass. Both public
 * methods go through ExecuteRTCDrasatorServiceMCommand and then map the frame with the shared
 * result builder. That method sends no request data for a read and four value bytes for a write.
 * Only the read decodes a value.
 */
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.Drivers;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.ProtocolContract;

namespace DRASATOR.CommDTM.Communication.Modbus.DrasatorServiceM.Commands.RTC
{
    public abstract class RTCDrasatorServiceMCommandBase : DrasatorServiceMCommand
    {
        protected RTCDrasatorServiceMCommandBase(IDriver driver, bool isLogEncrypted) : base(driver, isLogEncrypted)
        {
        }

        protected override bool HasRequestValueToEncrypt => false;

        protected override bool HasFixedResponseDataBodyLength => true;

        protected override int LengthResponseHeaders => 4;

        protected override byte FunctionCodeModbusProtocol => 0x64;

        /// <summary>
        /// On success the four body bytes are decoded as UInt32 and returned in Value as a decimal
        /// string. On failure Value is not set here.
        /// </summary>
        public CommandResultDrasatorServiceM ReadDataAndTime(int deviceNumber, ProtocolSettings protocolSettings)
        {
            var responseFrame = ExecuteRTCDrasatorServiceMCommand(deviceNumber, protocolSettings);
            var commandResult = CommandResultDrasatorServiceM(responseFrame);

            if (commandResult.Succeeded)
            {
                // The response has 4 bytes, which represent the datetime value.
                // That value has to be translated into an uint value with the help of the UInt32CustomParameter.
                var responseData = (byte[])responseFrame.ResponseDataBody.Clone();
                // Decoding a clone keeps the helper from working on the frame's own response body
                // array.
                commandResult.Value = System.Convert.ToString(ParameterDataTypeUtil.GetNumeralValueFromLittleEndianBytes(responseData, ParameterDataType.UInt32));
            }

            return commandResult;
        }

        public CommandResultDrasatorServiceM WriteDataAndTime(int deviceNumber, ProtocolSettings protocolSettings, uint dateTimeValue)
        {
            var responseFrame = ExecuteRTCDrasatorServiceMCommand(deviceNumber, protocolSettings, dateTimeValue);
            return CommandResultDrasatorServiceM(responseFrame);
        }

        /// <summary>
        /// A null dateTimeValue is what makes this a read, because no request body is then sent.
        /// </summary>
        private DrasatorServiceMResponseFrame ExecuteRTCDrasatorServiceMCommand(int deviceNumber, ProtocolSettings protocolSettings, uint? dateTimeValue = null)
        {
            byte[] requestData = null;

            if (dateTimeValue.HasValue)
            {
                requestData = CreateRequestData(dateTimeValue.Value);
            }

            var info = new RequestSettings
            {
                ExpectResponse = true,
                CrcCalculationMode = CRCEnum.Modbus
            };
            return Execute(deviceNumber: (byte)deviceNumber, requestData: requestData, requestSettings: info, protocolSettings: protocolSettings);
        }

        /// <summary>
        /// Least significant byte first, so 0x12345678 becomes 78 56 34 12.
        /// </summary>
        private byte[] CreateRequestData(uint dateTimeValue)
        {
            var requestData = new byte[4];

            int index = 0;
            requestData[index++] = (byte)(dateTimeValue & 0x000000ff);
            requestData[index++] = (byte)((dateTimeValue & 0x0000ff00) >> 8);
            requestData[index++] = (byte)((dateTimeValue & 0x00ff0000) >> 16);
            requestData[index] = (byte)((dateTimeValue & 0xff000000) >> 24);

            return requestData;
        }

        /// <summary>
        /// Shared by read and write, so both report header, mapped NACK code and success the same
        /// way.
        /// </summary>
        private CommandResultDrasatorServiceM CommandResultDrasatorServiceM(DrasatorServiceMResponseFrame responseFrame)
        {
            return new CommandResultDrasatorServiceM
            {
                HdrInfo = responseFrame.CommandHeader,
                NACKErrorCode = GetMappedErrorCode(responseFrame.ModbusExceptionCode),
                Succeeded = !responseFrame.IsError
            };
        }
    }
}
