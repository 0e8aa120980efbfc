/*
 * Reads a device's failure records in a fixed order. First come the active failure ids and the
 * saved failure count, then one state query per active failure and one log query per saved entry.
 * The per-failure queries iterate the lists filled by the first two steps. When progress is shown,
 * its maximum is taken from both list sizes between the two phases. Full-status function codes are
 * used while FullStatus is set. A NACK for an unknown command clears the flag on the command and
 * restarts the query loop with the short form, which the saved-failure loop then also uses. An
 * exception from I/O or parsing ends the command and adds one Error.
 */
using DRASATOR.CommDTM.Communication.Modbus.DrasatorModbus.HighLevel.Executer;
using System;
using System.Collections.Generic;
using DRASATOR.CommDTM.Communication;
using DRASATOR.CommDTM.PumpControl.Communication.DrasatorService.HighLevel;
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.Configuration;
using DRASATOR.DTMLib.Engine;
using DRASATOR.LevelControlLib;
using Ixmetia.Common.DateTimeHelper;
using Ixmetia.ProtocolContract;

namespace DRASATOR.CommDTM.PumpControl.Communication.DrasatorService.HighLevel.Executer
{
    public class GetFailuresExecuter : HighLevelCommandExecuterDrasatorModbus
    {
        /// <summary>
        /// Progress counters shared between ExecuteCore and InitFailure. They are reset only when
        /// ShowProgress is set, and InitFailure increments the value once per parsed failure.
        /// </summary>
        private int mProgressBarMax;
        private int mProgressBarValue;

        public GetFailuresExecuter(LowLevelIOWrapper lowLevelIOWrapper, SerialDriverSettings ioAndDriverSettings, Kernel kernel)
            : base(lowLevelIOWrapper, kernel)
        {
        }

        protected override void ExecuteCore(Command highLevelCommand, ProtocolSettings protocolSettings)
        {
            var getFailuresCommand = highLevelCommand as GetFailures;

            if (getFailuresCommand != null)
            {
                try
                {
                    this.GetActiveFailures(ref getFailuresCommand, protocolSettings);
                    this.GetSavedFailures(ref getFailuresCommand, protocolSettings);

                    if (getFailuresCommand.ShowProgress)
                    {
                        // The maximum equals the number of state and log queries that follow, one
                        // step per parsed entry.
                        this.mProgressBarMax = getFailuresCommand.ActiveFailures.Count + getFailuresCommand.SavedFailures.Count;
                        this.mProgressBarValue = 0;
                    }
                    this.GetActiveFailuresState(ref getFailuresCommand, protocolSettings);
                    this.GetSavedFailuresState(ref getFailuresCommand, protocolSettings);
                }
                catch (System.Exception ex)
                {
                    string errorMessage = string.Format("Error on execute GetFailures command.{0}", ex.Message);
                    this.mKernel.ErrorLogger.Error(errorMessage);
                    var error = new Ixmetia.ProtocolContract.Error() { ErrorMessage = ex.Message };
                    highLevelCommand.Errors.Add(error);
                }
            }
            else
            {
                string errorMessage = "Error on casting the highlevel Command as GetFailures command";
                this.mKernel.ErrorLogger.Error(errorMessage);
            }
        }

        /// <summary>
        /// Queries the active failure ids. A NACK for an unknown command is ignored and leaves
        /// ActiveFailures unchanged, so devices without this query still go on to the saved
        /// failures. Any other error is recorded and the list is not replaced.
        /// </summary>
        private void GetActiveFailures(ref GetFailures getFailuresCommand, ProtocolSettings protocolSettings)
        {
            // response format: 
            // [number of failures];[id of failure1] [id of failure2] ....
            // e.g. 1;7  -> there is one Active failure with the id 7
            string data = "";
            FunctionCodes functionCode = FunctionCodes.GET_ACTIVE_FAILURES;
            ProtocolResponseFrame protocolResponseFrame = this.LowLevelIOWrapper.ExecuteCommand(functionCode, data, protocolSettings, getFailuresCommand.DeviceAddress);

            if (this.ErrorOccurred(protocolResponseFrame))
            {
                if (!IsUnknownCommand(protocolResponseFrame))
                {
                    //ProtocolResponseFrame handling of NACK logic
                    getFailuresCommand.Errors.Add(this.CreateErrorCommand(getFailuresCommand, protocolResponseFrame));
                    return;
                }
            }
            else
            {
                // Parsing of both the one-field and the separate-field id layouts is left to
                // ActiveFailuresInitializer.
                getFailuresCommand.ActiveFailures = ActiveFailuresInitializer.InitActiveFailures(protocolResponseFrame.Data);
            }
        }

        /// <summary>
        /// Fills the state of each active failure, queried by its known id. Parsing is done without
        /// reading an id from the reply. In full mode the first reply field is the Status instead.
        /// </summary>
        private void GetActiveFailuresState(ref GetFailures getFailuresCommand, ProtocolSettings protocolSettings)
        {
            //response format full status: status;occuredHours;acknowledgedHours;clearedHours;occured;acknowledged;cleared;count
            //response format partial status: occured;acknowledged;cleared;count
            FunctionCodes functionCode = getFailuresCommand.FullStatus ? FunctionCodes.GET_FAILURE_STATE_FULL : FunctionCodes.GET_FAILURE_STATE;

            foreach (Failure activeFailure in getFailuresCommand.ActiveFailures)
            {
                string data = string.Format("{0};", activeFailure.Id);
                ProtocolResponseFrame protocolResponseFrame = this.LowLevelIOWrapper.ExecuteCommand(functionCode, data, protocolSettings, getFailuresCommand.DeviceAddress);


                if (this.ErrorOccurred(protocolResponseFrame))
                {
                    //Try to set FullStatus to false and try it again
                    if (getFailuresCommand.FullStatus && IsUnknownCommand(protocolResponseFrame))
                    {
                        getFailuresCommand.FullStatus = false;
                        this.GetActiveFailuresState(ref getFailuresCommand, protocolSettings);
                        return;
                    }
                    else
                    {
                        // Other errors are recorded, and the loop continues with the next failure.
                        getFailuresCommand.Errors.Add(this.CreateErrorCommand(getFailuresCommand, protocolResponseFrame));
                    }

                }
                else
                {
                    this.InitFailure(getFailuresCommand, activeFailure, protocolResponseFrame, false);
                }
            }
        }

        /// <summary>
        /// Asks only for the number of saved failures. On error SavedFailures is set to null and
        /// the error is recorded.
        /// </summary>
        private void GetSavedFailures(ref GetFailures getFailuresCommand, ProtocolSettings protocolSettings)
        {
            // response format: 
            // [number of failures]
            // e.g. 1 -> there was one failure (as there is no id in the response we set it index 0)
            string data = "";
            FunctionCodes functionCode = FunctionCodes.GET_NR_FAILURES;
            ProtocolResponseFrame protocolResponseFrame = this.LowLevelIOWrapper.ExecuteCommand(functionCode, data, protocolSettings, getFailuresCommand.DeviceAddress);

            if (this.ErrorOccurred(protocolResponseFrame))
            {
                getFailuresCommand.SavedFailures = null;
                getFailuresCommand.Errors.Add(this.CreateErrorCommand(getFailuresCommand, protocolResponseFrame));
                return;
            }

            getFailuresCommand.SavedFailures = GetSavedFailures(protocolResponseFrame.Data);
        }

        /// <summary>
        /// Builds one empty placeholder Failure per saved entry, for example "3" gives three. Their
        /// ids and states are filled later from the log replies. A count of zero or less gives an
        /// empty list.
        /// </summary>
        private static List<Failure> GetSavedFailures(string responseFrameData)
        {
            var savedFailures = new List<Failure>();
            var arrayOfHistoryEntries = responseFrameData.Split(';');
            var numberOfSavedFailures = Convert.ToInt32(arrayOfHistoryEntries[0]);

            if (numberOfSavedFailures > 0)
            {
                for (var i = 0; i < numberOfSavedFailures; i++)
                {
                    savedFailures.Add(new Failure());
                }
            }

            return savedFailures;
        }

        /// <summary>
        /// Saved entries are addressed by position 0 to n-1, not by id. The reply's first field
        /// supplies the id, so parsing runs with setFailureId true.
        /// </summary>
        private void GetSavedFailuresState(ref GetFailures getFailuresCommand, ProtocolSettings protocolSettings)
        {
            // response format: 
            // [id];[occuredHours];[acknowledgedHours];[clearedHours];[occured];[acknowledged];[cleared];[count]
            FunctionCodes functionCode = getFailuresCommand.FullStatus ? FunctionCodes.GET_FAILURE_LOG_FULL : FunctionCodes.GET_FAILURE_LOG;

            int failureId = 0;

            foreach (Failure savedFailure in getFailuresCommand.SavedFailures)
            {
                var data = string.Format("{0};", failureId);
                ProtocolResponseFrame protocolResponseFrame = this.LowLevelIOWrapper.ExecuteCommand(functionCode, data, protocolSettings, getFailuresCommand.DeviceAddress);

                if (this.ErrorOccurred(protocolResponseFrame))
                {
                    //Try to set FullStatus to false and try it again
                    if (getFailuresCommand.FullStatus && IsUnknownCommand(protocolResponseFrame))
                    {
                        getFailuresCommand.FullStatus = false;
                        this.GetSavedFailuresState(ref getFailuresCommand, protocolSettings);
                        return;
                    }
                    else
                    {
                        getFailuresCommand.Errors.Add(this.CreateErrorCommand(getFailuresCommand, protocolResponseFrame));
                    }
                }
                else
                {
                    this.InitFailure(getFailuresCommand, savedFailure, protocolResponseFrame, true);
                }

                // The index advances after errors too, so each position is queried once and stays
                // paired with its placeholder.
                failureId++;
            }
        }

        /// <summary>
        /// Both conditions must hold: the frame's Error text is "NACK" and its NACK code is
        /// UNKNOWN_COMMAND. Only then does a caller treat the reply as "query not supported".
        /// </summary>
        private static bool IsUnknownCommand(ProtocolResponseFrame responseFrame)
        {
            if (string.Compare(responseFrame.Error, "NACK") == 0 && responseFrame.NackErrorCode == NACKErrorCode.UNKNOWN_COMMAND)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Maps the reply fields onto the failure. In full mode there are eight fields: field 0 is
        /// the Id (saved) or Status (active), fields 1 to 3 are hour values, 4 to 6 are date-times
        /// and 7 is the count. In short mode the offset j is 1 when an id leads, so a saved reply
        /// reads "id;occured;acknowledged;cleared;count" and an active one reads
        /// "occured;acknowledged;cleared;count".
        /// </summary>
        private void InitFailure(GetFailures getFailuresCommand, Failure failure, ProtocolResponseFrame responseFrame, bool setFailureId)
        {
            try
            {
                var separators = new[] { ';' };
                var arrayOfFailureState = responseFrame.Data.Split(separators);

                if (getFailuresCommand.FullStatus)
                {
                    if (setFailureId)
                    {
                        failure.Id = Convert.ToInt32(arrayOfFailureState[0]);
                    }
                    else
                    {
                        // Enum.Parse accepts either a State name or its numeric value as text.
                        failure.Status = (Failure.State)Enum.Parse(typeof(Failure.State), arrayOfFailureState[0]);
                    }

                    failure.OccuredHours = Convert.ToDouble(arrayOfFailureState[1]);
                    failure.AcknowledgedHours = Convert.ToDouble(arrayOfFailureState[2]);
                    failure.ClearedHours = Convert.ToDouble(arrayOfFailureState[3]);
                    failure.Occured = DateTimeConverter.ConvertToDateTime(arrayOfFailureState[4]);
                    failure.Acknowledged = DateTimeConverter.ConvertToDateTime(arrayOfFailureState[5]);
                    failure.Cleared = DateTimeConverter.ConvertToDateTime(arrayOfFailureState[6]);
                    failure.Count = Convert.ToUInt64(arrayOfFailureState[7]);
                }
                else
                {
                    int j = 0;
                    if (setFailureId)
                    {
                        failure.Id = Convert.ToInt32(arrayOfFailureState[j]);
                        j = 1;
                    }
                    failure.Occured = DateTimeConverter.ConvertToDateTime(arrayOfFailureState[j]);
                    failure.Acknowledged = DateTimeConverter.ConvertToDateTime(arrayOfFailureState[1 + j]);
                    failure.Cleared = DateTimeConverter.ConvertToDateTime(arrayOfFailureState[2 + j]);
                    failure.Count = Convert.ToUInt64(arrayOfFailureState[3 + j]);
                }

                // Progress advances only after a reply has parsed without error.
                if (getFailuresCommand.ShowProgress)
                {
                    this.mProgressBarValue++;
                    string description = string.Format("{0}, ID {1}", getFailuresCommand.Name, failure.Id);

                    this.PerformProgressBarValue(this.mProgressBarValue, this.mProgressBarMax, description);
                }
            }
            catch (Exception ex)
            {
                // A missing field or a bad number is rethrown as a plain Exception with localized
                // text and the original message. ExecuteCore catches it, so one unreadable entry
                // stops all the failures after it.
                throw new Exception(string.Format(
                    this.mKernel.Localization.GetResString(DRASATOR.DTMLib.Config.DefaultResource + "ERR_TEXT_GETFAILURES_COMMAND_NO_VALID_INFO", new object[] { failure.Id }))
                    + " " + ex.Message);
            }
        }
    }
}
