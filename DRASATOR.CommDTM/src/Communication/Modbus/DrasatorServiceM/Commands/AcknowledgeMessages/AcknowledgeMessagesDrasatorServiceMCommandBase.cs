/*
 * Shared base for the acknowledge commands: it fixes Modbus function code 0x64, an empty response
 * body and unencrypted request values, and leaves sub-code and header length to each subclass.
 * AcknowledgeSingleOrAllPendingMessages builds the optional request body and runs Execute with a
 * Modbus CRC, expecting a reply. It then turns the response frame into a result.
 */
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.Drivers;
using DRASATOR.DTMLib.Parameter;

namespace DRASATOR.CommDTM.Communication.Modbus.DrasatorServiceM.Commands.AcknowledgeMessages
{
    public abstract class AcknowledgeMessagesDrasatorServiceMCommandBase : DrasatorServiceMCommand
    {
        protected AcknowledgeMessagesDrasatorServiceMCommandBase(IDriver driver, bool isLogEncrypted)
            : base(driver, isLogEncrypted)
        {
        }

        protected override bool HasFixedResponseDataBodyLength => true;

        protected override byte FixedResponseDataBodyLength => 0;

        protected override byte FunctionCodeModbusProtocol => 0x64;

        protected override bool HasRequestValueToEncrypt => false;

        /// <summary>
        /// With failureId null the request carries no data bytes, and with a value it carries that
        /// id as two bytes. Succeeded is simply the inverse of the frame's error flag.
        /// </summary>
        public CommandResultDrasatorServiceM AcknowledgeSingleOrAllPendingMessages(int deviceNumber, ProtocolSettings protocolSettings, ushort? failureId = null)
        {
            byte[] requestData = null;
            
            if(failureId != null)
            {
                requestData = CreateRequestData(failureId.Value);
            }

            var info = new RequestSettings
            {
                ExpectResponse = true,
                CrcCalculationMode = CRCEnum.Modbus
            };
            var responseFrame = Execute(deviceNumber: (byte)deviceNumber, requestData: requestData, requestSettings: info, protocolSettings: protocolSettings);

            return new CommandResultDrasatorServiceM
            {
                HdrInfo = responseFrame.CommandHeader,
                NACKErrorCode = GetMappedErrorCode(responseFrame.ModbusExceptionCode),
                Succeeded = !responseFrame.IsError
            };
        }
        /// <summary>
        /// The id is written by IOFrame.AddValue, which fills the two-byte buffer from index 0 and
        /// advances the index past it.
        /// </summary>
        private byte[] CreateRequestData(ushort failureId)
        {
            var requestData = new byte[2];
            var requestDataIndex = 0;

            IOFrame.AddValue(requestData, ref requestDataIndex, failureId);
            return requestData;
        }
    }
}
