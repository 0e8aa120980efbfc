/*
 * Clears a device's stored message history by sending one delete-all command to the mapped device
 * address. The command is built once with the shared logging callback and follows the executer's
 * encryption setting. A negative reply, an exception or a command of the wrong type is passed to
 * HandleHighLevelCommandError instead of being thrown.
 */
using System;
using DRASATOR.DTMLib.Communication;
using DRASATOR.CommDTM.Communication.Modbus.DrasatorServiceM.Commands;
using DRASATOR.DTMLib.Engine;
using DRASATOR.LevelControlLib.Communication;
using DRASATOR.DTMLib.Drivers;
using Ixmetia.ProtocolContract;

namespace DRASATOR.CommDTM.Communication.Modbus.DrasatorServiceM.HighLevel.Executer
{
    public class ClearHistoryExecuterDrasatorServiceM : HighLevelExecuter
    {
        private readonly DeleteAllHistoricalMessagesDrasatorServiceMCommand mDeleteAllHistoricalMessagesDrasatorServiceMCommand;

        protected override void OnEncryptionActivated(bool encryptionActivated)
        {
            // Keeps the delete command's encryption in step with the executer's setting.
            mDeleteAllHistoricalMessagesDrasatorServiceMCommand.EncryptionActivated = encryptionActivated;
        }

        public ClearHistoryExecuterDrasatorServiceM(IDriver driver, DTMLib.Engine.Kernel kernel, Ixmetia.DTMKit.Trace.KitLogger ioResultLogger, bool encryptionActivated, LogMethodDelegate logMethodDelegate)
            : base(driver, kernel, ioResultLogger, encryptionActivated, logMethodDelegate)
        {
            mDeleteAllHistoricalMessagesDrasatorServiceMCommand = new DeleteAllHistoricalMessagesDrasatorServiceMCommand(driver, false);
            mDeleteAllHistoricalMessagesDrasatorServiceMCommand.AssignLoggingDelegate(logMethodDelegate);
        }

        protected override void ExecuteInternal(Ixmetia.ProtocolContract.Command highLevelCommand, ProtocolSettings protocolSettings)
        {
            string errorMessage;
            var clearHighLevelCommand = highLevelCommand as ClearHistory;

            if (clearHighLevelCommand != null)
            {
                int addr = highLevelCommand.DeviceAddress;
                try
                {
                    // Address mapping runs inside the try, so its exceptions are reported too.
                    int deviceAddress = MapDeviceAddress(addr);
                    CommandResultDrasatorServiceM result = mDeleteAllHistoricalMessagesDrasatorServiceMCommand.DeleteAllMessages(deviceAddress, protocolSettings);
                    if (result.Succeeded == false)
                    {
                        // A negative reply is reported with its NACK error code as text.
                        HandleHighLevelCommandError(clearHighLevelCommand, result.NACKErrorCode.ToString());
                    }
                }
                catch (Exception ex)
                {
                    errorMessage = string.Format("Error on execute ClearHistory command.{0}", ex.Message);
                    HandleHighLevelCommandError(clearHighLevelCommand, errorMessage);
                }
            }
            else
            {
                errorMessage = "Error on casting the highlevel Command as ClearHistory command";
                // Null is passed because no ClearHistory command is available.
                HandleHighLevelCommandError(null, errorMessage);
            }
        }
    }
}
