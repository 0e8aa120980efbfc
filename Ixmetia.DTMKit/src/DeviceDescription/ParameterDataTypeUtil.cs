using System;
using System.Linq;
using Ixmetia.DTMKit.Trace;
using Ixmetia.DTMKit.Util;
using Ixmetia.ProtocolContract;
using Encoding = Ixmetia.DTMKit.Util.Encoding;
using String = Ixmetia.DTMKit.Util.String;
using Array = System.Array;

namespace Ixmetia.DTMKit.DeviceDescription
{
    /// <summary>
    /// Utility class for ParameterDataType. Includes all functionality that is in common used to
    /// convert any Data in HART DTM. For example functionality for converting to or from bytes.
    /// </summary>
    public class ParameterDataTypeUtil
    {
        /// <summary>
        /// Returns the number of bytes each numeric type uses on the device. Strings, packed
        /// strings and Empty return 0, because their length depends on the parameter. Index, Double
        /// and Boolean are not listed, so they throw.
        /// </summary>
        public static byte GetParameterDataTypeByteSize(ParameterDataType dataType)
        {
            switch (dataType)
            {
                case ParameterDataType.Int8:
                case ParameterDataType.UInt8:
                case ParameterDataType.Enum:
                    return 1;
                case ParameterDataType.Int16:
                case ParameterDataType.UInt16:
                    return 2;
                case ParameterDataType.Int32:
                case ParameterDataType.UInt32:
                case ParameterDataType.Float:
                    return 4;
                case ParameterDataType.Int64:
                case ParameterDataType.UInt64:
                    return 8;
                case ParameterDataType.UInt24:
                    return 3;
                case ParameterDataType.NoType:
                case ParameterDataType.String:
                case ParameterDataType.PackedString:
                    return 0;
                default:
                    throw new ArgumentOutOfRangeException("dataType", "Unknown datatype.");
            }
        }

        public static byte[] GetStringAsBytes(object value, System.Text.Encoding encoding)
        {
            return encoding.GetBytes(Convert.ToString(value));
        }

        /// <summary>
        /// Expects numbers separated by ';' that each fit into a ushort. Output is a ushort count
        /// followed by the values, each 2 bytes in host byte order. For example, "1;2" gives the
        /// ushorts {2,1,2}, which is 6 bytes.
        /// </summary>
        public static byte[] GetPackedStringAsBytes(string listData)
        {
            var listDataAsArray = listData.Split(';');
            var binaryData = new ushort[listDataAsArray.Length+1]; //numbytes plus bytes

            //data length into first element
            binaryData[0] = (ushort)(listDataAsArray.Length);

            for (var i = 0; i < listDataAsArray.Length; i++)
            {
                binaryData[i+1] = Convert.ToUInt16(listDataAsArray[i]);
            }

            return binaryData.SelectMany(num => BitConverter.GetBytes(num)).ToArray();
        }

        /// <summary>
        /// Returns the Value as byte array in little endian.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="parameterDataType">Datatype of the value.</param>
        /// <returns>the byte array of the given value. In little endian.</returns>
        public static byte[] GetNumeralValueAsLittleEndianBytes(object value, ParameterDataType parameterDataType)
        {
            // Simply reverses the big-endian result, so on any host this is the reverse of
            // GetNumeralValueAsBigEndianBytes.
            var bytes = GetNumeralValueAsBigEndianBytes(value, parameterDataType);
            Array.Reverse(bytes);
            return bytes;
        }

        /// <summary>
        /// Returns the Value as byte array in big endian.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="parameterDataType">Datatype of the value.</param>
        /// <returns>the byte array of the given value. In big endian.</returns>
        public static byte[] GetNumeralValueAsBigEndianBytes(object value, ParameterDataType parameterDataType)
        {
            if (parameterDataType == ParameterDataType.NoType)
                throw new ArgumentOutOfRangeException("parameterDataType", "No data type specified!");

            //Throw exception method only supports this datatypes. Use other method...
            if (parameterDataType == ParameterDataType.String || parameterDataType == ParameterDataType.PackedString)
                throw new ArgumentOutOfRangeException("parameterDataType",
                                                      "This method supports no String or PackedString data types. Use method " +
                                                      "GetValueAsBytesForHartDtm instead.");

            var bytes = GetNumeralValueAsBigEndianBytesInternal(value, parameterDataType);

            // BitConverter produces host order, so reversing on a little-endian host gives big
            // endian. The Char and byte cases return a single byte, which reversing does not
            // change.
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(bytes);
            }

            return bytes;
        }

        /// <summary>
        /// Gets as endian bytes.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="parameterDataType">Type of the parameter data.</param>
        /// <returns>the byte array in big endian. Can be in little endian if the method BitConverter.LittleEndian is not set.</returns>
        private static byte[] GetNumeralValueAsBigEndianBytesInternal(object value, ParameterDataType parameterDataType)
        {
            switch (parameterDataType)
            {
                case ParameterDataType.Int8:
                    var charValue = Convert.ToSByte(value);
                    return new[] { (byte)charValue };
                case ParameterDataType.Int16:
                    return BitConverter.GetBytes(Convert.ToInt16(value));
                case ParameterDataType.Int32:
                    return BitConverter.GetBytes(Convert.ToInt32(value));
                case ParameterDataType.Int64:
                    return BitConverter.GetBytes(Convert.ToInt64(value));
                case ParameterDataType.Float:
                    return BitConverter.GetBytes(Convert.ToSingle(value));
                case ParameterDataType.Float64:
                    return BitConverter.GetBytes(Convert.ToDouble(value));
                case ParameterDataType.Bool:
                    return BitConverter.GetBytes(Convert.ToBoolean(value));
                case ParameterDataType.UInt8:
                case ParameterDataType.Enum:
                    return new[] { Convert.ToByte(value) };
                case ParameterDataType.UInt16:
                    return BitConverter.GetBytes(Convert.ToUInt16(value));
                case ParameterDataType.UInt32:
                    return GetBytesFromUInt32Value(value);
                case ParameterDataType.UInt64:
                    return BitConverter.GetBytes(Convert.ToUInt64(value));
                case ParameterDataType.UInt24:
                    {
                        // UInt24 keeps the three low-order bytes of the host-order UInt32. That is
                        // correct on little-endian hosts. For example, 0x123456 gives 56 34 12,
                        // which becomes 12 34 56 after the reversal. Values above 0xFFFFFF lose
                        // their top byte without an error.
                        var uint32Bytes = BitConverter.GetBytes(Convert.ToUInt32(value));
                        return new[] { uint32Bytes[0], uint32Bytes[1], uint32Bytes[2] };
                    }
                default:
                    throw new ArgumentException(string.Format("ParameterDataType '{0}' not supported for this method.", parameterDataType));
            }
        }

        private static byte[] GetBytesFromUInt32Value(object value)
        {
            // A uint[] value is turned into concatenated 4-byte groups. For an array of more than
            // one element, the later reversal reverses the whole sequence, which also swaps the
            // order of the elements.
            var valueAsArray = value as uint[];
            if (valueAsArray != null)
            {
                uint[] uintValue = valueAsArray;
                var bytes = new System.Collections.Generic.List<byte>();
                foreach (uint v in uintValue)
                {
                    bytes.AddRange(BitConverter.GetBytes(v));
                }

                return bytes.ToArray();
            }

            return BitConverter.GetBytes(Convert.ToUInt32(value));
        }

        /// <summary>
        /// Gets as endian bytes.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="parameterDataType">Type of the parameter data.</param>
        /// <param name="byteLength">Length of the bytes only used for String datatypes.</param>
        /// <returns>Big endian bytes. Is one or multiple dimensional array, depending on the datatype. For example datatype packedstring.</returns>
        public static byte[] GetValueAsBytesForHartDtm(object value, ParameterDataType parameterDataType, int byteLength)
        {
            if (IsStringOrPackedString(parameterDataType))
                return GetStringValueAsBytesForHartDtm(Convert.ToString(value), parameterDataType, byteLength);
                
            return GetNumeralValueAsBigEndianBytes(value, parameterDataType);
        }

        private static byte[] GetStringValueAsBytesForHartDtm(string stringValue, ParameterDataType parameterDataType, int byteLength)
        {
            if (IsPackedString(parameterDataType))
            {
                // The ratio limits the character count for a given byte length. For example, 3
                // bytes allow 4 characters, assuming the constants are 4 and 3 as their names say.
                var maxCharCount = byteLength * PackedString.CharacterCountPer3Bytes / PackedString.BytesCountPer4Characters;
                if (stringValue.Length > maxCharCount)
                    throw new Exception(string.Format("The packed string '{0}' exceeds its max valid length({1}).", stringValue, maxCharCount));

                return String.ConvertHexStringToBytes(PackedString.ConvertStringToPackedHexString(stringValue, byteLength));
            }

            if (IsString(parameterDataType))
            {
                var maxLength = byteLength;

                if (stringValue.Length > maxLength)
                    throw new Exception(string.Format("The string '{0}' exceeds its max valid length({1}).", stringValue, maxLength));

                //fill the string up to byteLength: an empty string with '?' characters, otherwise with null characters.
                if (stringValue.Length == 0)
                {
                    while (stringValue.Length < maxLength) stringValue += Encoding.IsoLatin1.GetString(new byte[] { 63 });
                }
                else
                {
                    while (stringValue.Length < maxLength) stringValue += Encoding.IsoLatin1.GetString(new byte[1]);
                }

                return Encoding.IsoLatin1.GetBytes(stringValue);
            }

            throw new Exception("Internal fatal error: This execution path should never be executed! Method can only be used for String or PackedString data types.");
        }

        /// <summary>
        /// Determines whether the given ParameterDataType is a signed data type.
        /// Examples for unsigned data types are UnsignedInt or UnsignedShort.
        /// Gives information about the passed parameterdatatype.
        /// </summary>
        /// <param name="parameterDataType">Data type of the parameter.</param>
        /// <returns>
        /// 	<c>true</c> if the datatype is a signed data type; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsSignedParameter(ParameterDataType parameterDataType)
        {
            switch (parameterDataType)
            {
                case ParameterDataType.Int8:
                case ParameterDataType.Int16:
                case ParameterDataType.Int32:
                case ParameterDataType.Float:
                case ParameterDataType.Float64:
                case ParameterDataType.Int64:
                    return true;
                case ParameterDataType.Bool:
                case ParameterDataType.UInt8:
                case ParameterDataType.UInt16:
                case ParameterDataType.UInt32:
                case ParameterDataType.Enum:
                case ParameterDataType.UInt24:
                case ParameterDataType.UInt64:
                    return false;
            }

            throw new ArgumentOutOfRangeException(string.Format("ParameterDataType '{0}' not supported for this method.", parameterDataType));
        }

        /// <summary>
        /// Determines whether is string or packed string the specified parameter data type.
        /// </summary>
        /// <param name="parameterDataType">Type of the parameter data.</param>
        /// <returns>
        /// 	<c>true</c> if the specified parameter data type is a string or packed string; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsStringOrPackedString(ParameterDataType parameterDataType)
        {
            if (parameterDataType == ParameterDataType.String || parameterDataType == ParameterDataType.PackedString)
                return true;

            return false;
        }

        /// <summary>
        /// Determines whether is packed string the specified parameter data type.
        /// </summary>
        /// <param name="parameterDataType">Type of the parameter data.</param>
        /// <returns>
        /// 	<c>true</c> if the specified parameter data type is a packed string; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsPackedString(ParameterDataType parameterDataType)
        {
            if (parameterDataType == ParameterDataType.PackedString)
                        return true;

            return false;
        }

        /// <summary>
        /// Determines whether is string the specified parameter data type.
        /// </summary>
        /// <param name="parameterDataType">Type of the parameter data.</param>
        /// <returns>
        /// 	<c>true</c> if the specified parameter data type is a string; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsString(ParameterDataType parameterDataType)
        {
            if (parameterDataType == ParameterDataType.String)
                        return true;

            return false;
        }

        /// <summary>
        /// Converts the device hex string array to its corresponding value.
        /// This method expects the hexStringArray in big endian notation. (From left to right)
        /// </summary>
        /// <param name="hexStringArrayBigEndian">The hex string array in big endian notation. (From left to right)</param>
        /// <param name="parameterDataType">Type of the parameter data.</param>
        /// <returns></returns>
        public static object ConvertHexStringArrayToParameterValue(string[] hexStringArrayBigEndian,
                                                                   ParameterDataType parameterDataType)
        {
            object paramValue = null;

            try
            {
                if (hexStringArrayBigEndian == null || hexStringArrayBigEndian.Length < 1)
                    return paramValue;

                var hexAllInOneString = String.ConvertStringArrayToString(hexStringArrayBigEndian);

                if (IsStringOrPackedString(parameterDataType))
                {
                    if (IsPackedString(parameterDataType))
                        paramValue = PackedString.ConvertPackedStringToString(hexStringArrayBigEndian);

                    if (IsString(parameterDataType))
                        paramValue = String.ConvertHexStringToIsoLatin1(hexAllInOneString);

                    // Trailing spaces are removed from the decoded text of both string types.
                    paramValue = RemoveSpaceCharactersFromTheEnd(Convert.ToString(paramValue));
                }
                else
                {
                    // The only range check is that there are not more bytes than the type size.
                    // The hex is then parsed as an int, or as a long for 8-byte types.
                    if (!IsValueInParameterDataTypeRange(hexStringArrayBigEndian, parameterDataType))
                    {
                        var exceptionText = "Error on converting hex string array to parametervalue!"
                                            + "\nMaybe the value is not in the range of valid values according to its datatype.";
                        if (hexAllInOneString != null)
                            exceptionText += string.Format("hexValue={0}, parameterDataType={1}", hexAllInOneString, parameterDataType);

                        throw new Exception(exceptionText);
                    }

                    // int.Parse reads the hex as a big-endian number, and GetBytes puts it in host
                    // order. For example, "01","02" gives 0x0102, which becomes 02 01 00 00 on a
                    // little-endian host.
                    var tempBytes = GetParameterDataTypeByteSize(parameterDataType) == 8
                        ? BitConverter.GetBytes(long.Parse(hexAllInOneString, System.Globalization.NumberStyles.HexNumber))
                        : (byte[])BitConverter.GetBytes(int.Parse(hexAllInOneString, System.Globalization.NumberStyles.HexNumber)).Clone();

                    if (!BitConverter.IsLittleEndian)
                    {
                        Array.Reverse(tempBytes);
                    }

                    paramValue = GetNumeralValueFromLittleEndianBytes(tempBytes, parameterDataType);
                }
            }
            catch (Exception e)
            {
                KitLogger.GetErrorLogger().Error(e.ToString());

                throw;
            }

            return paramValue;
        }

        public static object GetNumeralValueFromLittleEndianBytes(byte[] littleEndianBytes, ParameterDataType parameterDataType)
        {
            object paramValue = null;

            if (parameterDataType != ParameterDataType.NoType)
            {
                // This is the caller's own array, not a copy, so on a big-endian host the caller's
                // bytes are reversed in place.
                var tempBytes = littleEndianBytes;

                if (!BitConverter.IsLittleEndian)
                {
                    Array.Reverse(tempBytes);
                }

                switch (parameterDataType)
                {
                    case ParameterDataType.Bool:
                        paramValue = BitConverter.ToBoolean(tempBytes, 0);
                        break;
                    case ParameterDataType.Int8:
                        paramValue = (sbyte)(tempBytes[0]);
                        break;
                    case ParameterDataType.UInt8:
                    case ParameterDataType.Enum:
                        paramValue = tempBytes[0];
                        break;
                    case ParameterDataType.Int16:
                        paramValue = BitConverter.ToInt16(tempBytes, 0);
                        break;
                    case ParameterDataType.UInt16:
                        paramValue = BitConverter.ToUInt16(tempBytes, 0);
                        break;
                    case ParameterDataType.Int32:
                        paramValue = BitConverter.ToInt32(tempBytes, 0);
                        break;
                    case ParameterDataType.UInt32:
                        paramValue = GetUInt32ValueFromBytes(tempBytes);
                        break;
                    case ParameterDataType.UInt24:
                        // Short input is padded to 4 bytes, with zeros as the most significant bytes.
                        tempBytes = ConvertUInt24BytesToUInt32Bytes(tempBytes);
                        paramValue = BitConverter.ToUInt32(tempBytes, 0);
                        break;
                    case ParameterDataType.Int64:
                        paramValue = BitConverter.ToInt64(tempBytes, 0);
                        break;
                    case ParameterDataType.UInt64:
                        paramValue = BitConverter.ToUInt64(tempBytes, 0);
                        break;
                    case ParameterDataType.Float:
                        paramValue = BitConverter.ToSingle(tempBytes, 0);
                        break;
                    case ParameterDataType.Float64:
                        paramValue = BitConverter.ToDouble(tempBytes, 0);
                        break;
                    default:
                        throw new ArgumentOutOfRangeException("parameterDataType", "Use this method only for numeral data types.");
                }
            }

            return paramValue;
        }

        private static object GetUInt32ValueFromBytes(byte[] bytes)
        {
            // More than 4 bytes are read as consecutive UInt32 values, and the length must be a
            // multiple of 4. Exactly 4 bytes return a single uint, not an array.
            if (bytes.Length > 4)
            {
                var uintValues = new System.Collections.Generic.List<uint>();
                for (int i = 0; i < bytes.Length; i += 4)
                {
                    uintValues.Add(BitConverter.ToUInt32(bytes, i));
                }

                return uintValues.ToArray();
            }

            return BitConverter.ToUInt32(bytes, 0);
        }

        private static string RemoveSpaceCharactersFromTheEnd(string value)
        {
            // Removes one trailing space per iteration until the last character is no longer a
            // space, or the string is empty.
            for (int lastCharIndex = value.Length - 1;
                            value.Length > 0 && value.Substring(lastCharIndex) == String.SpaceCharacterString;
                            value = value.Remove(lastCharIndex, 1), lastCharIndex = value.Length - 1)
            {
            }
            return value;
        }

        private static bool IsValueInParameterDataTypeRange(string[] hexStringArray, ParameterDataType parameterDataType)
        {
            if (IsStringOrPackedString(parameterDataType))
                return true;
            
            // A value can use fewer hex bytes than the type size, but not more.
            if (GetParameterDataTypeByteSize(parameterDataType) < hexStringArray.Length)
                return false;

            return true;
        }

        public static byte[] ConvertUInt24BytesToUInt32Bytes(byte[] uint24Bytes)
        {
            if (uint24Bytes.Length > GetParameterDataTypeByteSize(ParameterDataType.UInt32))
                throw new Exception("Can not convert UInt24 byte array to UInt32 byte array.\nThe given UInt24 array is to big.");

            if (GetParameterDataTypeByteSize(ParameterDataType.UInt32) == uint24Bytes.Length)
                return uint24Bytes;

            var toBytes = new byte[GetParameterDataTypeByteSize(ParameterDataType.UInt32)];
            // On big-endian hosts the data is copied so it ends at the last index. For example, 3
            // input bytes are written to positions 1 to 3, and position 0 stays zero. On
            // little-endian hosts the data starts at index 0 and the upper positions stay zero.
            int dataCopyOffset = uint24Bytes.Length;

            if (uint24Bytes.Length == 1) dataCopyOffset = toBytes.Length - 1;
            if (uint24Bytes.Length == 2) dataCopyOffset = toBytes.Length - 2;
            if (uint24Bytes.Length == 3) dataCopyOffset = toBytes.Length - 3;
            if (BitConverter.IsLittleEndian) dataCopyOffset = 0;

            uint24Bytes.CopyTo(toBytes, dataCopyOffset);

            return toBytes;
        }

        /// <summary>
        /// Null, empty or unknown names return Empty. Unknown names are logged, not thrown.
        /// Enum.Parse also accepts numeric strings and is case-sensitive.
        /// </summary>
        public static ParameterDataType ParseDataType(string dataTypeString)
        {
            if (dataTypeString != null && dataTypeString.Length > 0)
            {
                try
                {
                    return (ParameterDataType)Enum.Parse(typeof(ParameterDataType), dataTypeString);
                }
                catch (Exception)
                {
                    var errorString = "Couldn't parse parameter data type string '" + dataTypeString + "' as type of ParameterDataType";
                    KitLogger.GetErrorLogger().Error(errorString);
                }
            }

            return ParameterDataType.NoType;
        }


        /// <summary>
        /// Returns the C# Type for the given ParameterDataType.
        /// IT THROWS an ArgumentOutOfRangeException if the data type is not supported.
        /// </summary>
        /// <param name="parameterDataType">Data type of the parameter.</param>
        /// <returns>Returns the type of the given paramvalue</returns>
        public static Type GetDotNetType(ParameterDataType parameterDataType)
        {
            // Double, Boolean, Index, String, PackedString and Empty have no mapping here and
            // throw.
            switch (parameterDataType)
            {
                case ParameterDataType.Int8: return typeof(sbyte);
                case ParameterDataType.Int16: return typeof(Int16);
                case ParameterDataType.Int32: return typeof(Int32);
                case ParameterDataType.Int64: return typeof(Int64);

                case ParameterDataType.Float: return typeof(float);
                case ParameterDataType.UInt8: //Also known as BitEnum
                case ParameterDataType.Enum: return typeof(byte);
                case ParameterDataType.UInt16: return typeof(UInt16);
                case ParameterDataType.UInt24: //Also known as UnsignedInteger
                case ParameterDataType.UInt32: return typeof(UInt32);
                case ParameterDataType.UInt64: return typeof(UInt64);
            }

            throw new ArgumentOutOfRangeException(string.Format("ParameterDataType '{0}' not supported for this method.", parameterDataType));
        }
    }
}
