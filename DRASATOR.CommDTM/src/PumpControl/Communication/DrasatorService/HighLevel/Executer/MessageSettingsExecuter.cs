/*
 * Uploads or downloads per-failure message settings, sending one protocol request for each
 * FailureConfig in the command's Configs list. The command's Direction picks the function code
 * once for the whole loop. It also decides how each request string is built and whether the reply
 * is parsed back into that config. An error response for one config is recorded, and the loop
 * moves on to the next. Any exception ends the whole loop and is stored as one Error.
 */
using Ixmetia.IDTMKitRemote;
using Ixmetia.ProtocolContract;
using System;
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.Communication.IOResponse;
using DRASATOR.DTMLib.Configuration;
using FailureConfig = Ixmetia.ProtocolContract.FailureConfig;
using DRASATOR.DTMLib.Engine;
using DRASATOR.LevelControlLib;

namespace DRASATOR.CommDTM.PumpControl.Communication.DrasatorService.HighLevel.Executer
{
    #region MessageSettingsExecuter
    /// <summary>
    /// Executer for MessageSettings command
    /// </summary>
    public class MessageSettingsExecuter : CommDTM.Communication.Modbus.DrasatorModbus.HighLevel.Executer.HighLevelCommandExecuterDrasatorModbus
    {
        #region Constr

        public MessageSettingsExecuter(CommDTM.Communication.LowLevelIOWrapper lowLevelIOWrapper, SerialDriverSettings ioAndDriverSettings, Kernel kernel)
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
            MessageSettings messageSettingsCommand = highLevelCommand as MessageSettings;

            if (messageSettingsCommand != null)
            {
                try
                {
                    FunctionCodes functionCode = messageSettingsCommand.Direction == IORequest.FromDevice ? FunctionCodes.GETMESSAGESETTINGS : FunctionCodes.SETMESSAGESETTINGS;
                    int numberOfJobs = messageSettingsCommand.Configs.Count;
                    var jobsCompleted = 0;
                    foreach (FailureConfig fc in messageSettingsCommand.Configs)
                    {
                        // The counter only advances while ShowProgress is set, and progress is
                        // reported before the request is sent. With three configs the bar receives
                        // 1/3, 2/3 and then 3/3.
                        if (messageSettingsCommand.ShowProgress)
                        {
                            ++jobsCompleted;                  
                            string subtext = string.Format("{0}, ID {1}", messageSettingsCommand.Name, fc.Id);
                            PerformProgressBarValue(jobsCompleted, numberOfJobs, subtext);
                        }
                        // Upload sends just the config Id, e.g. "5;". Download sends seven fields.
                        // With InternalId 12, Id 5, Priority 2, a Light whose numeric value is 1,
                        // FaultOnHold true, PumpsOn 3 and PumpsOff 0, the string is
                        // "12;5;2;1;1;3;0"; Convert.ToUInt16 turns the boolean into 1 or 0.
                        var paramString = messageSettingsCommand.Direction == IORequest.FromDevice ?
                            string.Format("{0};", fc.Id) :
                            string.Format("{0};{1};{2};{3};{4};{5};{6}", messageSettingsCommand.MessageSettingsParameter.InternalId,
                                fc.Id, fc.Priority, (uint)fc.Light, Convert.ToUInt16(fc.FaultOnHold), fc.PumpsOn, fc.PumpsOff);

                        ProtocolResponseFrame response = LowLevelIOWrapper.ExecuteCommand(functionCode, paramString, protocolSettings, highLevelCommand.DeviceAddress);
                        if (ErrorOccurred(response))
                        {
                            highLevelCommand.Errors.Add(CreateErrorCommand(highLevelCommand, response));
                            continue;
                        }
                        if (messageSettingsCommand.Direction == IORequest.FromDevice)
                        {
                            // Reply fields are read by position: field 0 is skipped, 1 is the
                            // priority, 2 is the light (name or number), and 3 is the hold flag,
                            // where only "1" means true. Field 4 goes to PumpsOff and field 5 to
                            // PumpsOn. A reply with fewer than six fields throws, which stops the
                            // loop for all remaining configs.
                            var uploadValues = response.Data.Split(";".ToCharArray());
                            fc.Priority = Convert.ToInt32(uploadValues[1]);
                            fc.Light = (FailureConfig.TrafficLight)Enum.Parse(typeof(FailureConfig.TrafficLight), uploadValues[2]);
                            fc.FaultOnHold = uploadValues[3].Equals("1");
                            fc.PumpsOn = Convert.ToUInt16(uploadValues[5]);
                            fc.PumpsOff = Convert.ToUInt16(uploadValues[4]);
                        }
                    }
                }
                catch (Exception ex)
                {
                    string msg = string.Format("Error on execute MessageSettings command.{0}", ex.Message);
                    mKernel.ErrorLogger.Error(msg);
                    Error error = new Error { ErrorMessage = ex.Message };
                    highLevelCommand.Errors.Add(error);
                }
            }
            else
            {
                string msg = "Error on casting the highlevel Command as MessageSettings command";
                mKernel.ErrorLogger.Error(msg);
            }
        }
        #endregion [ExecuteCore]
    }

    #endregion MessageSettingsExecuter
}
