/*
 * Reads and writes device parameters held in Modbus holding registers, using customer frames with
 * the read-holding-register and write-multiple-register function codes. A parameter's data type
 * decides how many 16-bit registers it spans. It also decides how a decimal string is turned into
 * bytes before writing, and how response bytes are turned back into a decimal string; both
 * directions reverse BitConverter's byte order, so the most significant byte comes first on a
 * little-endian host. Reads and writes each go through their own customer sub-command, which sends
 * the frame and returns the response; both sub-commands get the same logging delegate.
 */
using System;
using System.Text;
using DRASATOR.CommDTM.Communication.Modbus;
using DRASATOR.CommDTM.PumpControl.Communication.CustomerModbusCommands;
using DRASATOR.DTMLib.Drivers;
using DRASATOR.DTMLib.Communication;
using Ixmetia.ProtocolContract;
using Ixmetia.DTMKit.DeviceDescription;
using DRASATOR.DTMLib.Parameter;
using DRASATOR.LevelControlLib.Communication;

namespace DRASATOR.CommDTM.PumpControl.Communication.ModbusCommands
{
    public class RegisterModbusSubCommand
    {
        private const int OFFSET_32BIT_PARAMETERS = 16384;
        private const int OFFSET_8_16BIT_PARAMETERS = 0;
        private const int OFFSET_FUNCTION_PARAMETERS = 32768;

        private readonly ModbusSubCommandBase mReadHoldingRegisterSubCommandBase;
        private readonly ModbusSubCommandBase mWriteMultipleRegisterSubCommandBase;

        public RegisterModbusSubCommand(IDriverTransaction driver, StringBuilder logMessage)
        {
            // The read response is set up with a 3-byte header and no fixed body length. The write
            // response is set up with a 2-byte header and a fixed 4-byte body.
            mReadHoldingRegisterSubCommandBase = new CustomerModbusSubCommand(driver, logMessage, 3, false, 0);
            mWriteMultipleRegisterSubCommandBase = new CustomerModbusSubCommand(driver, logMessage, 2, true, 4);
        }

        /// <summary>
        /// The device address is cast to a byte, so only its low 8 bits reach the frame.
        /// </summary>
        private static CustomerModbusRequestFrame BuildRegistersRequestFrame(ModbusFunctionCode functionCode, ParameterDataType dataType, ushort deviceAddress, ushort internalId, Byte[] value = null)
        {
            return new CustomerModbusRequestFrame()
            {
                DeviceAddress = (byte)deviceAddress,
                FunctionCode = (byte)functionCode,
                RequestData = BuildRegistersRequestData(dataType, internalId, value),
            };
        }

        /// <summary>
        /// Build Registers Request Data
        /// value is null for function code 03 (read holding register) and >0 for function code 10 (write multiple register)
        /// Build MODBUS frame using DataType, can be 16 32 and 64 bit data 
        /// </summary>
        /// <param name="dataType">ParameterDataType</param>
        /// <param name="internalId">ushort</param>
        /// <param name="value">byte[]</param>
        /// <returns>byte[]</returns>
        public static byte[] BuildRegistersRequestData(ParameterDataType dataType, ushort internalId, byte[] value)
        {
            int index = 0;
            byte maxLengthinBytes = GetLengthValueInBytes(dataType);
            // Example: Int32 gives 4 bytes and 2 registers, and UInt64 gives 8 bytes and 4
            // registers. UInt8 still uses one full register.
            ushort noOfRegisters = (ushort)(maxLengthinBytes / 2);//2 registers needed for 32 Bit, 1 for 16 bit

            //4 Bytes: 2 Byte MAX PARAMETER ADD + 2 Byte for Vector Size
            int requestDataSize = 4;

            // For a write, the data grows by a byte-count byte plus the value itself: an Int32
            // write takes 4 + 1 + 4 = 9 bytes, while a read stays at 4.
            if (value != null)
            {
                requestDataSize += 1;//1 Byte attribute Length
                requestDataSize += maxLengthinBytes;//2 or 4 Bytes for parameter value
            }

            byte[] ret = new byte[requestDataSize];

            // The order on the wire is parameter id, then register count, then (for writes only)
            // byte count and value.
            IOFrame.AddValue(ret, ref index, internalId);
            IOFrame.AddValue(ret, ref index, noOfRegisters);

            if (value != null)
            {
                ret[index++] = maxLengthinBytes;
                // The value is placed right after the byte-count byte, at index 5.
                CommandHelpers.AssignValueToRequestData(ret, index, value);
            }

            return ret;
        }

        /// <summary>
        /// Get Length Value in Bytes
        /// For 16 Bit -> 2; for 32 Bit -> 4; for 64 Bit -> 8
        /// </summary>
        /// <param name="dataType">ParameterDataType</param>
        /// <returns>byte</returns>
        public static byte GetLengthValueInBytes(ParameterDataType dataType)
        {
            // 8-bit, Bool and Enum types still take a whole 16-bit register.
            switch (dataType)
            {
                case ParameterDataType.UInt8:
                case ParameterDataType.Int8:
                case ParameterDataType.UInt16:
                case ParameterDataType.Int16:
                    return 2;
                case ParameterDataType.UInt32:
                case ParameterDataType.Int32:
                    return 4;
                case ParameterDataType.UInt64:
                case ParameterDataType.Int64:
                    return 8;
                case ParameterDataType.Bool:
                case ParameterDataType.Enum:
                    return 2;
                case ParameterDataType.String:
                case ParameterDataType.Float:
                case ParameterDataType.Binary:
                    // String, Float and Binary are rejected with a plain Exception, and so is
                    // NoType. Any other enum value throws ArgumentOutOfRangeException.
                    throw new Exception(string.Format("Data type '{0}' not possible for this command.", dataType.ToString()));
                case ParameterDataType.NoType:
                    throw new Exception("No data type specified.");
                default:
                    throw new ArgumentOutOfRangeException("dataType", "Unknown data type for this command.");
            }
        }

        public CustomerModbusResponseFrame ReadHoldingRegisterValue(RequestSettings requestSettings, ProtocolSettings protocolSettings, ushort deviceAddress, ushort internalId)
        {

            // A read sends no value, so the request holds only the id and the register count. The
            // register count comes from requestSettings.ParameterDataType.
            var modbusRequestFrame = BuildRegistersRequestFrame(ModbusFunctionCode.ReadHoldingRegister, requestSettings.ParameterDataType, deviceAddress, internalId, null);

            // The cast holds because the customer sub-command creates CustomerModbusResponseFrame
            // instances for its responses.
            return (CustomerModbusResponseFrame)mReadHoldingRegisterSubCommandBase.Execute(modbusRequestFrame, requestSettings, protocolSettings);
        }

        public static ushort ConvertInternalIdFromStringToUInt16(string address)
        {
            // Throws FormatException for non-numeric text and OverflowException for values outside
            // 0 to 65535.
            return Convert.ToUInt16(address);
        }

        public CustomerModbusResponseFrame WriteMultipleRegisters(RequestSettings requestSettings, ProtocolSettings protocolSettings, ushort deviceAddress, ushort internalId, string value)
        {

            CustomerModbusRequestFrame modbusRequestFrame;
            // With no value, the write frame carries only the id and the register count, with no
            // byte count or data.
            if (string.IsNullOrEmpty(value))
            {
                modbusRequestFrame = BuildRegistersRequestFrame(ModbusFunctionCode.WriteMultipleRegister, requestSettings.ParameterDataType, deviceAddress, internalId);
            }
            else
            {
                // The string is converted to register bytes first. An unsupported type or a bad
                // number throws here, before anything is sent.
                byte[] bytedata = GetValueInBytes(value, requestSettings.ParameterDataType);

                modbusRequestFrame = BuildRegistersRequestFrame(ModbusFunctionCode.WriteMultipleRegister, requestSettings.ParameterDataType, deviceAddress, internalId, bytedata);
            }

            return (CustomerModbusResponseFrame)mWriteMultipleRegisterSubCommandBase.Execute(modbusRequestFrame, requestSettings, protocolSettings);
        }

        public static string GetValueStringOfParameter(byte[] responseData, ParameterDataType parameterDataType)
        {
            string valueAsString = "";

            if (responseData.Length == 2)
            {
                // Bytes are reversed before BitConverter, so the first response byte is taken as
                // most significant on a little-endian host. Example: 0xFF 0xFE gives -2 for a
                // signed type and 65534 for an unsigned one.
                byte[] reverse = { responseData[1], responseData[0] };
                if (ParameterDataTypeUtil.IsSignedParameter(parameterDataType))
                {
                    valueAsString = BitConverter.ToInt16(reverse, 0).ToString();
                }
                else
                {
                    valueAsString = BitConverter.ToUInt16(reverse, 0).ToString();
                }
            }
            else if (responseData.Length == 4)
            {
                byte[] reverse = { responseData[3], responseData[2], responseData[1], responseData[0] };
                if (ParameterDataTypeUtil.IsSignedParameter(parameterDataType))
                {
                    valueAsString = BitConverter.ToInt32(reverse, 0).ToString();
                }
                else
                {
                    valueAsString = BitConverter.ToUInt32(reverse, 0).ToString();
                }
            }
            else if (responseData.Length == 8)
            {
                byte[] reverse = { responseData[7], responseData[6], responseData[5], responseData[4],
                                   responseData[3], responseData[2], responseData[1], responseData[0] };
                if (ParameterDataTypeUtil.IsSignedParameter(parameterDataType))
                {
                    valueAsString = BitConverter.ToInt64(reverse, 0).ToString();
                }
                else
                {
                    valueAsString = BitConverter.ToUInt64(reverse, 0).ToString();
                }
            }
            else
            {
                // Any body length other than 2, 4 or 8 bytes throws.
                throw new Exception("Bad response body length. Has to be 2 or 4 Bytes.");
            }

            return valueAsString;
        }

        private byte[] GetValueInBytes(string valueAsString, ParameterDataType parameterDataType)
        {
            byte[] dataInByteFormat = new byte[0];
            // The decimal string is parsed with Convert, which throws FormatException for
            // non-numeric text and OverflowException when the value does not fit the chosen width.
            switch (parameterDataType)
            {
                case ParameterDataType.UInt8:
                case ParameterDataType.Int8:
                case ParameterDataType.UInt16:
                case ParameterDataType.Int16:
                case ParameterDataType.Enum:
                    // 8-bit and Enum types are parsed at 16-bit width, signed or unsigned as
                    // IsSignedParameter decides, so they fill one register. Example: "300" as
                    // UInt16 gives GetBytes 0x2C 0x01, which is returned as 0x01 0x2C.
                    if (ParameterDataTypeUtil.IsSignedParameter(parameterDataType))
                    {
                        dataInByteFormat = BitConverter.GetBytes(Convert.ToInt16(valueAsString));
                    }
                    else
                    {
                        dataInByteFormat = BitConverter.GetBytes(Convert.ToUInt16(valueAsString));
                    }
                    return new byte[] { dataInByteFormat[1], dataInByteFormat[0] };
                case ParameterDataType.UInt32:
                case ParameterDataType.Int32:

                    if (ParameterDataTypeUtil.IsSignedParameter(parameterDataType))
                    {
                        dataInByteFormat = BitConverter.GetBytes(Convert.ToInt32(valueAsString));
                    }
                    else
                    {
                        dataInByteFormat = BitConverter.GetBytes(Convert.ToUInt32(valueAsString));
                    }

                    return new byte[] { dataInByteFormat[3], dataInByteFormat[2], dataInByteFormat[1], dataInByteFormat[0] };
                case ParameterDataType.UInt64:
                case ParameterDataType.Int64:

                    if (ParameterDataTypeUtil.IsSignedParameter(parameterDataType))
                    {
                        dataInByteFormat = BitConverter.GetBytes(Convert.ToInt64(valueAsString));
                    }
                    else
                    {
                        dataInByteFormat = BitConverter.GetBytes(Convert.ToUInt64(valueAsString));
                    }

                    // The same reversal applies to 64-bit values, giving 8 bytes for four
                    // registers.
                    return new byte[] { dataInByteFormat[7], dataInByteFormat[6], dataInByteFormat[5], dataInByteFormat[4],
                                        dataInByteFormat[3], dataInByteFormat[2], dataInByteFormat[1], dataInByteFormat[0] };
                case ParameterDataType.NoType:
                case ParameterDataType.Float:
                case ParameterDataType.Bool:
                case ParameterDataType.String:
                case ParameterDataType.Binary:
                default:
                    // Bool, Float, String, Binary and NoType have no conversion here and throw
                    // ArgumentOutOfRangeException.
                    throw new ArgumentOutOfRangeException("parameterDataType", "No valid data type for this method.");
            }
        }

        public void AssignLoggingDelegate(LogMethodDelegate logMethodDelegate)
        {
            // Both sub-commands get the same delegate, so reads and writes log the same way.
            mReadHoldingRegisterSubCommandBase.AssignLoggingDelegate(logMethodDelegate);
            mWriteMultipleRegisterSubCommandBase.AssignLoggingDelegate(logMethodDelegate);
        }
    }
}
