/*
 * Acknowledges pending failures on a device, either all at once through one command or one by one
 * for each failure listed in the AcknowledgeFailure command. Both device commands are built once
 * in the constructor with the shared logging callback, and their encryption flag follows the
 * executer's through OnEncryptionActivated. A negative reply, an exception or a command of the
 * wrong type goes to HandleHighLevelCommandError instead of being thrown.
 */
using System;
using DRASATOR.DTMLib.Communication;
using DRASATOR.CommDTM.Communication.Modbus.DrasatorServiceM.Commands.AcknowledgeMessages;
using DRASATOR.DTMLib.Engine;
using DRASATOR.LevelControlLib.Communication;
using DRASATOR.DTMLib.Drivers;
using Ixmetia.ProtocolContract;
using AcknowledgeFailure = Ixmetia.ProtocolContract.AcknowledgeFailure;

namespace DRASATOR.CommDTM.Communication.Modbus.DrasatorServiceM.HighLevel.Executer
{
    public class AcknowledgeAlarmsExecuterDrasatorServiceM : HighLevelExecuter
    {
        private readonly AcknowledgeAllMessagesDrasatorServiceMCommand mAcknowledgeAllMessagesDrasatorServiceMCommand;
        private readonly AcknowledgeSingleMessageDrasatorServiceMCommand mAcknowledgeSingleMessageDrasatorServiceMCommand;

        /// <summary>
        /// Both commands get the new setting, since either one may run next depending on
        /// AllFailures.
        /// </summary>
        protected override void OnEncryptionActivated(bool encryptionActivated)
        {
            mAcknowledgeAllMessagesDrasatorServiceMCommand.EncryptionActivated = encryptionActivated;
            mAcknowledgeSingleMessageDrasatorServiceMCommand.EncryptionActivated = encryptionActivated;
        }

        public AcknowledgeAlarmsExecuterDrasatorServiceM(IDriver driver, DTMLib.Engine.Kernel kernel, Ixmetia.DTMKit.Trace.KitLogger ioResultLogger, bool encryptionActivated, LogMethodDelegate logMethodDelegate) 
            : base(driver, kernel, ioResultLogger, encryptionActivated, logMethodDelegate)
        {
            mAcknowledgeAllMessagesDrasatorServiceMCommand = new AcknowledgeAllMessagesDrasatorServiceMCommand(driver, false);
            mAcknowledgeAllMessagesDrasatorServiceMCommand.AssignLoggingDelegate(logMethodDelegate);

            mAcknowledgeSingleMessageDrasatorServiceMCommand = new AcknowledgeSingleMessageDrasatorServiceMCommand(driver, false);
            mAcknowledgeSingleMessageDrasatorServiceMCommand.AssignLoggingDelegate(logMethodDelegate);
        }

        protected override void ExecuteInternal(Ixmetia.ProtocolContract.Command highLevelCommand, ProtocolSettings protocolSettings)
        {
            string errorMessage;
            var acknowledgeHighLevelCommand = highLevelCommand as AcknowledgeFailure;

            if (acknowledgeHighLevelCommand != null)
            {
                int addr = highLevelCommand.DeviceAddress;
                try
                {
                    // MapDeviceAddress runs inside the try, so an exception from mapping is
                    // reported like any other failure.
                    int deviceAddress = MapDeviceAddress(addr);
                    if (acknowledgeHighLevelCommand.AllFailures)
                    {
                        // A negative reply is reported with its NACK error code as text.
                        CommandResultDrasatorServiceM result = mAcknowledgeAllMessagesDrasatorServiceMCommand.AcknowledgeSingleOrAllPendingMessages(deviceAddress, protocolSettings);
                        if (result.Succeeded == false)
                        {
                            HandleHighLevelCommandError(acknowledgeHighLevelCommand, result.NACKErrorCode.ToString());
                        }
                    }
                    else
                    {
                        var ackCommand = (AcknowledgeFailure) highLevelCommand;
                        // Each failure is acknowledged with its Id cast to ushort. A negative
                        // reply is reported and the loop goes on, while an exception stops the
                        // remaining failures and is reported once by the catch. An empty Failures
                        // list sends nothing.
                        foreach (Failure failure in ackCommand.Failures)
                        {
                            var msgCommandId = (ushort) failure.Id;
                            CommandResultDrasatorServiceM result =
                                mAcknowledgeSingleMessageDrasatorServiceMCommand.AcknowledgeSingleOrAllPendingMessages(deviceAddress, protocolSettings, msgCommandId);
                            if (result.Succeeded == false)
                            {
                                HandleHighLevelCommandError(acknowledgeHighLevelCommand, result.NACKErrorCode.ToString());
                            }
                        }

                    }
                }
                catch (Exception ex)
                {
                    errorMessage = string.Format("Error on execute AcknowledgeFailure command.{0}", ex.Message);
                    HandleHighLevelCommandError(acknowledgeHighLevelCommand, errorMessage);
                }
            }
            else
            {
                errorMessage = "Error on casting the highlevel Command as AcknowledgeFailure command";
                // Null is passed because the cast gave no command object.
                HandleHighLevelCommandError(null, errorMessage);
            }
        }
    }
}
