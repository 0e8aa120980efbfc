/*
 * Reads one device identification object through ReadDeviceIdentificationSubCommand and turns the
 * Modbus answer into a ProtocolResponseFrame. The object id comes from the constructor or
 * SetDeviceIdentificationCode and is used on every later execution. A Modbus exception becomes the
 * frame's Error, while a successful body is decoded as UTF-8 text into Data.
 */
using System;
using DRASATOR.CommDTM.PumpControl.Communication.CustomerModbusCommands;
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.Communication.Modbus;
using DRASATOR.DTMLib.Drivers;
using DRASATOR.LevelControlLib.Communication;

namespace DRASATOR.CommDTM.PumpControl.Communication.ModbusCommands
{
    public class DeviceIdentificationModbusCommand : CustomerModbusCommand
    {
        private byte mDeviceIdentificationCode;
        private ReadDeviceIdentificationSubCommand mReadDeviceIdentificationSubCommand;

        public DeviceIdentificationModbusCommand(IDriver driver, byte deviceIdentificationCode) : base(driver)
        {
            mDeviceIdentificationCode = deviceIdentificationCode;
            // The driver must also implement IDriverTransaction, or this cast throws.
            mReadDeviceIdentificationSubCommand = new ReadDeviceIdentificationSubCommand((IDriverTransaction)driver, mLogMessage);   
        }

        public void SetDeviceIdentificationCode(byte deviceIdentificationCode)
        {
            mDeviceIdentificationCode = deviceIdentificationCode;
        }

        protected override byte FunctionCodeModbusProtocol
        {
            get
            {
                return 0x2B;
            }
        }

        /// <summary>
        /// Address is fixed at 1, and FunctionCode echoes this command's service function code. The
        /// byte-received flags are copied in both outcomes.
        /// </summary>
        protected override ProtocolResponseFrame OnExecute(ProtocolRequestFrame protocolRequestFrame, RequestSettings requestSettings, ProtocolSettings protocolSettings)
        {
            ProtocolResponseFrame protocolResponse = new ProtocolResponseFrame();
            protocolResponse.Address = 1;
            protocolResponse.FunctionCode = GetFunctionCodeServiceProtocol();

            CustomerModbusResponseFrame modbusResponse = mReadDeviceIdentificationSubCommand.ReadDeviceIdentifictionInformation(requestSettings, protocolSettings, mDeviceIdentificationCode);
            protocolResponse.AreNotAllBytesReceived = modbusResponse.AreNotAllBytesReceived;
            protocolResponse.HasBytesReceived = modbusResponse.HasBytesReceived;
            if (modbusResponse.IsError)
            {
                // The exception code is stored as decimal text, e.g. 2 becomes "2".
                protocolResponse.Error = modbusResponse.ModbusExceptionCode.ToString();
            }
            else
            {
                if (modbusResponse.ResponseDataBody == null)
                {
                    // A success without a body is raised as an exception rather than returned as
                    // empty Data.
                    throw new Exception(string.Format("No response data received for device identification object id '{0}'", mDeviceIdentificationCode));
                }

                protocolResponse.Data = System.Text.Encoding.UTF8.GetString(modbusResponse.ResponseDataBody);
            }
            return protocolResponse;
        }

        /// <summary>
        /// Makes the sub-command log through the same delegate as this command.
        /// </summary>
        protected override void OnAssigningLoggingDelegate(LogMethodDelegate logMethodDelegate)
        {
            mReadDeviceIdentificationSubCommand.AssignLoggingDelegate(logMethodDelegate);
        }

    }
}
