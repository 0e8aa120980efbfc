/*
 * Adapts the shared Modbus sub-command base to the customer frame format: it supplies the customer
 * response frame type, a two-byte command header with no extra header bytes, and the exception
 * codes used for unknown (0xFF) and busy (0x06) errors. A response counts as acknowledged when its
 * bytes equal the request that was sent.
 */
using System.Text;
using DRASATOR.CommDTM.PumpControl.Communication.ModbusCommands;
using DRASATOR.CommDTM.Communication.Modbus;
using DRASATOR.DTMLib.Communication.Modbus;
using DRASATOR.DTMLib.Drivers;

namespace DRASATOR.CommDTM.PumpControl.Communication.CustomerModbusCommands
{
	public class CustomerModbusSubCommand : ModbusSubCommandBase
    {
        public CustomerModbusSubCommand(IDriverTransaction driver, StringBuilder logMessage, int lengthResponseHeaders, bool hasFixedResponseDataBodyLength, int fixedResponseDataBodyLength)
            : base(driver, logMessage, lengthResponseHeaders, hasFixedResponseDataBodyLength, fixedResponseDataBodyLength)
        {
        }

        protected override ModbusResponseFrameBase NewModbusResponseFrame()
        {
            return new CustomerModbusResponseFrame();
        }

        protected override int GetCommandHeaderLength()
        {
            return 2;
        }

        protected override int GetAddtionalCommandHeaderLength()
        {
            return 0;
        }

        protected override byte UnknownErrorExceptionCode
        {
            get
            {
                return 0xFF;
            }
        }

        protected override byte BusyErrorExceptionCode
        {
            get
            {
                return 0x06;
            }
        }

        protected override bool IsModbusExceptionOccurred(byte modbusExceptionCode)
        {
            // Only exception code 0x05 (Acknowledge) is not treated as an exception; every other
            // code is, including the busy code 0x06.
            return !(modbusExceptionCode == 0x05); // Acknowledge
        }

        protected override bool IsAcknowledged(ModbusResponseFrameBase modbusResponseFrame)
        {
            // This is an echo check: the whole response must match the stored request byte for
            // byte.
            return IsEqual(modbusResponseFrame.Response, mModbusRequest);
        }
    }
}
