/*
 * Reads one device parameter with Modbus function code 0x41 and turns the reply into a
 * service-protocol string. BuildRequestData puts only the parameter address into the request. On
 * an acknowledged reply, OnConvertToServiceProtocolResponse passes the frame to
 * GetValueStringOfParameter. That method checks the data-type byte in the reply against the
 * requested type, decrypts the body and formats it as text, as a semicolon-separated list of
 * parameter ids, or as a number. The static parsers take the data-type index, encryption flag,
 * driver and encoding as arguments instead of reading them from the instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRASATOR.BusinessModel.Parameter;
using DRASATOR.CommDTM.Communication.Modbus.DrasatorModbus.ExceptionCodes;
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.Communication.Modbus;
using DRASATOR.DTMLib.Drivers;
using DRASATOR.DTMLib.Parameter;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.DTMKit.Util;
using Ixmetia.ProtocolContract;

namespace DRASATOR.CommDTM.Communication.Modbus.DrasatorModbus.Commands
{
    public class ReadSingleParameterDrasatorModbus : DrasatorModbusCommand
    {
        /// <summary>
        /// Offset of the data-type byte within the whole Response frame, not within
        /// ResponseDataBody; it is passed to the parsers as dataTypeIndexInResponse.
        /// </summary>
        private const int DataTypeIndexInResponse = 5;

        protected override bool HasFixedResponseDataBodyLength
        {
            get
            {
                // The body length depends on the parameter read (a string, a list of ids or a
                // number), so it is not declared fixed.
                return false;
            }
        }

        protected override byte FixedResponseDataBodyLength
        {
            get
            {
                return 0;
            }
        }

        protected override int LengthResponseHeaders
        {
            get
            {
                return 7;
            }
        }

        public ReadSingleParameterDrasatorModbus(IDriver driver, bool isLogEncrypted) : base(driver, isLogEncrypted)
        {
        }

        protected override byte FunctionCodeModbusProtocol
        {
            get
            {
                return 0x41;
            }
        }

        protected override bool HasRequestValueToEncrypt
        {
            get
            {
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

        /// <summary>
        /// A read carries no value, so only the parameter address is written, from offset 0; the
        /// other bytes of the allocated length stay zero here.
        /// </summary>
        protected override byte[] BuildRequestData(ParameterDataType dataType, ushort parameterAddress, byte[] value)
        {
            byte[] requestData = new byte[DrasatorModbusConstants.RequestDataHeaderLength + DrasatorModbusConstants.RequestDataProtocolInformationLength + DrasatorModbusConstants.RequestDataAddressLength];
            int index = 0;

            IOFrame.AddValue(requestData, ref index, parameterAddress);
            
            return requestData;
        }

        protected override void OnConvertToServiceProtocolResponse(ProtocolSettings protocolSettings, RequestSettings requestSettings, ModbusResponseFrameBase modbusResponseFrameBase, ref ProtocolResponseFrame protocolResponseFrame)
        {
            // Only an acknowledged frame carries a value; anything else goes to the base
            // conversion.
            if (modbusResponseFrameBase.IsAcknowledge)
            {
                // Encryption is always requested here, so the body is decrypted with the driver
                // before formatting, and strings are decoded as ISO Latin-1.
                protocolResponseFrame.Data = ReadSingleParameterDrasatorModbus.GetValueStringOfParameter(modbusResponseFrameBase, requestSettings.ParameterDataType, DataTypeIndexInResponse, true, this.Driver, Encoding.IsoLatin1, this.Log);
            }
            else
            {
                base.OnConvertToServiceProtocolResponse(protocolSettings, requestSettings, modbusResponseFrameBase, ref protocolResponseFrame);
            }
        }

        /// <summary>
        ///     Gets the value string of a parameter from the response. If the data type in the response does not match
        ///     the expected data type, an empty string is returned.
        /// </summary>
        /// <param name="modbusResponseFrame">The modbus response frame.</param>
        /// <param name="expectedDataType">The expected data type.</param>
        /// <param name="dataTypeIndexInResponse">The data type index in the response data body.</param>
        /// <param name="useEncryption">If set to true encryption is used and hence the value of the response is decrypted before processing it.</param>
        /// <param name="driver">The driver.</param>
        /// <param name="encoding">The encoding.</param>
        /// <param name="logDelegate">Action to log.</param>
        /// <returns>A string with the value of a parameter.</returns>
        public static string GetValueStringOfParameter(ModbusResponseFrameBase modbusResponseFrame, ParameterDataType expectedDataType, int dataTypeIndexInResponse, bool useEncryption, IDriver driver, System.Text.Encoding encoding, Action<string> logDelegate = null)
        {
            // Stays empty when the data type does not match or the body is null or empty, so those
            // cases give an empty string rather than an exception.
            string valueString = string.Empty;
            var dataType = modbusResponseFrame.Response[dataTypeIndexInResponse];

            // A mismatch is logged only when a delegate is supplied; either way, nothing is
            // decoded.
            if (!EqualsExpectedDataType(dataType, expectedDataType))
            {
                string message = string.Format("The data type in the response '{0}' does not match to the dataype requested '{1}'.", dataType.ToString("x"), expectedDataType.ToString("x"));
                if (logDelegate != null)
                {
                    logDelegate(message);
                }
            }
            else if (modbusResponseFrame.ResponseDataBody != null && modbusResponseFrame.ResponseDataBody.Length > 0)
            {
                if (expectedDataType == ParameterDataType.String)
                {
                    byte[] valueFromResponse = modbusResponseFrame.ResponseDataBody;
                    if (useEncryption == true)
                    {
                        valueFromResponse = DrasatorModbusEncryption.DecryptValue(driver, valueFromResponse);
                    }

                    valueString = encoding.GetString(valueFromResponse);
                    // The decoded text is cleaned of control characters, and each removal is
                    // logged through the same delegate.
                    valueString = RemoveControlCharacters(valueString, logDelegate);
                }
                else if (expectedDataType == ParameterDataType.ListOfParameters)
                {
                    // This branch re-reads and re-checks the data-type byte inside
                    // GetParameterIdsOfListParameter and returns at once; ids 3 and 17 become
                    // "3;17".
                    IEnumerable<ushort> idsOfParameter = ReadSingleParameterDrasatorModbus.GetParameterIdsOfListParameter(modbusResponseFrame, dataTypeIndexInResponse, useEncryption, driver, encoding, logDelegate);
                    return string.Join(";", idsOfParameter.Select(num => num.ToString()));
                }
                else
                {
                    // The numeric branch passes a copy of the body to DecryptValue, not the
                    // frame's own array.
                    byte[] valueFromResponse = (byte[])modbusResponseFrame.ResponseDataBody.Clone();
                    if (useEncryption == true)
                    {
                        valueFromResponse = DrasatorModbusEncryption.DecryptValue(driver, valueFromResponse);
                    }

                    // Bytes are read as little-endian; see GetNumeralValueFromLittleEndianBytes
                    // for how multi-value UInt32 bodies are handled.
                    valueString = GetNumeralValueFromLittleEndianBytes(valueFromResponse, expectedDataType);
                }
            }

            return valueString;
        }

        /// <summary>
        /// Returns an empty list, not null, when the type byte is not ListOfParameters or the body
        /// is null or empty.
        /// </summary>
        public static IEnumerable<ushort> GetParameterIdsOfListParameter(ModbusResponseFrameBase modbusResponseFrame, int dataTypeIndexInResponse, bool useEncryption, IDriver driver, System.Text.Encoding encoding, Action<string> logDelegate = null)
        {
            List<ushort> ids = new List<ushort>();
            var dataType = modbusResponseFrame.Response[dataTypeIndexInResponse];

            if (!EqualsExpectedDataType(dataType, ParameterDataType.ListOfParameters))
            {
                string message = string.Format("The data type in the response '{0}' does not match to the data type requested '{1}'.", dataType.ToString("X"), ParameterDataType.ListOfParameters.ToString("X"));
                if (logDelegate != null)
                {
                    logDelegate(message);
                }
            }
            else if (modbusResponseFrame.ResponseDataBody != null && modbusResponseFrame.ResponseDataBody.Length > 0)
            {
                byte[] valueFromResponse = modbusResponseFrame.ResponseDataBody;
                if (useEncryption == true)
                {
                    valueFromResponse = DrasatorModbusEncryption.DecryptValue(driver, valueFromResponse);     
                }

                // The list returned by the above encryption is preceded by 2 extra bytes to be skipped and the rest are the responses received for the parameters in the phyiscal address range.
                for (int index = 2; index < valueFromResponse.Length; index += 2)
                {
                    // BitConverter uses the machine's byte order, which is little-endian on usual
                    // platforms: decrypted bytes xx xx 05 00 10 00 give ids 5 and 16, and a body
                    // of two bytes or fewer gives no ids.
                    ids.Add(BitConverter.ToUInt16(valueFromResponse, index));
                }
            }

            return ids;
        }

        /// <summary>
        /// Compares the raw byte from the reply with the enum's numeric value.
        /// </summary>
        protected static bool EqualsExpectedDataType(byte dataTypeFromResponse, ParameterDataType expectedDataType)
        {
            return dataTypeFromResponse == (byte)expectedDataType;
        }

        protected override NACKErrorCode GetMappedErrorCode(byte modbusExceptionType)
        {
            // All three read-specific exception codes become PARAM_OUT_OF_RANGE; any other code is
            // mapped by the base class.
            switch (modbusExceptionType)
            {
                case (byte)ReadSingleParameterExceptionCode.MalformedRequest:
                    return NACKErrorCode.PARAM_OUT_OF_RANGE;
                case (byte)ReadSingleParameterExceptionCode.ResponseTooBig:
                    return NACKErrorCode.PARAM_OUT_OF_RANGE;
                case (byte)ReadSingleParameterExceptionCode.UnknownParameterId:
                    return NACKErrorCode.PARAM_OUT_OF_RANGE;
                default:
                    return base.GetMappedErrorCode(modbusExceptionType);
            }
        }

        protected override string GetModbusErrorCodeDescription(byte modbusExceptionCode)
        {
            // For the same three codes, the description is the enum member name; other codes use
            // the base text.
            if (modbusExceptionCode == (byte)ReadSingleParameterExceptionCode.MalformedRequest ||
                modbusExceptionCode == (byte)ReadSingleParameterExceptionCode.ResponseTooBig ||
                modbusExceptionCode == (byte)ReadSingleParameterExceptionCode.UnknownParameterId)
            {
                return ((ReadSingleParameterExceptionCode)modbusExceptionCode).ToString();
            }

            return base.GetModbusErrorCodeDescription(modbusExceptionCode);
        }

        /// <summary>
        /// Removes all control characters from 'value',
        /// beginning with the end of the string.
        /// </summary>
        /// <param name="value">Value from where the characters should be removed. Value must not be null.</param>
        /// <param name="logDelegate">The logging delegate</param>
        /// <returns>Value without any control characters.</returns>
        private static string RemoveControlCharacters(string value, Action<string> logDelegate)
        {            
            // The loop walks backwards so that removing a character never shifts a position not
            // yet checked, and each logged position is an index in the original string: "AB\0\0"
            // logs 3, then 2, and returns "AB".
            for (int index = value.Length - 1; index >= 0; index--)
            {                
                if (char.IsControl(value, index))
                {
                    if (logDelegate != null)
                    {
                        string message =
                            string.Format("Control character found at position {0} and removed.", index);
                        logDelegate(message);
                    }
                    
                    value = value.Remove(index, 1);
                }
            }

            return value;
        }

        private static string GetNumeralValueFromLittleEndianBytes(byte[] littleEndianBytes, ParameterDataType expectedDataType)
        {
            // A UInt32 type with more than 4 bytes is taken as several values: 8 bytes give two
            // numbers, while exactly 4 bytes give one.
            var valueIsMultiSemicolonSeparatedValues = (littleEndianBytes.Length > 4) && (expectedDataType == ParameterDataType.UInt32);
            // regular conversion
            object convertedValue = ParameterDataTypeUtil.GetNumeralValueFromLittleEndianBytes(littleEndianBytes, expectedDataType);

            if (valueIsMultiSemicolonSeparatedValues)
            {
                // The cast relies on the conversion returning a uint[] for such input, which is
                // then joined with semicolons.
                return SemicolonSeparatedValues.ToString((uint[])convertedValue);
            }
            return Convert.ToString(convertedValue);
        }
    }
}
