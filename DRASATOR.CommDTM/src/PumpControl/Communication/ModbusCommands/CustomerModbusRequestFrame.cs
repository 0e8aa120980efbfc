/*
 * Builds the raw request bytes of a Modbus frame from its parts and renders them as hex text for
 * logging.
 */
using DRASATOR.DTMLib.Communication.Modbus;
using System;

namespace DRASATOR.CommDTM.PumpControl.Communication.ModbusCommands
{
	public class CustomerModbusRequestFrame : ModbusRequestFrameBase
	{
        public CustomerModbusRequestFrame()
			: base()
        {
        }

        public CustomerModbusRequestFrame(byte address, byte functionCode, byte[] headerInfo, byte[] requestData)
            : base(address, functionCode, headerInfo, requestData)
		{
		}

        /// <summary>
        /// Concatenates address, function code, header, data and CRC in that order; a null part
        /// counts as length 0 and is skipped. E.g. a 4-byte header, 2 data bytes and a 2-byte CRC
        /// give a 10-byte frame with data starting at index 6.
        /// </summary>
        public override byte[] Request
		{
			get
			{
                int headerLength = HeaderInfo == null ? 0 : HeaderInfo.Length;
                int requestDataLength = RequestData == null ? 0 : RequestData.Length;
                int crcLength = CRC == null ? 0 : CRC.Length;
				byte[] command = new byte[2 + headerLength + requestDataLength + crcLength];
				command[0] = this.DeviceAddress;
				command[1] = this.FunctionCode;
				// Running write position. It advances by each part's length even when the part is
				// empty.
				int destinitionIndex = 2;
                if (headerLength > 0)
                {
                    Buffer.BlockCopy(HeaderInfo, 0, command, destinitionIndex, headerLength);
                }
                destinitionIndex = destinitionIndex + headerLength;
                if (requestDataLength > 0)
                {
                    Buffer.BlockCopy(RequestData, 0, command, destinitionIndex, requestDataLength);
                }
                destinitionIndex = destinitionIndex + requestDataLength;
                if (crcLength > 0)
                {
                    Buffer.BlockCopy(CRC, 0, command, destinitionIndex, crcLength);
                }
				return command;
			}
		}

        /// <summary>
        /// Address and function code are shown as two-digit hex, e.g. 5 becomes "05".
        /// </summary>
        public override string ToString()
        {
            string headerInfo = ConvertToHexString(HeaderInfo);
            string requestData = ConvertToHexString(RequestData);
            string crc = ConvertToHexString(CRC);

            return string.Format("Address={0}; FunctionCode={1}; HeaderInfo={2}; RequestData={3}; CRC={4}",
                this.DeviceAddress.ToString("X").PadLeft(2, '0'), this.FunctionCode.ToString("X").PadLeft(2, '0'), headerInfo, requestData, crc);
        }
	}
}
