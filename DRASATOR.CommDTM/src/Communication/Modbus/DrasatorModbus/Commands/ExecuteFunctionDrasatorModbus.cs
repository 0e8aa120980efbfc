using DRASATOR.BusinessModel.Datapoints;
using DRASATOR.CommDTM.Communication.Modbus.DrasatorModbus.ExceptionCodes;
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.Communication.Modbus;
using DRASATOR.DTMLib.Drivers;
using DRASATOR.DTMLib.Parameter;
using DRASATOR.LevelControlLib;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.ProtocolContract;

namespace DRASATOR.CommDTM.Communication.Modbus.DrasatorModbus.Commands
{
    /// <summary>
    /// This class implements the service protocol command 'Execute Function'.
    /// An execution of a functions is a mode which works only for one add in a bus. This means that 
    /// it is not possible to call an 'Execute Function' with a broadcast.
    /// @IgnoreDocumentation
    /// </summary>
    public class ExecuteFunctionDrasatorModbus : DrasatorModbusCommand
    {
        /// <summary>
        /// A stage number is always exactly one byte; BuildRequestData rejects a value of any other
        /// length, including an empty one.
        /// </summary>
        private const int StageLength = 1;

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
                // The reply body of this command always has two bytes, after the three header
                // bytes below.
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

        /// <summary>
        /// Initializes a new instance of the <see cref="ExecuteFunctionDrasatorModbus"/> class.
        /// </summary>
        /// <param name="driver">The driver.</param>
        /// <param name="isLogEncrypted">true if log should be encrypted, also this means values will be encrypted.</param>
        public ExecuteFunctionDrasatorModbus(IDriver driver, bool isLogEncrypted)
            : base(driver, isLogEncrypted)
        {
        }

        protected override byte FunctionCodeModbusProtocol
        {
            get
            {
                // Function code 0x44 with subcode 0x01 selects 'Execute Function'. Read single
                // parameter uses 0x41 and write single parameter uses 0x42.
                return 0x44;
            }
        }

        protected override bool HasRequestValueToEncrypt
        {
            get
            {
                // The stage byte is sent in plain form, so no encryption is applied to the request
                // value.
                return false;
            }
        }

        protected override byte SubCode
        {
            get
            {
                return 0x01;
            }
        }

        protected override void OnConvertToModbusProtocolRequest(ProtocolRequestFrame protocolRequestFrame, RequestSettings requestSettings, ModbusRequestFrameBase modbusRequestFrame)
        {
            // Request data is prepared according to the one source. But the requestSettings are still according to the service protocol.
            // Hence the request settings is adjusted for converting the other properties according to the modbus.
            requestSettings.ParameterDataType = ParameterDataType.UInt8;
            // This must run after the data type is forced to UInt8, so that a numeric stage turns
            // into exactly the one byte BuildRequestData demands.
            base.OnConvertToModbusProtocolRequest(protocolRequestFrame, requestSettings, modbusRequestFrame);
        }

        /// <summary>
        /// DownloadParameter and RelayConfigurationMenu both resolve to RelayConfigurationMenu.
        /// DownloadCommonData and EasyAlarmConfigurationMenu both resolve to
        /// EasyAlarmConfigurationMenu. Every other id passes through unchanged.
        /// </summary>
        protected override uint GetInternalId(string requestData)
        {
            uint internalId = base.GetInternalId(requestData);

            if (internalId == (uint)Datapoints.DownloadParameter || internalId == (uint)Datapoints.RelayConfigurationMenu)
            {
                internalId = (uint)Datapoints.RelayConfigurationMenu;
            }
            else if (internalId == (uint)Datapoints.DownloadCommonData || internalId == (uint)Datapoints.EasyAlarmConfigurationMenu)
            {
                internalId = (uint)Datapoints.EasyAlarmConfigurationMenu;
            }

            return internalId;
        }

        protected override byte[] GetRequestValue(string requestData, ParameterDataType parameterDataType)
        {
            // there is value to take from request data for all the stages except a stage-requesting of 'download last data' (a plain execute, FC 72), hence it is hardcoded
            string value = (this.FunctionCodeServiceProtocol == FunctionCodes.EXECUTE_FUNCTION)
                ? "0"
                : CommandHelpers.GetValueFromRequestData(requestData);

            // Text is encoded as ISO Latin-1 and numbers big-endian. With UInt8 forced, the
            // numeric path gives one byte, while a string passes the stage check only if it has a
            // single character.
            if (parameterDataType == ParameterDataType.String)
            {
                return ParameterDataTypeUtil.GetStringAsBytes(value, Ixmetia.DTMKit.Util.Encoding.IsoLatin1);
            }

            return ParameterDataTypeUtil.GetNumeralValueAsBigEndianBytes(value, parameterDataType);
        }

        protected override byte[] BuildRequestData(ParameterDataType parameterDataType, ushort parameterAddress, byte[] value)
        {
            if (value.Length != ExecuteFunctionDrasatorModbus.StageLength)
            {
                throw new System.Exception("Invalid value for stage for command 'Execute Function'. A stage number can only be one byte.");
            }

            byte stage = value[0];

            byte[] requestData = new byte[DrasatorModbusConstants.RequestDataHeaderLength + DrasatorModbusConstants.RequestDataProtocolInformationLength +
                                          DrasatorModbusConstants.RequestDataAddressLength + ExecuteFunctionDrasatorModbus.StageLength];
            int index = 0;

            // The address comes first and the stage byte follows directly after it.
            IOFrame.AddValue(requestData, ref index, parameterAddress);
            requestData[index] = stage;

            return requestData;
        }

        protected override string GetModbusErrorCodeDescription(byte modbusExceptionCode)
        {
            // Only these three codes get their own name; any other code is described by the base
            // class.
            if (modbusExceptionCode == (byte)ExceptionCodes.ExecuteFunctionExceptionCode.UnknownFunctionId ||
                modbusExceptionCode == (byte)ExceptionCodes.ExecuteFunctionExceptionCode.AccessRightsError ||
                modbusExceptionCode == (byte)ExceptionCodes.ExecuteFunctionExceptionCode.AccessKeyInvalid)
            {
                return ((ExceptionCodes.ExecuteFunctionExceptionCode)modbusExceptionCode).ToString();
            }

            return base.GetModbusErrorCodeDescription(modbusExceptionCode);
        }

        protected override NACKErrorCode GetMappedErrorCode(byte modbusExceptionType)
        {
            // Both access failures map to NotAvailable, and an illegal address maps to
            // InvalidArgument.
            switch (modbusExceptionType)
            {
                case (byte)ExceptionCodes.ExecuteFunctionExceptionCode.UnknownFunctionId:
                    return NACKErrorCode.PARAM_OUT_OF_RANGE;
                case (byte)ExceptionCodes.ExecuteFunctionExceptionCode.AccessRightsError:
                    return NACKErrorCode.NOT_LOGGED_IN;
                case (byte)ExceptionCodes.ExecuteFunctionExceptionCode.AccessKeyInvalid:
                    return NACKErrorCode.NOT_LOGGED_IN;
                default:
                    return base.GetMappedErrorCode(modbusExceptionType);
            }
        }
    }
}
