/*
 * Reads or writes the on/off state of root menu entries, sending one protocol request for each
 * entry in the command's Entries list. Direction selects the get or set function code once. It
 * also decides the request format and whether the reply updates the entry. An error response for
 * one entry is recorded and the loop goes on. An exception ends the loop and is stored as one
 * Error.
 */
using Ixmetia.IDTMKitRemote;
using Ixmetia.ProtocolContract;
using System;
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.Configuration;
using RootMenu = Ixmetia.ProtocolContract.RootMenu;
using DRASATOR.DTMLib.Engine;
using DRASATOR.LevelControlLib;

namespace DRASATOR.CommDTM.PumpControl.Communication.DrasatorService.HighLevel.Executer
{
    #region RootMenuExecuter
    /// <summary>
    /// Executer for RootMenu command
    /// </summary>
    [Obsolete("RootMenu should no longer be used. Use Parameter upload / download to change root menu.")]
    public class RootMenuExecuter : CommDTM.Communication.Modbus.DrasatorModbus.HighLevel.Executer.HighLevelCommandExecuterDrasatorModbus
    {
        #region Constr

        public RootMenuExecuter(CommDTM.Communication.LowLevelIOWrapper lowLevelIOWrapper, SerialDriverSettings ioAndDriverSettings, Kernel kernel)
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
            RootMenu rootMenuCommand = highLevelCommand as RootMenu;

            if (rootMenuCommand != null)
            {
                try
                {
                    FunctionCodes functionCode = rootMenuCommand.Direction == IORequest.FromDevice ? FunctionCodes.GET_ROOTMENU_VALUE : FunctionCodes.SET_ROOTMENU_VALUE;
                    int numberOfJobs = rootMenuCommand.Entries.Count;
                    var jobsCompleted = 0;
                    foreach (RootMenu.RootMenuEntry rm in rootMenuCommand.Entries)
                    {
                        // Progress advances only while ShowProgress is set and is reported before
                        // each request. With four entries the bar receives 1/4 through 4/4.
                        if (rootMenuCommand.ShowProgress)
                        {
                            ++jobsCompleted;
                            string subtext = string.Format("{0}, Index {1}", rootMenuCommand.Name, rm.MenuIndex);
                            PerformProgressBarValue(jobsCompleted, numberOfJobs, subtext);
                        }
                        // Reading sends just the index, e.g. "3;". Writing adds the state as 1 or
                        // 0, so index 3 switched on gives "3;1;".
                        string paramString = rootMenuCommand.Direction == IORequest.FromDevice ? string.Format("{0};", rm.MenuIndex) : string.Format("{0};{1};", rm.MenuIndex, Convert.ToInt32(rm.IsOn));
                        ProtocolResponseFrame response = LowLevelIOWrapper.ExecuteCommand(functionCode, paramString, protocolSettings, highLevelCommand.DeviceAddress);
                        // On an error response the entry keeps its current IsOn value, and the
                        // next entry is processed.
                        if (ErrorOccurred(response))
                        {
                            highLevelCommand.Errors.Add(CreateErrorCommand(highLevelCommand, response));
                            continue;
                        }
                        if (rootMenuCommand.Direction == IORequest.FromDevice)
                        {
                            // Only the exact reply "1" sets IsOn to true. Any other text,
                            // including "01" or "true", gives false.
                            rm.IsOn = Convert.ToBoolean(response.Data.Equals("1"));
                        }
                    }
                }
                catch (Exception ex)
                {
                    string msg = string.Format("Error on execute RootMenu command.{0}", ex.Message);
                    mKernel.ErrorLogger.Error(msg);
                    Error error = new Error { ErrorMessage = ex.Message };
                    highLevelCommand.Errors.Add(error);
                }
            }
            else
            {
                string msg = "Error on casting the highlevel Command as RootMenu command";
                mKernel.ErrorLogger.Error(msg);
            }
        }
        #endregion [ExecuteCore]


    }
    #endregion RootMenuExecuter
}
