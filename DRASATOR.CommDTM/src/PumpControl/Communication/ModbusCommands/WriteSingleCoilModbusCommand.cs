/*
 * Sends a Modbus write-single-coil request (function 0x05). The coil address is a settable command
 * id, and the value is always 0xFF00, the standard ON value. The response is expected as a 2-byte
 * header plus a fixed 4-byte body.
 */
using DRASATOR.CommDTM.PumpControl.Communication.CustomerModbusCommands;
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.Communication.Modbus;
using DRASATOR.DTMLib.Drivers;
using DRASATOR.DTMLib.Parameter;

namespace DRASATOR.CommDTM.PumpControl.Communication.ModbusCommands
{
    public class WriteSingleCoilModbusCommand : CustomerModbusCommand
    {
        private ModbusCoilCommandId mCoilCommandId;

        protected override bool HasFixedResponseDataBodyLength
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Write-single-coil responses echo the coil address and value, which gives a constant
        /// 4-byte body.
        /// </summary>
        protected override byte FixedResponseDataBodyLength
        {
            get
            {
                return 4;
            }
        }

        protected override int LengthResponseHeaders
        {
            get
            {
                return 2;
            }
        }

        public WriteSingleCoilModbusCommand(IDriver driver, ModbusCoilCommandId coilCommandId)
            : base(driver)
        {
            mCoilCommandId = coilCommandId;
        }

        /// <summary>
        /// Lets one instance be reused for another coil before the next execution.
        /// </summary>
        public void SetCoilCommandId(ModbusCoilCommandId coilCommandId)
        {
            mCoilCommandId = coilCommandId;
        }

        protected override byte FunctionCodeModbusProtocol
        {
            get
            {
                return 0x05;
            }
        }

        protected override void OnConvertToModbusProtocolRequest(ProtocolRequestFrame protocolRequestFrame, RequestSettings requestSettings, ModbusRequestFrameBase modbusRequestFrame)
        {
            // The request data is four bytes: the coil command id as a 16-bit value, followed by
            // 0xFF00.
            byte[] data = new byte[4];
            int idx = 0;
            IOFrame.AddValue(data, ref idx, (ushort)mCoilCommandId);
            IOFrame.AddValue(data, ref idx, 0xff00);
            modbusRequestFrame.RequestData = data;
        }
    }
}
