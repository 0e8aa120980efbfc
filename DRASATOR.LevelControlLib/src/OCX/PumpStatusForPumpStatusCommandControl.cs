/*
 * Fills the same pump and digital-input grids from a PumpStatus result whose fields are
 * semicolon-separated strings, and uploads the pressure-grid parameters as a separate request.
 * StartUpload sends both requests: the command result returns through
 * OnGetPumpStatusDelegateHandler, and the parameter upload is tagged with a fresh GUID.
 * OnParameterUploadFinished matches the finish event by that GUID, moves to the UI thread,
 * unsubscribes and fills the pressure grid. mPressureGridUploadGuid is the shared state that links
 * an upload to its completion. OnPrepareToReleaseInternal detaches the handler when the control is
 * released.
 */
using System;
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.DTMKit.Engine;
using Ixmetia.ProtocolContract;

namespace DRASATOR.LevelControlLib.OCX
{
    public class PumpStatusForPumpStatusCommandControl : PumpStatusControl
    {
        protected override void AssignPumpStatusResultsToControls(Command pumpStatusCommand)
        {
            var PumpStatusResult = pumpStatusCommand as PumpStatus;
            if (PumpStatusResult == null)
            {
                return;
            }
            // Each Assign method loops up to mNumberOfPumps, not over the split length. Each
            // string therefore needs enough fields for that count, or indexing throws
            // IndexOutOfRangeException.
            AssignLoad(PumpStatusResult.Load.Value);
            AssignRunningHours(PumpStatusResult.RunningHours.Value);
            AssignStarts(PumpStatusResult.Starts.Value);
            AssignDigitalInputs(PumpStatusResult.DigitalInputs.Value);
        }

        protected override void StartUpload()
        {
            UploadPumpStatusCommand();
            UploadPressureGridParameter();
        }

        private void UploadPumpStatusCommand()
        {
            try
            {
                var PumpStatusCommand = ((IHighLevelCommandFactory)DTM).CreateHighLevelCommand<PumpStatus>();
                mOnlineManager.ExecuteHighLevelCommand(PumpStatusCommand, OnlineDataSet, "execute pumpstatus",
                                                       OnGetPumpStatusDelegateHandler);
            }
            catch (Exception e)
            {
                mKernel.OnError(e.Message);
            }
        }

        private void UploadPressureGridParameter()
        {
            // Removing the handler before adding it keeps repeated StartUpload calls from
            // subscribing twice, which would fill the grid twice per event.
            mOnlineManager.UpDownloadFinishedEvent -= OnParameterUploadFinished;
            mOnlineManager.UpDownloadFinishedEvent += OnParameterUploadFinished;

            // A new GUID per upload makes the handler ignore finish events from other uploads and
            // from earlier pressure-grid uploads.
            mPressureGridUploadGuid = Guid.NewGuid().ToString();
            mOnlineManager.Upload(mPressureGridUploadGuid, mGridPressureParameters, OnlineDataSet, false, false);
        }

        private void OnParameterUploadFinished(object sender, UpDownloadFinishedEventArgs e)
        {
            using (mProtector.Protect)
            {
                // The handler also checks that the control is not disposed, so a form being torn
                // down is not filled.
                if (!IsDisposed && string.Compare(e.Uuid, mPressureGridUploadGuid) == 0)
                {
                    // The event may arrive off the UI thread. BeginInvoke reposts this same
                    // handler, which then repeats the disposed and GUID checks on the UI thread
                    // before doing any work.
                    if (InvokeRequired)
                    {
                        BeginInvoke(new OnlineManager.UpDownloadFinishedDelegate(OnParameterUploadFinished),
                                    new object[] { sender, e });
                    }
                    else
                    {
                        mOnlineManager.UpDownloadFinishedEvent -= OnParameterUploadFinished;
                        // After the GUID is cleared, a repeated event for this upload no longer
                        // matches and cannot refill the grid.
                        mPressureGridUploadGuid = string.Empty;
                        FillPressureGrid();
                    }
                }
            }
        }

        protected override void OnPrepareToReleaseInternal()
        {
            if (mOnlineManager != null)
            {
                mOnlineManager.UpDownloadFinishedEvent -= OnParameterUploadFinished;
            }
        }

        protected override int GetNumberOfPumps(Command pumpStatusCommand)
        {
            var PumpStatusCommand = pumpStatusCommand as PumpStatus;
            if (PumpStatusCommand == null)
            {
                return 0;
            }
            // Convert.ToInt32 throws on a non-numeric NumberOfPumps value.
            return Convert.ToInt32(PumpStatusCommand.NumberOfPumps.Value);
        }

        /// <summary>
        /// Field 0 is skipped and field i belongs to pump i. For example, "x;12;40" with two pumps
        /// puts "12" in row 1 and "40" in row 2.
        /// </summary>
        private void AssignLoad(string responseData)
        {
            var Loads = responseData.Split(";".ToCharArray());
            for (var i = 1; i <= mNumberOfPumps; i++)
            {
                gridPumpStatus[i, colLoad.Name] = Loads[i];
            }
        }

        private void AssignRunningHours(string responseData)
        {
            var RunningHoursInSeconds = responseData.Split(";".ToCharArray());
            for (var i = 1; i <= mNumberOfPumps; i++)
            {
                var RunningHours = Convert.ToDouble(RunningHoursInSeconds[i]);
                gridPumpStatus[i, colRunningHours.Name] = GetRunningHoursInTimeFormat(RunningHours);
            }
        }

        private void AssignStarts(string responseData)
        {
            var PumpStartsAndFailures = responseData.Split(";".ToCharArray());
            for (var i = 1; i <= mNumberOfPumps; i++)
            {
                gridPumpStatus[i, colPumpStarts.Name] = PumpStartsAndFailures[i];
                // Starts use fields 1..n, and failures use fields offset onward. With
                // ResponseOffsetPumpFailures = 5, pump 1 reads field 5 and pump 2 reads field 6.
                gridPumpStatus[i, colFailure.Name] =
                    PumpStartsAndFailures[i - 1 + PumpstateConfiguration.ResponseOffsetPumpFailures];
            }
        }

        private void AssignDigitalInputs(string responseData)
        {
            var Data = responseData.Split(";".ToCharArray());
            // Only field 1 is used, parsed as an unsigned 32-bit value. It is padded to 32 binary
            // characters so that string index 0 holds bit 31. For value 5, "…0101" has bit 0 at
            // index 31 and bit 2 at index 29.
            long value = Convert.ToUInt32(Data[1]);

            var DigitalInputs = Convert.ToString(value, 2).PadLeft(32, '0');

            // All 32 bits are processed and map to rows 1 to 32.
            for (var i = 0; i <= 31; i++)
            {
                if (IsBitVisible(i))
                {
                    gridDigitalInputs.Rows[i + 1].Visible = true;
                    gridDigitalInputs[i + 1, colDigitalInputsText.Name] =
                        PumpstateConfiguration.DigitalInputTextParameter[i];

                    // Bits are appended in the response bigest to smallest order!!! So we need to switch the bit numbers as the data
                    // array is presented left to right
                    var SwitchedBitNumber = 31 - i;
                    if (DigitalInputs[SwitchedBitNumber] == '1')
                    {
                        gridDigitalInputs[i + 1, colDigitalInputOn.Name] = BIT_ON_TEXT;
                    }
                    else
                    {
                        gridDigitalInputs[i + 1, colDigitalInputOn.Name] = BIT_OFF_TEXT;
                    }
                }
                else
                {
                    gridDigitalInputs.Rows[i + 1].Visible = false;
                }
            }
        }
    }
}
