/*
 * Abstract base for Modbus request frames. It holds the device address, function code, header
 * bytes, data bytes and CRC as public fields, and a derived class builds the full frame in
 * Request. The parameterized constructor stores references to the given arrays and leaves CRC
 * null, to be filled in later. ConvertToHexString formats any byte array for display.
 */
namespace DRASATOR.DTMLib.Communication.Modbus
{
    public abstract class ModbusRequestFrameBase
    {
        #region Properties

        /// <summary>
        /// Device address
        /// </summary>
        public byte DeviceAddress;

        /// <summary>
        /// Function code
        /// </summary>
        public byte FunctionCode;

        /// <summary>
        /// Data header
        /// </summary>
        public byte[] HeaderInfo;

        /// <summary>
        /// Data
        /// </summary>
        public byte[] RequestData;

        /// <summary>
        /// CRC
        /// </summary>
        public byte[] CRC;

        /// <summary>
        /// Request
        /// </summary>
        public abstract byte[] Request { get; }

        #endregion

        #region Protected constructors

        /// <summary>
        /// Constructors
        /// </summary>
        protected ModbusRequestFrameBase()
        {
        }

        /// <summary>
        /// Constructors
        /// </summary>
        /// <param name="deviceAddress"></param>
        /// <param name="functionCode"></param>
        /// <param name="headerInfo"></param>
        /// <param name="requestData"></param>
        protected ModbusRequestFrameBase(byte deviceAddress, byte functionCode, byte[] headerInfo, byte[] requestData)
        {
            DeviceAddress = deviceAddress;
            FunctionCode = functionCode;
            HeaderInfo = headerInfo;
            RequestData = requestData;
            CRC = null;
        }

        #endregion

        #region Public member functions

        /// <summary>
        /// Formats each byte as two uppercase hex digits followed by a colon, so {0x0A, 0xFF} gives
        /// "0A:FF:" with a trailing colon; null or empty input returns an empty string.
        /// </summary>
        public static string ConvertToHexString(byte[] bytes)
        {
            string bytesString = "";

            if (bytes != null && bytes.Length > 0)
            {
                for (int i = 0; i < bytes.Length; i++)
                {
                    // PadLeft adds the leading zero that ToString("X") drops for values below 16,
                    // e.g. 0x0A becomes "A" and then "0A".
                    bytesString += bytes[i].ToString("X").PadLeft(2,'0') + ":";
                }
            }

            return bytesString;
        }

        #endregion

    }
}
