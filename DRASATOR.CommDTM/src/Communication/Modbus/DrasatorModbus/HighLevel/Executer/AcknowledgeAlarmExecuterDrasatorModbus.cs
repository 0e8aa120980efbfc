/*
 * Acknowledges device failures over Modbus for an AcknowledgeFailure command, either with one
 * acknowledge-all request or with one request per selected failure. Each response frame that
 * reports an error adds an Error to the command's Errors list. An exception during the requests is
 * logged and becomes a single Error. A command of any other type is only logged. The base class's
 * ExecuteInternal then runs the optional reset, the follow-up upload and the wait after this
 * method returns.
 */
using System;

using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.Drivers;
using DRASATOR.DTMLib.Engine;
using DRASATOR.DTMLib.Loader;

using Ixmetia.DTMKit.Engine;
using Ixmetia.IDTMKit;
using Ixmetia.ProtocolContract;
using DRASATOR.DTMLib;
using DRASATOR.DTMLib.Configuration;
using Error = Ixmetia.ProtocolContract.Error;

namespace DRASATOR.CommDTM.Communication.Modbus.DrasatorModbus.HighLevel.Executer
{
    public class AcknowledgeAlarmExecuterDrasatorModbus : HighLevelCommandExecuterDrasatorModbus
    {
        public AcknowledgeAlarmExecuterDrasatorModbus(
            LowLevelIOWrapper lowLevelIOWrapper,
            SerialDriverSettings ioAndDriverSettings,
            DRASATOR.DTMLib.Engine.Kernel kernel) : base(lowLevelIOWrapper, kernel) { }

        /// <summary>
        /// Execute command and add error command, if needed.
        /// </summary>
        /// <param name="highLevelCommand">High level info.</param>
        protected override void ExecuteCore(Command highLevelCommand, ProtocolSettings protocolSettings)
        {
            var acknowledgeCommand = highLevelCommand as AcknowledgeFailure;
            if (acknowledgeCommand != null)
            {
                try
                {
                    // AllFailures takes precedence: when it is set, the Failures list is ignored
                    // and exactly one acknowledge-all request is sent to the command's
                    // DeviceAddress.
                    if (acknowledgeCommand.AllFailures)
                    {
                        // Acknowledge all failures
                        var responseFrame = LowLevelIOWrapper.ExecuteAcknowledgeAll(protocolSettings, highLevelCommand.DeviceAddress);
                        if (ErrorOccurred(responseFrame))
                        {
                            highLevelCommand.Errors.Add(CreateErrorCommand(highLevelCommand, responseFrame));
                        }
                    }
                    else
                    {
                        // Acknowledge selected failures in loop
                        foreach (var failure in acknowledgeCommand.Failures)
                        {
                            // Each failure's Id goes out in its own request. An error frame does
                            // not stop the loop, so three failing ids give three Errors. An
                            // exception ends the loop, and the remaining failures are not sent.
                            var responseFrame = LowLevelIOWrapper.ExecuteAcknowledgeSingleFailure(failure.Id, protocolSettings, highLevelCommand.DeviceAddress);
                            if (ErrorOccurred(responseFrame))
                            {
                                highLevelCommand.Errors.Add(CreateErrorCommand(highLevelCommand, responseFrame));
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    var messageText = string.Format("Error on execute AcknowledgeFailure command.{0}", ex.Message);
                    mKernel.ErrorLogger.Error(messageText);
                    // The logged text carries the prefix, while the Error added to the command
                    // holds only the raw exception message, with no ErrorCode set here.
                    var error = new Error
                    {
                        ErrorMessage = ex.Message,
                    };
                    highLevelCommand.Errors.Add(error);
                }
            }
            else
            {
                // Only logged: no Error is added, so the caller receives the command with its
                // Errors list unchanged.
                var messageText = "Error on casting the highlevel Command as AcknowledgeFailure command";
                mKernel.ErrorLogger.Error(messageText);

            }
        }
    }
}
