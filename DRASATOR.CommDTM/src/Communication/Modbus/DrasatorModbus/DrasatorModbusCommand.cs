/*
 * Turns a service-protocol request frame into a Modbus request frame that carries a device
 * address, a function code and a sub code, and maps Modbus exception codes back to
 * service-protocol NACK codes. ConvertToModbusProtocolRequest fills the header fields and then
 * calls OnConvertToModbusProtocolRequest. That method parses the parameter address from the
 * request string and gets the value bytes in one of two ways: converted and encrypted through
 * DrasatorModbusEncryption, or supplied by GetRequestValue. It hands the address and value to the
 * subclass's BuildRequestData. Subclasses pick the path through HasRequestValueToEncrypt and
 * SubCode. When logging is not encrypted, a plaintext copy of the request data is also built, and
 * the raw value is appended to mLogMessage, the same buffer passed to the sub command.
 */
using System;
using System.Linq;
using System.Text;
using DRASATOR.DTMLib.Drivers;
using Ixmetia.ProtocolContract;

namespace DRASATOR.CommDTM.Communication.Modbus.DrasatorModbus
{
    public abstract class DrasatorModbusCommand : ModbusCommandBase
    {
        /// <summary>
        /// Copy of the constructor flag; when false, plaintext values are written to the log
        /// alongside the encrypted request.
        /// </summary>
        protected readonly bool mIsLogEncrypted;
        /// <summary>
        /// Field sizes for subclasses to use; LengthSizeInRequest is defined as DataTypeLength, so
        /// the length field is one byte.
        /// </summary>
        protected const int InternalIdLength = 2;
        protected const int DataTypeLength = 1; 
        protected const int LengthSizeInRequest = DataTypeLength;

        /// <summary>
        /// True routes the value through string-to-bytes conversion and encryption; false takes it
        /// from GetRequestValue, which returns null unless a subclass overrides it.
        /// </summary>
        protected abstract bool HasRequestValueToEncrypt { get; }
        protected abstract byte SubCode { get; }

        /// <summary>
        /// May be called twice per request, once for the sent data and once for the plaintext log
        /// copy, so its result must depend only on its arguments.
        /// </summary>
        protected abstract byte[] BuildRequestData (ParameterDataType dataType, ushort parameterAddress, byte[] value);
        
        public DrasatorModbusCommand (DRASATOR.DTMLib.Drivers.IDriver driver, bool isLogEncrypted) : base (driver, isLogEncrypted)
        {
            mIsLogEncrypted = isLogEncrypted;
        }

        /// <summary>
        /// Typed view of the base sub command; the cast holds because NewModbusSubCommand below
        /// creates a DrasatorModbusSubCommand.
        /// </summary>
        protected DrasatorModbusSubCommand DrasatorModbusSubCommand
        {
            get { return (DrasatorModbusSubCommand) mModbusSubCommand; }
        }

        protected override ModbusSubCommandBase NewModbusSubCommand (IDriver driver)
        {
            // Throws InvalidCastException if the driver does not implement IDriverTransaction;
            // mLogMessage is passed so the sub command writes into the same log buffer as this
            // command.
            return new DrasatorModbusSubCommand ((IDriverTransaction) driver, LengthResponseHeaders, mLogMessage, HasFixedResponseDataBodyLength, FixedResponseDataBodyLength);
        }

        protected override DRASATOR.DTMLib.Communication.Modbus.ModbusRequestFrameBase ConvertToModbusProtocolRequest (DRASATOR.DTMLib.Communication.ProtocolRequestFrame protocolRequestFrame, DRASATOR.DTMLib.Communication.RequestSettings requestSettings, DRASATOR.DTMLib.Communication.ProtocolSettings protocolSettings)
        {
            if (protocolRequestFrame.Data == null && protocolRequestFrame.Data.Length == 0)
            {
                throw new Exception ("ServiceprotcolRequestFrame doesn't have fields for address an value or a function.");
            }
            DrasatorModbusRequestFrame modbusProtocolRequestFrame = new DrasatorModbusRequestFrame ();
            
            // Header fields are set before OnConvertToModbusProtocolRequest runs, so the body is
            // built into a frame whose address, function code and sub code are already filled.
            modbusProtocolRequestFrame.DeviceAddress = ModbusDeviceAddress;
            modbusProtocolRequestFrame.FunctionCode = FunctionCodeModbusProtocol;
            modbusProtocolRequestFrame.SubCode = SubCode;
            
            OnConvertToModbusProtocolRequest (protocolRequestFrame, requestSettings, modbusProtocolRequestFrame);
            return modbusProtocolRequestFrame;
        }

        protected override void OnConvertToModbusProtocolRequest (DRASATOR.DTMLib.Communication.ProtocolRequestFrame protocolRequestFrame, DRASATOR.DTMLib.Communication.RequestSettings requestSettings, DRASATOR.DTMLib.Communication.Modbus.ModbusRequestFrameBase modbusRequestFrame)
        {
            // The cast keeps only the low 16 bits of the id, e.g. 70000 becomes 4464.
            ushort address = (ushort) GetInternalId (protocolRequestFrame.Data);
            byte[] value = null;

            if (HasRequestValueToEncrypt)
            {
                // Returns null when no value can be extracted, and BuildRequestData then receives
                // null.
                value = GetEncryptedRequestValue (protocolRequestFrame.Data, requestSettings.ParameterDataType);
                
                if (!mIsLogEncrypted)
                {
                    // Extracts the value a second time in plaintext; the frame's ToString shows
                    // RequestDataDecrypted in place of the encrypted RequestData.
                    byte[] valueToLog = ExtractValueFromRequestData (protocolRequestFrame.Data, requestSettings.ParameterDataType);
                    ((DrasatorModbusRequestFrame) modbusRequestFrame).RequestDataDecrypted = BuildRequestData (requestSettings.ParameterDataType, address, valueToLog);
                }
            }
            else
            {
                value = GetRequestValue (protocolRequestFrame.Data, requestSettings.ParameterDataType);
            }
            
            // This is the data that is actually sent, encrypted or not according to
            // HasRequestValueToEncrypt.
            modbusRequestFrame.RequestData = BuildRequestData (requestSettings.ParameterDataType, address, value);
        }

        /// <summary>
        /// Virtual so that a subclass can derive the id another way; the default parses it from the
        /// request string.
        /// </summary>
        protected virtual uint GetInternalId (string requestData)
        {
            return CommandHelpers.GetAddressFromRequestData (requestData);
        }

        /// <summary>
        /// Logs an error and returns null when no value is present. Otherwise it builds uppercase
        /// hex without padding, joined by colons ({0x0A, 0x1F} gives "A:1F"), logs it only when
        /// logs are not encrypted, and then XOR-encrypts with the keys stored for this driver.
        /// </summary>
        private byte[] GetEncryptedRequestValue (string requestData, ParameterDataType parameterDataType)
        {
            byte[] encryptedValue = null;
            byte[] value = ExtractValueFromRequestData (requestData, parameterDataType);
            if (value == null)
            {
                string errorMessage = "No value in request data to extract.";
                Ixmetia.DTMKit.Trace.KitLogger.GetErrorLogger ().Error (errorMessage);
            }
            else
            {
                string s = "";
                foreach (byte b in value)
                {
                    if (s.Length > 0)
                        s += ":";
                    s += b.ToString("X");
                }
                if (!mIsLogEncrypted)
                    mLogMessage.Append("Rawvalue: (" + s + ")");

                encryptedValue = DrasatorModbusEncryption.EncryptValue (Driver, value);
            }
            return encryptedValue;
        }

        private byte[] ExtractValueFromRequestData (string requestData, ParameterDataType parameterDataType) 
        {
            return GetBytesForValue(CommandHelpers.GetValueFromRequestData (requestData), parameterDataType);
        }

        /// <summary>
        /// String values become ISO Latin-1 bytes and PackedString uses the packed form; every
        /// other type goes to the little-endian numeric conversion below.
        /// </summary>
        protected static byte[] GetBytesForValue (string valueAsString, ParameterDataType parameterDataType) 
        {
            switch (parameterDataType)
            {
                case ParameterDataType.String:
                    return Ixmetia.DTMKit.DeviceDescription.ParameterDataTypeUtil.GetStringAsBytes (valueAsString, Ixmetia.DTMKit.Util.Encoding.IsoLatin1);
                case ParameterDataType.PackedString:
                    return Ixmetia.DTMKit.DeviceDescription.ParameterDataTypeUtil.GetPackedStringAsBytes (valueAsString);
                default:
                    return GetNumeralValueAsLittleEndianBytes (valueAsString, parameterDataType);
            }      
        }

        /// <summary>
        /// Default for commands whose value is not encrypted; subclasses override it to supply the
        /// bytes.
        /// </summary>
        protected virtual byte[] GetRequestValue (string requestData, ParameterDataType parameterDataType)
        {
            return null;
        }

        /// <summary>
        /// Only the five listed general codes get their enum name as a description; any other byte
        /// yields "Unknown Exception".
        /// </summary>
        protected override string GetModbusErrorCodeDescription (byte modbusExceptionCode)
        {
            if (modbusExceptionCode == (byte) ExceptionCodes.GeneralExceptionCode.FunctionOrSubCodeNotSupported ||
                modbusExceptionCode == (byte) ExceptionCodes.GeneralExceptionCode.IllegalDataAddress ||
                modbusExceptionCode == (byte) ExceptionCodes.GeneralExceptionCode.MalformedRequest ||
                modbusExceptionCode == (byte) ExceptionCodes.GeneralExceptionCode.GatewayCommandNotProcessed ||
                modbusExceptionCode == (byte) ExceptionCodes.GeneralExceptionCode.GeneralPollingError)
                return ((ExceptionCodes.GeneralExceptionCode) modbusExceptionCode).ToString();
            else
                return "Unknown Exception";
        }

        /// <summary>
        /// Codes that are not listed are recorded in the log and reported as UNDEFINED, so a new
        /// device code never throws here.
        /// </summary>
        protected override DRASATOR.DTMLib.Communication.NACKErrorCode GetMappedErrorCode (byte modbusExceptionType)
        {
            switch (modbusExceptionType)
            {
                case (byte) ExceptionCodes.GeneralExceptionCode.MalformedRequest:
                    return DRASATOR.DTMLib.Communication.NACKErrorCode.PARAM_OUT_OF_RANGE;
                case (byte) ExceptionCodes.GeneralExceptionCode.FunctionOrSubCodeNotSupported:
                    return DRASATOR.DTMLib.Communication.NACKErrorCode.UNKNOWN_COMMAND;
                case (byte) ExceptionCodes.GeneralExceptionCode.IllegalDataAddress:
                    return DRASATOR.DTMLib.Communication.NACKErrorCode.ID_NOT_FOUND;
                case (byte) ExceptionCodes.GeneralExceptionCode.GatewayCommandNotProcessed:
                case (byte) ExceptionCodes.GeneralExceptionCode.GeneralPollingError:
                    return DRASATOR.DTMLib.Communication.NACKErrorCode.INTERNAL_ERROR;
                default:
                    string message = string.Format ("Cannot map modbus exception code '{0}' to serviceprotocol NACK error code.", modbusExceptionType);
                    mLogMessage.Append (message);
                    return DRASATOR.DTMLib.Communication.NACKErrorCode.UNDEFINED;
            }
        }

        protected static ushort ConvertInternalIdFromStringToUInt16
                        (string address)
        {
            // Throws FormatException for non-numeric text and OverflowException above 65535; a
            // null string yields 0.
            return Convert.ToUInt16 (address);
        }

        /// <summary>
        /// A UInt32 value holding semicolons is treated as a list, e.g. "1;2" becomes uint[]{1,2}
        /// and goes to the array overload; an empty token such as in "1;;2" makes Convert.ToUInt32
        /// throw. Every other case uses the single-value overload.
        /// </summary>
        private static byte[] GetNumeralValueAsLittleEndianBytes(string valueAsString, ParameterDataType parameterDataType)
        {
            if (parameterDataType == ParameterDataType.UInt32 && valueAsString.Contains(';'))
            {
                var uintValues = new System.Collections.Generic.List<uint>();
                foreach (var token in valueAsString.Split(';'))
                {
                    uintValues.Add(Convert.ToUInt32(token));
                }
                return Ixmetia.DTMKit.DeviceDescription.ParameterDataTypeUtil.GetNumeralValueAsLittleEndianBytes(uintValues.ToArray(), parameterDataType);
            }
            return Ixmetia.DTMKit.DeviceDescription.ParameterDataTypeUtil.GetNumeralValueAsLittleEndianBytes (valueAsString, parameterDataType);
        }
    }
}
