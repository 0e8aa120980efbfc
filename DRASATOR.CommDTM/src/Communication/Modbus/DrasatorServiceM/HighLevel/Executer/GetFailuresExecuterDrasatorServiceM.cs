/*
 * Reads a device's failure list over the DRASATOR Service M protocol and stores it on a
 * GetFailures command: first the pending messages into ActiveFailures, then the historical
 * messages into SavedFailures. Both reads share ReadFailures, which pages through messages by
 * index and maps each message to a Failure. Both reads run even when the first one reports an
 * error. The command is held in a field during execution so that ReadFailures can attach errors to
 * it, and errors go to the command's Errors and to the IO result logger instead of being thrown.
 */
using DRASATOR.CommDTM.Communication.Modbus.DrasatorServiceM.Commands.ReadMessages;
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.Drivers;
using DRASATOR.DTMLib.Engine;
using DRASATOR.LevelControlLib.Communication;
using System;
using Ixmetia.Common.DateTimeHelper;
using Ixmetia.DTMKit.Trace;
using Ixmetia.ProtocolContract;

namespace DRASATOR.CommDTM.Communication.Modbus.DrasatorServiceM.HighLevel.Executer
{
    /// <summary>
    /// Executer class for running the "GetFailures" command on the device using the DRASATOR Service M protocol.
    /// </summary>
    public class GetFailuresExecuterDrasatorServiceM : HighLevelExecuter
    {
        /// <summary>
        /// Set at the start of each ExecuteInternal and used by ReadFailures as the target for the
        /// errors it reports.
        /// </summary>
        private GetFailures mGetFailuresHighLevelCommand;
        private readonly ReadPendingMessagesDrasatorServiceMCommand mReadPendingMessagesServiceCommand;
        private readonly ReadHistoricalMessagesDrasatorServiceMCommand mReadHistoricalMessagesServiceCommand;

        /// <summary>
        /// Initializes a new instance of the <see cref="GetFailuresExecuterDrasatorServiceM"/> class.
        /// </summary>
        /// <param name="driver">The driver for the communication.</param>
        /// <param name="kernel">The kernel.</param>
        /// <param name="ioResultLogger">The io result logger.</param>
        /// <param name="encryptionActivated">if set to <c>true</c> [encryption activated].</param>
        /// <param name="logMethodDelegate">A delegate to log a command direction to the given logger</param>
        public GetFailuresExecuterDrasatorServiceM(IDriver driver, Kernel kernel, KitLogger ioResultLogger, bool encryptionActivated, LogMethodDelegate logMethodDelegate)
          : base(driver, kernel, ioResultLogger, encryptionActivated, logMethodDelegate)
        {
            mReadPendingMessagesServiceCommand = new ReadPendingMessagesDrasatorServiceMCommand(driver, false);
            mReadPendingMessagesServiceCommand.AssignLoggingDelegate(logMethodDelegate);
            mReadHistoricalMessagesServiceCommand = new ReadHistoricalMessagesDrasatorServiceMCommand(driver, false);
            mReadHistoricalMessagesServiceCommand.AssignLoggingDelegate(logMethodDelegate);
        }

        protected override void OnEncryptionActivated(bool encryptionActivated)
        {
            // Both message commands are created with encryption off and take the flag from here
            // once EncryptionActivated is set.
            mReadPendingMessagesServiceCommand.EncryptionActivated = encryptionActivated;
            mReadHistoricalMessagesServiceCommand.EncryptionActivated = encryptionActivated;
        }

        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <param name="highLevelCommand">The high level command.</param>
        /// <param name="protocolSettings">The protocolsettings.</param>
        protected override void ExecuteInternal(Command highLevelCommand, ProtocolSettings protocolSettings)
        {
            mGetFailuresHighLevelCommand = highLevelCommand as GetFailures;

            if (mGetFailuresHighLevelCommand != null)
            {
                int deviceNumber = MapDeviceAddress(highLevelCommand.DeviceAddress);
                // Each ReadFailures call starts again at index 0, so the pending and historical
                // lists are paged independently.
                mGetFailuresHighLevelCommand.ActiveFailures = ReadFailures(mReadPendingMessagesServiceCommand, protocolSettings, deviceNumber, "GetFailures(ReadPendingMessages)");
                mGetFailuresHighLevelCommand.SavedFailures = ReadFailures(mReadHistoricalMessagesServiceCommand, protocolSettings, deviceNumber, "GetFailures(ReadHistoricalMessages)");
            }
            else
            {
                // With a null command the message goes to the IO result logger only.
                HandleHighLevelCommandError(null, "Error on casting the highlevel Command as GetFailures command");
            }
        }

        /// <summary>
        /// Collects every message of one kind. It repeats the read, starting at index 0 and then
        /// using the index returned with the previous page, until the device reports that no more
        /// messages follow. A negative acknowledgement or an exception stops paging and returns the
        /// failures gathered so far, so the list can be partial.
        /// </summary>
        private System.Collections.Generic.List<Failure> ReadFailures(ReadMessagesDrasatorServiceMCommandBase readMessagesServiceCommand, ProtocolSettings protocolSettings, int deviceNumber, string commandInfo)
        {
            System.Collections.Generic.List<Failure> failures = new System.Collections.Generic.List<Failure>();
            bool moreFollows = true;
            ushort nextIndex = 0;
            while (moreFollows)
            {
                try
                {
                    // Any exception thrown by the request is caught by the outer handler below and
                    // ends paging.
                    GetFailuresCommandResultDrasatorServiceM readMessagesResult = readMessagesServiceCommand.ReadMessages(deviceNumber, nextIndex, protocolSettings);

                    if (readMessagesResult.Succeeded)
                    {
                        foreach (MessageObject messageObject in readMessagesResult.Messages)
                        {
                            // A message that cannot be mapped is reported and skipped, and the
                            // rest of the page is still processed.
                            try
                            {
                                // The hour counters are converted to double and the three
                                // timestamps go through DateTimeConverter.ConvertToUnixDateTime.
                                // An exception from either lands in the catch below.
                                var failureObject = new Failure
                                {
                                    Id = messageObject.Id,
                                    Status = GetStatus(messageObject.Status),
                                    OccuredHours = Convert.ToDouble(messageObject.OccurrenceHours),
                                    AcknowledgedHours = Convert.ToDouble(messageObject.AcknowledgementHours),
                                    ClearedHours = Convert.ToDouble(messageObject.ClearanceHours),
                                    Occured = DateTimeConverter.ConvertToUnixDateTime(messageObject.OccurrenceTime),
                                    Acknowledged = DateTimeConverter.ConvertToUnixDateTime(messageObject.AcknowledgementTime),
                                    Cleared = DateTimeConverter.ConvertToUnixDateTime(messageObject.ClearanceTime)
                                };

                                failures.Add(failureObject);
                            }
                            catch (Exception ex)
                            {
                                // The text lists every raw field of the message next to the
                                // exception message, so a failed mapping can be traced from the
                                // log.
                                string errorMessage = string.Format("Error while executing '{0}' command. \nMapping message information to FailureObject for messageid: '{1}' failes. \nAvailable Message Information: Status '{2}', OccurrenceHours '{3}', AcknowledgementHours '{4}', ClearanceHours '{5}', OccurrenceTime '{6}', AcknowledgementTime '{7}', ClearanceTime '{8}'!\nException message: {9}",
                                        commandInfo, messageObject.Id, messageObject.Status, messageObject.OccurrenceHours,
                                        messageObject.AcknowledgementHours, messageObject.ClearanceHours,
                                        messageObject.OccurrenceTime, messageObject.AcknowledgementTime,
                                        messageObject.ClearanceTime, ex.Message);
                                HandleHighLevelCommandError(mGetFailuresHighLevelCommand, errorMessage);
                            }
                        }
                        // NextIndex is taken over only on success, and it becomes the start index
                        // of the next request while MoreFollows is true.
                        moreFollows = readMessagesResult.MoreFollows;
                        nextIndex = readMessagesResult.NextIndex;
                    }
                    else
                    {
                        // A negative acknowledgement ends paging for this kind of message, and
                        // failures read on earlier pages are kept.
                        moreFollows = false;
                        HandleHighLevelCommandError(mGetFailuresHighLevelCommand, readMessagesResult.NACKErrorCode.ToString());
                    }
                }
                catch (Exception ex)
                {
                    moreFollows = false;
                    string errorMessage = string.Format("Error on execute {0} command.{1}", commandInfo, ex.Message);
                    HandleHighLevelCommandError(mGetFailuresHighLevelCommand, errorMessage);
                }
            }

            return failures;
        }

        /// <summary>
        /// Maps the device's status byte: 1 becomes Cleared, 2 becomes Occured and 3 becomes
        /// Acknowledged. Any other value, for example 0 or 4, becomes Notpending.
        /// </summary>
        private Failure.State GetStatus(byte status)
        {
            Failure.State unknownOrInvalidFailure = Failure.State.Notpending;

            switch (status)
            {
                case 1:
                    unknownOrInvalidFailure = Failure.State.Cleared;
                    break;

                case 2:
                    unknownOrInvalidFailure = Failure.State.Occured;
                    break;

                case 3:
                    unknownOrInvalidFailure = Failure.State.Acknowledged;
                    break;
            }

            return unknownOrInvalidFailure;
        }
    }
}
