/*
 * Clears a register's live-data history on the device by sending CLEAR_LIVE_DATA_HISTORY with the
 * register's InternalId. A NACK or other frame error is recorded as an error on the command. Any
 * exception is logged and also stored as an Error, so nothing propagates to the caller. A command
 * of the wrong type is only logged, and no error is attached to it.
 */
using DRASATOR.CommDTM.Communication.Modbus.DrasatorModbus.HighLevel.Executer;
using DRASATOR.CommDTM.Communication;
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.Configuration;
using DRASATOR.DTMLib.Engine;
using DRASATOR.LevelControlLib;
using Ixmetia.ProtocolContract;

namespace DRASATOR.CommDTM.PumpControl.Communication.DrasatorService.HighLevel.Executer
{
    public class ClearHistoryExecuter : HighLevelCommandExecuterDrasatorModbus
    {
        public ClearHistoryExecuter(LowLevelIOWrapper lowLevelIOWrapper, SerialDriverSettings ioAndDriverSettings, Kernel kernel)
            : base(lowLevelIOWrapper, kernel)
        {
        }

        protected override void ExecuteCore(Command highLevelCommand, ProtocolSettings protocolSettings)
        {
            var clearHistoryCommand = highLevelCommand as ClearHistory;

            if (clearHistoryCommand != null)
            {
                try
                {
                    // The request data is the id followed by ';', for example InternalId 12 gives
                    // "12;".
                    var data = string.Format("{0};", clearHistoryCommand.Register.InternalId);
                    FunctionCodes functionCode = FunctionCodes.CLEAR_LIVE_DATA_HISTORY;
                    ProtocolResponseFrame protocolResponseFrame = this.LowLevelIOWrapper.ExecuteCommand(functionCode, data, protocolSettings, highLevelCommand.DeviceAddress);

                    if (this.ErrorOccurred(protocolResponseFrame))
                    {
                        //ProtocolResponseFrame handling of NACK logic
                        highLevelCommand.Errors.Add(this.CreateErrorCommand(highLevelCommand, protocolResponseFrame));
                    }
                }
                catch (System.Exception ex)
                {
                    // The exception message is both logged and placed on the command, so the
                    // caller sees the failure without catching anything.
                    string errorMessage = string.Format("Error on execute ClearHistory command.{0}", ex.Message);
                    this.mKernel.ErrorLogger.Error(errorMessage);
                    var error = new Ixmetia.ProtocolContract.Error() { ErrorMessage = ex.Message };
                    highLevelCommand.Errors.Add(error);
                }
            }
            else
            {
                // No Error is added to the command here, so its Errors list stays as it was.
                string errorMessage = "Error on casting the highlevel Command as ClearHistory command";
                this.mKernel.ErrorLogger.Error(errorMessage);
            }
        }
    }
}
