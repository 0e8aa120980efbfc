/*
 * Runs a Reset command by checking its type and handing it to ExecuteReset with the protocol
 * settings. An exception from that call is logged with a prefix and stored on the command as one
 * Error with the bare message. A command of another type is only logged, and its Errors list is
 * left untouched.
 */
using Ixmetia.IDTMKitRemote;
using Ixmetia.ProtocolContract;
using System;
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.Configuration;
using DRASATOR.DTMLib.Engine;

namespace DRASATOR.CommDTM.PumpControl.Communication.DrasatorService.HighLevel.Executer
{
    #region ResetExecuter
    /// <summary>
    /// ResetExecuter
    /// </summary>
    public class ResetExecuter : CommDTM.Communication.Modbus.DrasatorModbus.HighLevel.Executer.HighLevelCommandExecuterDrasatorModbus
    {
        #region Constr

        /// <summary>
        /// Constr
        /// </summary>
        public ResetExecuter(CommDTM.Communication.LowLevelIOWrapper lowLevelIOWrapper, SerialDriverSettings ioAndDriverSettings, Kernel kernel)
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
            Reset resetCommand = highLevelCommand as Reset;

            // A null result means the command is not a Reset. The caller gets no Error entry for
            // that case, only the log line.
            if (resetCommand != null)
            {
                try
                {
                    // The reset request itself is built and sent inside ExecuteReset. This method
                    // adds only the type check and the exception capture.
                    ExecuteReset(resetCommand, protocolSettings);
                }
                catch (Exception ex)
                {
                    string msg = string.Format("Error on execute Reset command.{0}", ex.Message);
                    mKernel.ErrorLogger.Error(msg);
                    Error error = new Error { ErrorMessage = ex.Message };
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
    #endregion ResetExecuter
}
