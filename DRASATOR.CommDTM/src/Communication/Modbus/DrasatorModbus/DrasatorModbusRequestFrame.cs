/*
 * Request frame for the DRASATOR Modbus protocol, holding a sub code after the function code and a
 * separate plaintext copy of the request data used only in log text. Request assembles the
 * address, function code and sub code, then header info, request data and CRC, skipping any part
 * that is null. ToString prints RequestDataDecrypted when it is set, marks the line as decrypted,
 * and otherwise prints the RequestData that is sent.
 */
using System;
using DRASATOR.DTMLib.Communication.Modbus;

namespace DRASATOR.CommDTM.Communication.Modbus.DrasatorModbus
{
    public class DrasatorModbusRequestFrame : ModbusRequestFrameBase
    {
        /// <summary>
        /// Written as the third byte, directly after the function code.
        /// </summary>
        public byte SubCode;

        public DrasatorModbusRequestFrame ()
        {
        }

        public override byte[] Request
        {
            get
            {
                // Null parts count as zero length and are skipped when copying.
                int headerInfoLength = HeaderInfo == null ? 0 : HeaderInfo.Length;
                int requestDataLength = RequestData == null ? 0 : RequestData.Length;
                int crcLength = CRC == null ? 0 : CRC.Length;
                int functionCodeLength = 1;
                int subCodeLength = 1;
                int lengthSize = 1;

                byte[] modbusRequest = new byte[functionCodeLength + subCodeLength + lengthSize + headerInfoLength + requestDataLength + crcLength];
                int i = 0;
                modbusRequest[i++] = DeviceAddress;
                modbusRequest[i++] = FunctionCode;
                modbusRequest[i++] = SubCode;

                // Variable parts start at index 3, after the three fixed header bytes.
                int start = i;

                if (headerInfoLength > 0)
                    Buffer.BlockCopy (HeaderInfo, 0, modbusRequest, start, headerInfoLength);

                start += headerInfoLength;

                if (requestDataLength > 0)
                    Buffer.BlockCopy (RequestData, 0, modbusRequest, start, requestDataLength);
                
                start += requestDataLength;

                if (crcLength > 0)
                    Buffer.BlockCopy (CRC, 0, modbusRequest, start, crcLength);

                return modbusRequest;
            }
        }
        
        /// <summary>
        /// Header values are printed as two-digit hex, e.g. address 0x5 becomes "05".
        /// </summary>
        public override string ToString()
        {
            string headerInfo = ConvertToHexString(HeaderInfo);
            string requestData = "";
            if (RequestDataDecrypted != null)
            {
                requestData = ConvertToHexString(RequestDataDecrypted);
            }
            else
            {
                requestData = ConvertToHexString(RequestData);
            }
             string crc = ConvertToHexString(CRC);

            string messageText = string.Format("Address={0}; FunctionCode={1}; SubCode={2}; HeaderInfo={3}; RequestData={4}; CRC={5}",
                DeviceAddress.ToString("X").PadLeft(2, '0'), FunctionCode.ToString("X").PadLeft(2, '0'), SubCode.ToString("X").PadLeft(2, '0'),headerInfo, requestData, crc);

            if (RequestDataDecrypted != null)
                messageText = messageText + "; decrypted"; 
            return messageText;
 
        }

        /// <summary>
        /// Set by DrasatorModbusCommand only when the value is encrypted and logs are not, so a
        /// non-null value always means RequestData differs from what is printed.
        /// </summary>
        private byte[] mRequestDataDecrypted;
        public byte[] RequestDataDecrypted
        {
            get { return mRequestDataDecrypted; }
            set { mRequestDataDecrypted = value; }
        }
    }
}
