/*
 * Defines a Modbus command with function code 0x41 and sub-code 0x01, supplying the framing values
 * that the DrasatorServiceMCommand base class reads. The request carries only a parameter address.
 * The response has a seven-byte header and a body whose length is not fixed. No request value is
 * encrypted.
 */
using DRASATOR.DTMLib.Drivers;
using DRASATOR.DTMLib.Parameter;
using Ixmetia.ProtocolContract;

namespace DRASATOR.CommDTM.Communication.Modbus.DrasatorServiceM
{
    public class ReadDeviceIdentificationDrasatorServiceMCommand : DrasatorServiceMCommand
    {
        private const int DataTypeIndexInResponse = 5;
        public ReadDeviceIdentificationDrasatorServiceMCommand(IDriver driver, bool isLogEncrypted) : base(driver, isLogEncrypted) { }

        protected override bool HasFixedResponseDataBodyLength
        {
            get { return false; }
        }

        protected override byte FixedResponseDataBodyLength
        {
            get { return 0; }
        }

        protected override int LengthResponseHeaders
        {
            get { return 7; }
        }

        protected override byte FunctionCodeModbusProtocol
        {
            get { return 0x41; }
        }

        protected override bool HasRequestValueToEncrypt
        {
            get { return false; }
        }
        
        protected override byte SubCode
        {
            get { return 0x01; }
        }

        /// <summary>
        /// The dataType and value arguments are ignored.
        /// </summary>
        protected override byte[] BuildRequestData(ParameterDataType dataType, ushort parameterAddress, byte[] value)
        {
            // Two bytes are exactly the size of the ushort address, the only thing written here.
            var requestData = new byte[2];
            var posData = 0;
            // The ref position starts at 0, so for an address such as 0x0102 both bytes of the
            // buffer are filled.
            IOFrame.AddValue(requestData, ref posData, parameterAddress);
            return requestData;
        }
    }
}
