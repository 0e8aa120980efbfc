/*
 * Executes an RTC command by choosing GET_RTC or PUT_RTC from its direction and sending one
 * request through the low-level wrapper; for a read, it converts the ';'-separated answer back
 * into a DateTime on the command.
 */
using Ixmetia.ProtocolContract;
using DRASATOR.CommDTM.Communication;
using DRASATOR.CommDTM.Communication.Modbus.DrasatorModbus;
using DRASATOR.CommDTM.Communication.Modbus.DrasatorModbus.HighLevel.Executer;
using DRASATOR.LevelControlLib;
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.Communication.IOResponse;
using DRASATOR.DTMLib.Configuration;
using DRASATOR.DTMLib.Engine;
using DRASATOR.DTMLib;
using System;
using Ixmetia.Common.DateTimeHelper;
using CommandLoco = Ixmetia.ProtocolContract.Command;
using DRASATOR.LevelControlLib.Communication;
using ErrorLoco = Ixmetia.ProtocolContract.Error;

namespace DRASATOR.CommDTM.PumpControl.Communication.DrasatorService.HighLevel.Executer
{
    /// <summary>
    /// Reads the device clock for FromDevice, or writes it for ToDevice. Errors end up on the command and
    /// are not thrown.
    /// </summary>
    public class RTCExecuter : HighLevelCommandExecuterDrasatorModbus
    {
        #region Constructor
        public RTCExecuter(LowLevelIOWrapper lowLevelIOWrapper, SerialDriverSettings ioAndDriverSettings, Kernel kernel)
            :base(lowLevelIOWrapper, kernel)
        {

        }
        #endregion

        #region Protected Methods

        /// <summary>
        /// Device errors reported in the response frame become command errors through
        /// CreateErrorCommand. Exceptions from conversion or I/O are caught and recorded with their
        /// message.
        /// </summary>
        protected override void ExecuteCore(CommandLoco highLevelCommand, ProtocolSettings protocolSettings)
        {
            RTC rtcCommand = highLevelCommand as RTC;
            if (rtcCommand != null)
            {
                try
                {
                    //Get direction of the command
                    FunctionCodes currentFunctionCodes = FunctionCodes.GET_RTC;
                    // A read sends an empty payload; only a write fills it.
                    string rtcToBeSendenThrough = "";
                    char[] separator = new char[] { ';' };
                    
                    // Any direction other than ToDevice falls through to a read with GET_RTC.
                    if(rtcCommand.Direction == IORequest.ToDevice)
                    {
                        //Convert date and time to be send to the DRASATOR-Pump
                        currentFunctionCodes = FunctionCodes.PUT_RTC;
                        // Date and time become frame data joined with ';', the same separator used
                        // to parse a read answer.
                        rtcToBeSendenThrough = DateTimeConverter.ConvertToFrameData(rtcCommand.DateTime, separator);
                    }
                    ProtocolResponseFrame protocolResponseFrame = LowLevelIOWrapper.ExecuteCommand(currentFunctionCodes, rtcToBeSendenThrough, protocolSettings, highLevelCommand.DeviceAddress);
                    // Checked before any conversion, so a failed read leaves DateTime unchanged.
                    if (this.ErrorOccurred(protocolResponseFrame))
                    {
                        highLevelCommand.Errors.Add(CreateErrorCommand(highLevelCommand, protocolResponseFrame));
                    }
                    else
                    {
                        // A successful write needs no further action. Only FromDevice parses the
                        // answer, so a GET_RTC sent for any other direction has its data
                        // discarded.
                        if (rtcCommand.Direction == IORequest.FromDevice)
                        {
                            //Convert date and time to be send to the DTM
                            rtcCommand.DateTime = DateTimeConverter.ConvertToDateTime(protocolResponseFrame.Data, separator);
                        }
                    }
                }
                catch (Exception executeException)
                {
                    string errorMessage = string.Format("Error on execute RTC command.{0}", executeException.Message);
                    mKernel.ErrorLogger.Error(errorMessage);
                    ErrorLoco error = new ErrorLoco() { ErrorMessage = executeException.Message };
                    highLevelCommand.Errors.Add(error);
                }
            }
            else
            {
                // A command of the wrong type is only logged; nothing is added to Errors.
                string errorMessage = "Error on casting the highlevel Command as RTC command";
                mKernel.ErrorLogger.Error(errorMessage);
            }
        }
        #endregion
    }
}
