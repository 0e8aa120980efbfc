/*
 * Reads pump statistics into a PumpStatus command through five requests in sequence. Load,
 * RunningHours, Starts and DigitalInputs are each read with a GET_PUMP_INFO request, then
 * NumberOfPumps is read through UploadParameter. ExecuteFunction stores the device's reply text
 * directly in the parameter's Value. An error response for one item is recorded and the next item
 * is still read, while an exception stops all remaining reads.
 */
using Ixmetia.IDTMKitRemote;
using Ixmetia.ProtocolContract;
using System;
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.Communication.IOResponse;
using DRASATOR.DTMLib.Configuration;
using DRASATOR.DTMLib.Engine;
using DRASATOR.LevelControlLib;

namespace DRASATOR.CommDTM.PumpControl.Communication.DrasatorService.HighLevel.Executer
{
    #region PumpStatusExecuter
    /// <summary>
    /// Executer for PumpStatus command
    /// </summary>
    public class PumpStatusExecuter : CommDTM.Communication.Modbus.DrasatorModbus.HighLevel.Executer.HighLevelCommandExecuterDrasatorModbus
    {
        #region Constr

        public PumpStatusExecuter(CommDTM.Communication.LowLevelIOWrapper lowLevelIOWrapper, SerialDriverSettings ioAndDriverSettings, Kernel kernel)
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
            PumpStatus pumpStatus = highLevelCommand as PumpStatus;

            if (pumpStatus != null)
            {
                try
                {
                    // The order matters when an exception interrupts the sequence. Items read
                    // before it keep their new values, and later items are not read at all.
                    ExecuteFunction(highLevelCommand, pumpStatus.Load, protocolSettings);
                    ExecuteFunction(highLevelCommand, pumpStatus.RunningHours, protocolSettings);
                    ExecuteFunction(highLevelCommand, pumpStatus.Starts, protocolSettings);
                    ExecuteFunction(highLevelCommand, pumpStatus.DigitalInputs, protocolSettings);
                    // The response code starts as NoError and is passed by reference. Its value
                    // after the call is never checked here.
                    var ersp = IOResponseCode.NoError;
                    UploadParameter(highLevelCommand, pumpStatus.NumberOfPumps, protocolSettings, ref ersp);
                }
                catch (Exception ex)
                {
                    string msg = string.Format("Error on execute PumpStatus command.{0}", ex.Message);
                    mKernel.ErrorLogger.Error(msg);
                    Error error = new Error { ErrorMessage = ex.Message };
                    highLevelCommand.Errors.Add(error);
                }
            }
            else
            {
                string msg = "Error on casting the highlevel Command as PumpStatus command";
                mKernel.ErrorLogger.Error(msg);
            }
        }
        #endregion [ExecuteCore]

        /// <summary>
        /// ExecuteFunction
        /// </summary>
        /// <param name="highLevelCommand"></param>
        /// <param name="param"></param>
        /// <param name="protocolSettings"></param>
        private void ExecuteFunction(Command highLevelCommand, Parameter param, ProtocolSettings protocolSettings)
        {
            // The request carries only the parameter's InternalId, so an InternalId of 7 gives
            // "7;".
            var paramString = string.Format("{0};", param.InternalId);

            ProtocolResponseFrame response = LowLevelIOWrapper.ExecuteCommand(FunctionCodes.GET_PUMP_INFO, paramString, protocolSettings, highLevelCommand.DeviceAddress);
            // On an error response Value keeps whatever it held before. The error is added to the
            // enclosing command, not to the parameter.
            if (ErrorOccurred(response))
            {
                highLevelCommand.Errors.Add(CreateErrorCommand(highLevelCommand, response));
                return;
            }
            // The reply text is assigned without any parsing or conversion in this method.
            param.Value = response.Data;
        }
    }
    #endregion PumpStatusExecuter
}
