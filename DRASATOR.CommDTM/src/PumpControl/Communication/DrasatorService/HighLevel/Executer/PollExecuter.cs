/*
 * Runs a Poll command by checking its type and handing it to ExecutePoll together with the
 * protocol settings. An exception from that call is logged and added to the command's Errors as
 * one Error holding the message. A command of another type is only logged and gets no Error entry.
 */
using Ixmetia.IDTMKitRemote;
using Ixmetia.ProtocolContract;
using System;
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.Configuration;
using DRASATOR.DTMLib.Engine;

namespace DRASATOR.CommDTM.PumpControl.Communication.DrasatorService.HighLevel.Executer
{
    #region PollExecuter
    /// <summary>
    /// Executer for Poll command
    /// </summary>
    public class PollExecuter : CommDTM.Communication.Modbus.DrasatorModbus.HighLevel.Executer.HighLevelCommandExecuterDrasatorModbus
    {
        #region Constr

        /// <summary>
        /// Constr
        /// </summary>
        public PollExecuter(CommDTM.Communication.LowLevelIOWrapper lowLevelIOWrapper, SerialDriverSettings ioAndDriverSettings, Kernel kernel)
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
            Poll pollCommand = highLevelCommand as Poll;

            if (pollCommand != null)
            {
                try
                {
                    // All device traffic for the poll happens inside ExecutePoll. This method only
                    // adds the type check and the exception capture around it.
                    ExecutePoll(pollCommand, protocolSettings);
                }
                catch (Exception ex)
                {
                    string msg = string.Format("Error on execute Reset command.{0}", ex.Message);
                    mKernel.ErrorLogger.Error(msg);
                    Error error = new Error { ErrorMessage = ex.Message };
                    // The Error stored on the command holds only the bare exception message,
                    // without the prefix written to the log.
                    highLevelCommand.Errors.Add(error);
                }
            }
            else
            {
                string msg = "Error on casting the highlevel Command as Reset command";
                mKernel.ErrorLogger.Error(msg);
            }
        }
        #endregion [ExecuteCore]
    }
    #endregion PollExecuter
}
