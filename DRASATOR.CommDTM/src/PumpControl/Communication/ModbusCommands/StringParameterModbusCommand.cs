/*
 * Reads one device-identification object whose code comes from the request's data string instead
 * of being fixed. The number in the string is reduced to its last two hex digits, its low byte,
 * and set as the identification code just before the inherited execution runs. Parsing failures
 * don't throw; they fall back to fixed codes.
 */
using System;
using DRASATOR.CommDTM.Communication.Modbus;
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.Drivers;

namespace DRASATOR.CommDTM.PumpControl.Communication.ModbusCommands
{
    public class StringParameterModbusCommand : DeviceIdentificationModbusCommand
    {
        /// <summary>
        /// The code passed to the base here is 0; OnExecute sets the code for each request before
        /// delegating.
        /// </summary>
        public StringParameterModbusCommand(IDriver driver)
            : base(driver, 0)
        {
        }

        protected override ProtocolResponseFrame OnExecute(ProtocolRequestFrame protocolRequestFrame, RequestSettings requestSettings, ProtocolSettings protocolSettings)
        {
            byte readDeviceIdCode = GetDeviceIdentificationCode(protocolRequestFrame.Data);
            SetDeviceIdentificationCode(readDeviceIdCode);
            return base.OnExecute(protocolRequestFrame, requestSettings, protocolSettings);
        }

        private byte GetDeviceIdentificationCode(string data)
        {
            // Example: "300;" is trimmed to "300", which is 0x12C. Keeping the last two hex digits
            // gives "2c", so code 0x2C is used. A short value such as "5" stays 5.
            data = data.Trim(';');
            int functionId = ConvertToFunctionId(data);

            string functionIdInHexString = ConvertToDeviceIdentificationCodeHexString(functionId);
            return ConvertToDeviceIdentificationCode(functionIdInHexString);
        }

        private int ConvertToFunctionId(string data)
        {
            // Text that isn't a whole number leaves -1, whose hex form "ffffffff" becomes code
            // 0xFF.
            int functionId = -1;
            try
            {
                functionId = Convert.ToInt32(data);
            }
            catch
            {
            }
            return functionId;
        }

        private string ConvertToDeviceIdentificationCodeHexString(int functionId)
        {
            string hexCode = Convert.ToString(functionId, 16);
            string deviceIdentificationCode = "";
            if (hexCode.Length > 2)
            {
                deviceIdentificationCode = hexCode.Substring(hexCode.Length - 2);
            }
            else
            {
                deviceIdentificationCode = hexCode;
            }
            return deviceIdentificationCode;
        }

        private byte ConvertToDeviceIdentificationCode(string deviceIdentificationCodeInHexString)
        {
            byte id = 0;
            try
            {
                id = Convert.ToByte(deviceIdentificationCodeInHexString, 16);
            }
            catch
            {
            }
            return id;
        }

    }
}
