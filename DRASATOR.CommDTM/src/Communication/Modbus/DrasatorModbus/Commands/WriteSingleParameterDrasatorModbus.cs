/*
 * Writes one device parameter with Modbus function code 0x42. HasRequestValueToEncrypt is true,
 * and BuildRequestData frames the value it receives as follows: the parameter address, a data-type
 * byte, a one-byte length, then the value bytes. A null value, or one longer than MaxValueLength,
 * throws before any frame is built. Replies have a fixed two-byte body. Every exception code
 * specific to this command maps to PARAM_OUT_OF_RANGE and is described by its enum name.
 */
using DRASATOR.CommDTM.Communication.Modbus.DrasatorModbus.ExceptionCodes;
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.Communication.Modbus;
using DRASATOR.DTMLib.Drivers;
using DRASATOR.DTMLib.Parameter;
using Ixmetia.ProtocolContract;

namespace DRASATOR.CommDTM.Communication.Modbus.DrasatorModbus.Commands
{
    public class WriteSingleParameterDrasatorModbus : DrasatorModbusCommand
    {
        /// <summary>
        /// The limit also keeps the length within the single byte that BuildRequestData writes
        /// before the value.
        /// </summary>
        private const int MaxValueLength = 247; // according to the DRASATOR DB (KSBb_common_v3p.doc Page 65 in German)

        protected override bool HasFixedResponseDataBodyLength
        {
            get
            {
                return true;
            }
        }

        protected override byte FixedResponseDataBodyLength
        {
            get
            {
                return 2;
            }
        }

        protected override int LengthResponseHeaders
        {
            get
            {
                return 3;
            }
        }

        public WriteSingleParameterDrasatorModbus(IDriver driver, bool isLogEncrypted)
            : base(driver, isLogEncrypted)
        {
        }

        protected override byte FunctionCodeModbusProtocol
        {
            get
            {
                return 0x42;
            }
        }

        protected override bool HasRequestValueToEncrypt
        {
            get
            {
                return true;
            }
        }

        protected override byte SubCode
        {
            get
            {
                return 0x01;
            }
        }

        protected override byte[] BuildRequestData(ParameterDataType dataType, ushort parameterAddress, byte[] encryptedValue)
        {
            // An empty array is not rejected; it yields a length byte of 0 and no value bytes.
            if (encryptedValue == null || encryptedValue.Length > MaxValueLength)
            {
                throw new System.Exception(string.Format("The value of parameter '{0}' exceeds the allowed limit for command 'Write single parameter'.", parameterAddress.ToString("x")));
            }

            // The size grows with the value: a 4-byte value adds 4 bytes to the fixed header,
            // protocol-information, address and length fields.
            byte[] requestData = new byte[DrasatorModbusConstants.RequestDataHeaderLength + DrasatorModbusConstants.RequestDataProtocolInformationLength + DrasatorModbusConstants.RequestDataAddressLength + DrasatorModbusConstants.RequestDataLengthLength + encryptedValue.Length];
            int index = 0;

            IOFrame.AddValue(requestData, ref index, parameterAddress);
            // The type byte comes right after the address and before the length; the value is then
            // copied from the index just after the length byte.
            requestData[index++] = (byte)dataType;
            requestData[index++] = (byte)encryptedValue.Length;
            CommandHelpers.AssignValueToRequestData(requestData, index, encryptedValue);
     
            return requestData;
        }

        /// <summary>
        /// Unlike ExecuteFunctionDrasatorModbus, an access-rights error here maps to
        /// PARAM_OUT_OF_RANGE, not NOT_LOGGED_IN.
        /// </summary>
        protected override NACKErrorCode GetMappedErrorCode(byte modbusExceptionType)
        {
            switch (modbusExceptionType)
            {
                case (byte)WriteSingleParameterExceptionCode.UnknownParameterId:
                    return NACKErrorCode.PARAM_OUT_OF_RANGE;
                case (byte)WriteSingleParameterExceptionCode.ParameterNotChangeable:
                    return NACKErrorCode.PARAM_OUT_OF_RANGE;
                case (byte)WriteSingleParameterExceptionCode.WrongType:
                    return NACKErrorCode.PARAM_OUT_OF_RANGE;
                case (byte)WriteSingleParameterExceptionCode.AccessRightsError:
                    return NACKErrorCode.PARAM_OUT_OF_RANGE;
                default:
                    return base.GetMappedErrorCode(modbusExceptionType);
            }
        }

        protected override string GetModbusErrorCodeDescription(byte modbusExceptionCode)
        {
            // The same four codes get their enum member name as the description; any other code
            // uses the base text.
            if (modbusExceptionCode == (byte)WriteSingleParameterExceptionCode.UnknownParameterId ||
                modbusExceptionCode == (byte)WriteSingleParameterExceptionCode.ParameterNotChangeable ||
                modbusExceptionCode == (byte)WriteSingleParameterExceptionCode.WrongType ||
                modbusExceptionCode == (byte)WriteSingleParameterExceptionCode.AccessRightsError)
            {
                return ((WriteSingleParameterExceptionCode)modbusExceptionCode).ToString();
            }

            return base.GetModbusErrorCodeDescription(modbusExceptionCode);
        }
    }
}
