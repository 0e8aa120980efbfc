/*
 * Handles a string-parameter request by turning it into an ordinary single-parameter read or
 * write. The second ';'-separated field of the request data picks the direction: "1" gives a write
 * and anything else gives a read. The request is rebuilt as a GET_PARAMETER_USING_ID or
 * PUT_PARAMETER_USING_ID frame addressed to CommandHelpers.ModbusDeviceAddress. It is then handed
 * to one of two inner commands created at construction. Logging delegates and the service-protocol
 * function code given to this command are passed on to both inner commands, so whichever one runs
 * is set up the same way.
 */
using System;
using DRASATOR.CommDTM.Communication;
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.Drivers;
using DRASATOR.LevelControlLib.Communication;

namespace DRASATOR.CommDTM.Communication.Modbus.DrasatorModbus.Commands
{
    public class StringParameterDrasatorModbus : ProtocolCommand
    {
        private ReadSingleParameterDrasatorModbus mReadSingleParamterCommand;
        private WriteSingleParameterDrasatorModbus mWriteSingleParameterCommand;

        /// <summary>
        /// Both inner commands are built on this command's Driver with the same log-encryption
        /// flag, so a read and a write go through the same driver instance.
        /// </summary>
        public StringParameterDrasatorModbus(IDriver driver, bool isLogEncrypted) : base(driver)
        {
            mReadSingleParamterCommand = new ReadSingleParameterDrasatorModbus(Driver, isLogEncrypted);
            mWriteSingleParameterCommand = new WriteSingleParameterDrasatorModbus(Driver, isLogEncrypted);
        }

        public override ProtocolResponseFrame Execute(ProtocolRequestFrame protocolRequestFrame, RequestSettings requestSettings, ProtocolSettings protocolSettings)
        {
            // Only the read/write flag is tested here, not the function code, so an empty flag, a
            // missing flag or any value other than "1" falls through to a read.
            if (IsStringParameterDownload(protocolRequestFrame))
            {
                return WriteSingleParameter(protocolRequestFrame, requestSettings, protocolSettings);
            }
            else
            {
                return ReadSingleParameter(protocolRequestFrame, requestSettings, protocolSettings);
            }
        }

        public static bool IsStringParameterUpload(ProtocolRequestFrame protocolRequestFrame)
        {
            // An upload needs flag "0" and the STRING_PARAMETER function code, while
            // IsStringParameterDownload below checks only for flag "1", so a download is
            // recognized whatever the function code.
            if ((GetReadWriteFlagFromRequest(protocolRequestFrame) == "0") && (protocolRequestFrame.FunctionCode == (int)LevelControlLib.FunctionCodes.STRING_PARAMETER))
            {
                return true;
            }

            return false;
        }

        public static bool IsStringParameterDownload(ProtocolRequestFrame protocolRequestFrame)
        {
            if (GetReadWriteFlagFromRequest(protocolRequestFrame) == "1")
            {
                return true;
            }
            return false;
        }

        private static string GetReadWriteFlagFromRequest(ProtocolRequestFrame protocolRequestFrame)
        {
            string readWriteFlag = "";

            if (protocolRequestFrame.Data != null && protocolRequestFrame.Data.Length > 0)
            {
                const int INDEX_OF_READ_WRITE_FLAG = 1;

                string data = protocolRequestFrame.Data;
                data = data.Trim(';'); // Trim the start and end character to avoid empty string items

                // Trimming first keeps a leading ';' from adding an empty field. For example
                // ";12;1;" trims to "12;1", which splits into two fields, so index 1 can be read.
                // "12;" trims to "12", which gives one field, so the flag stays empty and Execute
                // treats the request as a read.
                if (data.Split(';').Length > INDEX_OF_READ_WRITE_FLAG)
                {
                    readWriteFlag = CommandHelpers.GetFromRequestData(data, INDEX_OF_READ_WRITE_FLAG);
                }
            }

            return readWriteFlag;
        }

        private ProtocolResponseFrame WriteSingleParameter(ProtocolRequestFrame protocolRequestFrame, RequestSettings requestSettings, ProtocolSettings protocolSettings)
        {
            ProtocolRequestFrame requestFrame = ConvertToPutParameterUsingIdRequest(protocolRequestFrame);
            return mWriteSingleParameterCommand.Execute(requestFrame, requestSettings, protocolSettings);
        }

        private ProtocolResponseFrame ReadSingleParameter(ProtocolRequestFrame protocolRequestFrame, RequestSettings requestSettings, ProtocolSettings protocolSettings)
        {
            ProtocolRequestFrame requestFrame = ConvertToGetParameterUsingIdRequest(protocolRequestFrame);
            return mReadSingleParamterCommand.Execute(requestFrame, requestSettings, protocolSettings);
        }
        
        private ProtocolRequestFrame ConvertToGetParameterUsingIdRequest(ProtocolRequestFrame protocolRequestFrame)
        {
            // The read request keeps only the parameter address from the original data, followed
            // by ';', which is the layout GET_PARAMETER_USING_ID receives.
            string NewRequestData = Convert.ToString(CommandHelpers.GetAddressFromRequestData(protocolRequestFrame.Data)) + ";";
            return new ProtocolRequestFrame(CommandHelpers.ModbusDeviceAddress, null, (int)LevelControlLib.FunctionCodes.GET_PARAMETER_USING_ID, NewRequestData);
        }

        private ProtocolRequestFrame ConvertToPutParameterUsingIdRequest(ProtocolRequestFrame protocolRequestFrame)
        {
            const int INDEX_OF_VALUE = 2;
            // The write request is built as "address;value;", where the value is field 2 of the
            // original, untrimmed Data.
            string newRequestData = Convert.ToString(CommandHelpers.GetAddressFromRequestData(protocolRequestFrame.Data)) + ";";
            newRequestData = newRequestData + CommandHelpers.GetFromRequestData(protocolRequestFrame.Data, INDEX_OF_VALUE) + ";";
            return new ProtocolRequestFrame(CommandHelpers.ModbusDeviceAddress, null, (int)LevelControlLib.FunctionCodes.PUT_PARAMETER_USING_ID, newRequestData);
        }

        protected override void OnAssigningLoggingDelegate(LogMethodDelegate logMethodDelegate)
        {
            // Both inner commands get the delegate, because either one may run for a given request
            // and each must log through the same method.
            mReadSingleParamterCommand.AssignLoggingDelegate(logMethodDelegate);
            mWriteSingleParameterCommand.AssignLoggingDelegate(logMethodDelegate);
        }

        protected override void OnSettingFunctionCodeServiceProtocol(int functionCode)
        {
            // The function code is forwarded to both inner commands for the same reason, since
            // Execute picks one of them only at request time.
            mReadSingleParamterCommand.SetFunctionCodeServiceProtocol(functionCode);
            mWriteSingleParameterCommand.SetFunctionCodeServiceProtocol(functionCode);
        }
    }

}
