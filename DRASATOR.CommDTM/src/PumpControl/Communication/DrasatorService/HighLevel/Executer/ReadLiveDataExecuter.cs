/*
 * Reads a snapshot of live values with one READ_LIVE_DATA request that carries an empty parameter
 * string. The semicolon-separated reply is parsed into the ReadLiveData command's five integer
 * properties. An error response or an exception is recorded on the command's Errors list, while a
 * command of the wrong type is only logged.
 */
using DRASATOR.DTMLib.Engine;
using Ixmetia.IDTMKitRemote;
using Ixmetia.ProtocolContract;
using System;
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.Communication.IOResponse;
using DRASATOR.DTMLib.Configuration;
using DRASATOR.LevelControlLib;

namespace DRASATOR.CommDTM.PumpControl.Communication.DrasatorService.HighLevel.Executer
{
    #region ReadLiveDataExecuter
    /// <summary>
    /// Executer for ReadLiveData command
    /// </summary>
    public class ReadLiveDataExecuter : CommDTM.Communication.Modbus.DrasatorModbus.HighLevel.Executer.HighLevelCommandExecuterDrasatorModbus
    {
        #region Constr

        /// <summary>
        /// Constr
        /// </summary>
        public ReadLiveDataExecuter(CommDTM.Communication.LowLevelIOWrapper lowLevelIOWrapper, SerialDriverSettings ioAndDriverSettings, Kernel kernel)
			: base(lowLevelIOWrapper, kernel)
        {
        }

        #endregion Constr

        #region [ExecuteCore]

        /// <summary>
        /// ExecuteCore
        /// </summary>
        /// <param name="highLevelCommand"></param>
        protected override void ExecuteCore(Command highLevelCommand, ProtocolSettings protocolSettings)
        {
            ReadLiveData liveDataCommand = highLevelCommand as ReadLiveData;

            if (liveDataCommand != null)
            {
                try
                {
                    ProtocolResponseFrame liveDataResponse = LowLevelIOWrapper.ExecuteCommand(FunctionCodes.READ_LIVE_DATA, "", protocolSettings, highLevelCommand.DeviceAddress);

                    // An error response returns before any property is written, so all five keep
                    // their previous values.
                    if (ErrorOccurred(liveDataResponse))
                    {
                        highLevelCommand.Errors.Add(CreateErrorCommand(highLevelCommand, liveDataResponse));
                        return;
                    }
                    // Fields map by position: "50;1200;10;0;3" gives FrequencyPump 50, Setpoint
                    // 1200 and channel pulses 10, 0 and 3. Extra fields are ignored. A missing
                    // field or a non-integer value throws and the catch records it; properties
                    // assigned before that point keep their new values.
                    string[] split = liveDataResponse.Data.Split(';');
                    liveDataCommand.FrequencyPump = Convert.ToInt32(split[0]);
                    liveDataCommand.Setpoint = Convert.ToInt32(split[1]);
                    liveDataCommand.WsdChannel0Pulses = Convert.ToInt32(split[2]);
                    liveDataCommand.WsdChannel1Pulses = Convert.ToInt32(split[3]);
                    liveDataCommand.WsdChannel2Pulses = Convert.ToInt32(split[4]);
                    
                }
                catch (Exception ex)
                {
                    string msg = string.Format("Error on execute 'Read Live Data' command.{0}", ex.Message);
                    mKernel.ErrorLogger.Error(msg);
                    Error error = new Error { ErrorMessage = ex.Message };
                    highLevelCommand.Errors.Add(error);
                }
            }
            else
            {
                string msg = "Error on casting the highlevel Command as ReadLiveData command";
                mKernel.ErrorLogger.Error(msg);
            }
        }
        #endregion [ExecuteCore]
    }

    #endregion ReadLiveDataExecuter
}
