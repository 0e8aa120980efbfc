/*
 * Static helpers for semicolon-separated request data, in which field 0 holds the address and
 * field 1 the value, plus a byte copy into a request buffer.
 */
using System;
using Ixmetia.DTMKit.Trace;

namespace DRASATOR.CommDTM.Communication.Modbus
{
    public class CommandHelpers
    {
        public static byte ModbusDeviceAddress = 247;

        public static string GetValueFromRequestData(string data)
        {
            return GetFromRequestData(data, 1);
        }

        public static uint GetAddressFromRequestData(string data)
        {
            // Convert.ToUInt32 throws when field 0 is not numeric.
            return Convert.ToUInt32(GetFromRequestData(data, 0));
        }

        /// <summary>
        /// Copies bytes in order starting at offset. The buffer needs room for all of them, or an
        /// index exception follows.
        /// </summary>
        public static void AssignValueToRequestData(byte[] requestData, int offset, byte[] valueInBytes)
        {
            foreach (var item in valueInBytes)
            {
                requestData[offset] = item;
                offset++;
            }
        }

        /// <summary>
        /// For "12;5;", index 0 gives "12", index 1 gives "5" and index 2 gives the empty trailing
        /// field. Null, empty or too-short data throws.
        /// </summary>
        public static string GetFromRequestData(string data, int indexInRequestData)
        {
            if (data != null && data.Length > 0)
            {
                string[] parts = data.Split(';');
                if (parts.Length >= (indexInRequestData + 1))
                {
                    try
                    {
                        return parts[indexInRequestData];
                    }
                    catch (Exception ex)
                    {
                        KitLogger.GetErrorLogger().Error(ex.ToString());
                    }
                }
            }

            throw new Exception(string.Format("Error on trying to get index '{0}' from request data '{1}'.", indexInRequestData, data));
        }
    }
}
