/*
 * Response frame for the DRASATOR Modbus protocol, holding the sub code as an additional command
 * header after the address and function code. Response rebuilds the byte form in a buffer of
 * ReponseLength. An error frame writes only address, function code and exception code; a normal
 * frame adds the sub code, data header, body and CRC. ToString decrypts the body with the frame's
 * driver keys when logs are not encrypted. This changes only the log text, so the driver must be
 * the one whose keys encrypted the data.
 */
using System;
using DRASATOR.DTMLib.Communication.Modbus;
using static DRASATOR.DTMLib.Communication.Modbus.ModbusRequestFrameBase;
using DRASATOR.DTMLib.Drivers;

namespace DRASATOR.CommDTM.Communication.Modbus.DrasatorModbus
{
    public class DrasatorModbusResponseFrame : ModbusResponseFrameBase
    {
        /// <summary>
        /// Selects the key entry in DrasatorModbusEncryption used when ToString decrypts the body.
        /// </summary>
        protected readonly IDriver mDriver;

        public byte SubCode;

        public DrasatorModbusResponseFrame(IDriver driver)
        {
            this.mDriver = driver;
        }

        public override byte[] Response
        {
            get
            {
                if (IsError)
                {
                    // Only the first three bytes are written; the rest of the ReponseLength buffer
                    // stays zero.
                    byte[] errorModbusResponse = new byte[ReponseLength];

                    int i = 0;
                    errorModbusResponse[i++] = DeviceAddress;
                    errorModbusResponse[i++] = FunctionCode;
                    errorModbusResponse[i++] = ModbusExceptionCode;
                    return errorModbusResponse;
                }
                else
                {
                    byte[] modbusResponse = new byte[ReponseLength];

                    int i = 0;
                    modbusResponse[i++] = DeviceAddress;
                    modbusResponse[i++] = FunctionCode;
                    modbusResponse[i++] = SubCode;

                    int start = i;

                    if (DataHeader != null && DataHeader.Length > 0)
                    {
                        Buffer.BlockCopy(DataHeader, 0, modbusResponse, start, DataHeader.Length);
                        start += DataHeader.Length;
                    }

                    // A non-zero exception code replaces the sub code at index 2 even in a
                    // non-error frame.
                    if (ModbusExceptionCode != 0)
                    {
                        modbusResponse[2] = ModbusExceptionCode;
                    }

                    if (ResponseDataBody != null)
                    {
                        Buffer.BlockCopy(ResponseDataBody, 0, modbusResponse, start, ResponseDataBody.Length);
                        start += ResponseDataBody.Length;
                    }

                    if (CRC != null)
                        Buffer.BlockCopy(CRC, 0, modbusResponse, start, CRC.Length);

                    return modbusResponse;
                }
            }
        }

        /// <summary>
        /// The setter reads value[0] and value[1], so it needs at least two bytes.
        /// </summary>
        public override byte[] CommandHeader
        {
            get
            {
                return new[] {DeviceAddress, FunctionCode};
            }
            set
            {
                DeviceAddress = value[0];
                FunctionCode = value[1];
            }
        }

        /// <summary>
        /// The setter reads only value[0] and throws on an empty array.
        /// </summary>
        public override byte[] AdditionalCommandHeader
        {
            get
            {
                return new[] {SubCode};
            }
            set
            {
                SubCode = value[0];
            }
        }

        public override string ToString ()
        {
            string lResponse = "";

            if (IsLogEncrypted)
            {
                lResponse = ConvertToHexString(ResponseDataBody);
            }
            else
            {
                if (ResponseDataBody != null)
                {
                    // Decrypts a copy for display only; ResponseDataBody itself is not changed.
                    lResponse = ConvertToHexString(DrasatorModbusEncryption.DecryptValue(mDriver, ResponseDataBody));
                }
            }

            string crc = ConvertToHexString (CRC);
            if (IsError)
            {
                string lErrorResponse = "Address={0}; FunctionCode={1}; SubCode={2}; ExceptionType={3}; CRC={4}";

                return string.Format (lErrorResponse, DeviceAddress.ToString ("X").PadLeft (2, '0'), FunctionCode.ToString ("X").PadLeft (2, '0'), SubCode.ToString ("X").PadLeft(2, '0'), ModbusExceptionCode.ToString ("X"), crc);
            }
            else
            {
                string dataHeader = ConvertToHexString (DataHeader);

                // The sub code is appended to the header hex, so it appears both there and in the
                // SubCode field.
                if (AdditionalCommandHeader != null && AdditionalCommandHeader.Length > 0)
                    dataHeader += ConvertToHexString(AdditionalCommandHeader);

                string messageText = string.Format ("Address={0}; FunctionCode={1};  SubCode={2}; HeaderInfo={3}; ResponseData={4}; CRC={5}", DeviceAddress.ToString("X").PadLeft(2, '0'), FunctionCode.ToString("X").PadLeft(2, '0'), SubCode.ToString("X").PadLeft(2, '0'), dataHeader, lResponse, crc);

                // The marker tells that ResponseData was shown after decryption.
                if (!IsLogEncrypted)
                    messageText += "; decrypted";
                return messageText;
            }
        }
    }
}
