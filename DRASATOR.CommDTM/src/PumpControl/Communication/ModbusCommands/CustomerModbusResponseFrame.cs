/*
 * Represents a Modbus response and reassembles its bytes in order: address, function code,
 * optional data header, the exception code when one is set, the response body and the CRC.
 * CommandHeader exposes and accepts just the address and function code. ToString picks an
 * exception layout or a data layout for logging.
 */
using DRASATOR.DTMLib.Communication.Modbus;
using static DRASATOR.DTMLib.Communication.Modbus.ModbusRequestFrameBase;
using System;

namespace DRASATOR.CommDTM.PumpControl.Communication.ModbusCommands
{
	public class CustomerModbusResponseFrame : ModbusResponseFrameBase
	{
        public CustomerModbusResponseFrame()
            : base()
        {
        }

        /// <summary>
        /// Sets every part explicitly: no header, body or CRC, exception code 0 and not
        /// acknowledged.
        /// </summary>
        public CustomerModbusResponseFrame(byte address, byte functionCode)
            : base (address, functionCode)
		{
			this.DeviceAddress = address;
			this.FunctionCode = functionCode;
			this.DataHeader = null;
			this.ResponseDataBody = null;
            this.CRC = null;
            this.ModbusExceptionCode = 0;
            this.IsAcknowledge = false;
		}

		public override byte[] Response
		{
			get
			{
                // The buffer length comes from ReponseLength, not from the parts. If it is larger,
                // the trailing bytes stay zero; if it is smaller, a copy throws.
                byte[] response = new byte[this.ReponseLength];
                int responseDestinitationIndex = 0;
                response[responseDestinitationIndex++] = this.DeviceAddress;
                response[responseDestinitationIndex++] = this.FunctionCode;
                if (this.DataHeader != null && this.DataHeader.Length != 0)
                {
                    Buffer.BlockCopy(this.DataHeader, 0, response, responseDestinitationIndex, this.DataHeader.Length);
                    responseDestinitationIndex = responseDestinitationIndex + this.DataHeader.Length;
                }
                // 0 means no exception, so the code byte is written only when nonzero, between the
                // data header and the body.
                if (ModbusExceptionCode != 0)
                {
                    response[responseDestinitationIndex] = this.ModbusExceptionCode;
                    responseDestinitationIndex++;
                }
                if (this.ResponseDataBody != null && this.ResponseDataBody.Length != 0)
                {
                    Buffer.BlockCopy(this.ResponseDataBody, 0, response, responseDestinitationIndex, this.ResponseDataBody.Length);
                    responseDestinitationIndex = responseDestinitationIndex + this.ResponseDataBody.Length;
                }
                if (this.CRC != null && CRC.Length != 0)
                {
                    Buffer.BlockCopy(this.CRC, 0, response, responseDestinitationIndex, this.CRC.Length);
                }
                return response;
			}
		}

		public override byte[] CommandHeader
		{
			get
			{
                return new byte[] { this.DeviceAddress, this.FunctionCode };

			}
			// Takes the first two bytes as address and function code. value needs at least two
			// entries; any further bytes are ignored.
			set
			{
                DeviceAddress = value[0];
                FunctionCode = value[1];
			}
		}

        public override byte[] AdditionalCommandHeader
        {
            get
            {
                return new byte[] { }; 
            }
            // Writes are ignored; the getter always returns an empty array.
            set
            {
            }
        }

        public override string ToString()
        {
            string dataHeader = ConvertToHexString(this.DataHeader);
            string responseDataBody = ConvertToHexString(this.ResponseDataBody);
            string crc = ConvertToHexString(this.CRC);

            // Error responses show the exception code in unpadded hex in place of the header and
            // body.
            if (IsError)
            {
                return string.Format("Address={0}; FunctionCode={1}; ExceptionType={2}; CRC={3}",
                   this.DeviceAddress.ToString("X").PadLeft(2, '0'), this.FunctionCode.ToString("X").PadLeft(2, '0'), this.ModbusExceptionCode.ToString("X"), crc);
            }
            else
            {
                return string.Format("Address={0}; FunctionCode={1}; DataHeaderInfo={2}; ResponseData={3}; CRC={4}",
                    this.DeviceAddress.ToString("X").PadLeft(2, '0'), this.FunctionCode.ToString("X").PadLeft(2, '0'), dataHeader, responseDataBody, crc);
            }
        }
    }
}
