/*
 * Fills the pump-status and digital-input grids from a PumpStatus2 result, in which each pump
 * arrives as its own entry and the inputs as a map keyed by bit number. StartUpload creates a
 * PumpStatus2 high-level command and runs it through the online manager with
 * OnGetPumpStatusDelegateHandler as the callback. The overrides supply the pump count and write
 * the results into the grids, where pump and input rows start at 1. Unlike the PumpStatus variant,
 * the pressure grid is filled straight after the results, with no separate parameter upload.
 */
using System;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.DTMKit.Engine;
using Ixmetia.ProtocolContract;

namespace DRASATOR.LevelControlLib.OCX
{
    public class PumpStatusForPumpStatus2CommandControl : PumpStatusControl
    {
        /// <summary>
        /// Any command that is not a PumpStatus2 is ignored, and nothing is written. The digital
        /// inputs and the pressure grid are filled even when there are no pump entries.
        /// </summary>
        protected override void AssignPumpStatusResultsToControls(Command pumpStatusCommand)
        {
            var PumpStatus2Result = pumpStatusCommand as PumpStatus2;
            if (PumpStatus2Result == null)
            {
                return;
            }

            if (PumpStatus2Result.PumpEntries.Count > 0)
            {
                for (var i = 0; i < PumpStatus2Result.PumpEntries.Count; i++)
                {
                    var PumpEntry = PumpStatus2Result.PumpEntries[i];
                    // Pump rows start at 1, so entry 0 lands in row 1 and entry 2 in row 3.
                    var PumpNumber = i + 1;
                    FillPumpRow(PumpEntry, PumpNumber);
                }
            }

            AssignDigitalInputs(PumpStatus2Result);
            FillPressureGrid();
        }

        /// <summary>
        /// OperationSeconds is converted to double and formatted by the inherited
        /// GetRunningHoursInTimeFormat. Failures is stored as it is, with no ToString call.
        /// </summary>
        private void FillPumpRow(PumpStateEntry pumpStateEntry, int pumpNumber)
        {
            var RunningHours = Convert.ToDouble(pumpStateEntry.OperationSeconds);
            gridPumpStatus[pumpNumber, colRunningHours.Name] = GetRunningHoursInTimeFormat(RunningHours);
            gridPumpStatus[pumpNumber, colLoad.Name] = pumpStateEntry.Load.ToString();
            gridPumpStatus[pumpNumber, colPumpStarts.Name] = pumpStateEntry.Starts.ToString();
            gridPumpStatus[pumpNumber, colFailure.Name] = pumpStateEntry.Failures;
        }

        protected override void StartUpload()
        {
            UploadPumpStatusCommand();
        }

        private void UploadPumpStatusCommand()
        {
            try
            {
                // The cast throws if DTM does not implement IHighLevelCommandFactory. That
                // exception, or any exception from executing the command, is reported only by its
                // message through mKernel.OnError.
                var PumpStatus2Command = ((IHighLevelCommandFactory)DTM).CreateHighLevelCommand<PumpStatus2>();
                mOnlineManager.ExecuteHighLevelCommand(PumpStatus2Command, OnlineDataSet, "execute pumpstatus",
                                                       OnGetPumpStatusDelegateHandler);
            }
            catch (Exception e)
            {
                mKernel.OnError(e.Message);
            }
        }

        /// <summary>
        /// Any other command type counts as zero pumps.
        /// </summary>
        protected override int GetNumberOfPumps(Command pumpStatusCommand)
        {
            var PumpStatus2Command = pumpStatusCommand as PumpStatus2;
            if (PumpStatus2Command == null)
            {
                return 0;
            }
            return PumpStatus2Command.PumpEntries.Count;
        }

        /// <summary>
        /// Only bits present as keys are touched, so a row for an absent bit keeps its earlier
        /// visibility. Bit n goes to row n + 1, with its label taken from
        /// DigitalInputTextParameter[n].
        /// </summary>
        private void AssignDigitalInputs(PumpStatus2 pumpStatus2)
        {
            foreach (var BitNumber in pumpStatus2.DigitalInputs.Keys)
            {
                var TextLineNumber = BitNumber + 1;
                if (IsBitVisible(BitNumber))
                {
                    gridDigitalInputs.Rows[TextLineNumber].Visible = true;
                    gridDigitalInputs[TextLineNumber, colDigitalInputsText.Name] =
                        PumpstateConfiguration.DigitalInputTextParameter[BitNumber];
                    gridDigitalInputs[TextLineNumber, colDigitalInputOn.Name] = pumpStatus2.DigitalInputs[BitNumber]
                                                                                    ? BIT_ON_TEXT
                                                                                    : BIT_OFF_TEXT;
                }
                else
                {
                    gridDigitalInputs.Rows[TextLineNumber].Visible = false;
                }
            }
        }
    }
}
