/*
 * Shows per-failure message settings in a grid with a read-only message column and editable
 * traffic-light and fault-on-hold columns, whose captions and combo lists come from two device
 * parameters. Those parameters are fetched by SetMessageSettingsParameters and must be set before
 * the grid is configured. Each row stores its failure id in UserData. Edits are written back to
 * the failure entries and flag the matching FailureConfig as modified, and only modified configs
 * take new values when a download is prepared. The get and set callbacks store the latest
 * MessageSettings command in a shared field that every config lookup searches.
 */
using System;
using System.Windows.Forms;
using DRASATOR.DTMLib;
using DRASATOR.DTMLib.OCX;
using C1.Win.C1FlexGrid;
using Ixmetia.DTMKit.FDT;
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.DeviceDescription;
using DRASATOR.DTMLib.Parameter;
using Ixmetia.DTMKit.Engine;
using Ixmetia.ProtocolContract;
using Convert = System.Convert;

namespace DRASATOR.LevelControlLib.OCX
{
    using Parameter = Ixmetia.DTMKit.DeviceDescription.Parameter;

    public class MessageSettingsControl2 : MessageSettingsControl
    {
        /// <summary>
        /// Name of an empty, non-editable trailing column that stretches to fill the grid's right
        /// side; UpdateColumnEditingAndSortingAvailability finds it by this name.
        /// </summary>
        private const string mNameOfLastToFillRightGrid = "lastColToFillRightGrid";
        private Parameter mParameterFaultOnHold;
        private Parameter mParameterTrafficLight;

        /// <summary>
        /// Number of leading fixed rows (the header) that hold no failure; they survive grid
        /// clearing, and indices below this are skipped.
        /// </summary>
        private const int ROW_DEFAULT_COUNT = 1;

        protected override void OnInit(int functionId)
        {
            base.OnInit(functionId);

            // The grid is rebuilt before the controls update, and when already online an upload
            // starts at once so the rows show device values.
            RedrawGrid();

            UpdateControls();

            if (IsOnlineDtmState)
            {
                StartUpload();
            }
        }

        protected override void SetMessageSettingsParameters()
        {
            mParameterFaultOnHold = mManager.GetParameter(StandardRegisters.MessageSettingsFaultOnHold);
            mParameterTrafficLight = mManager.GetParameter(StandardRegisters.MessageSettingsTrafficLight);
        }

        protected override void UpdateModifiedFlagOfEditedFailure(int rowIndex)
        {
            // Header rows have no failure id in UserData, so edits there are ignored.
            if (rowIndex < ROW_DEFAULT_COUNT)
                return;

            Row messageRow = gridMessageSettings.Rows[rowIndex];

            // UserData holds the failure id set in AddFailureConfigEntryToGrid; it is mapped to
            // the numeric message id that FailureConfig.Id uses.
            string failureID = Convert.ToString(messageRow.UserData);

            long messageID = mManager.FailuresManager.GetMessageID(SUBDEVICE_INDEX, failureID);

            FailureConfig failure = mMessageSettingsCommand.Configs.Find(failureConfig => failureConfig.Id == messageID);

            if (failure != null)
            {
                failure.Modified = true;
            }
            else
            {
                string message = string.Format("Could not find failure with id = '{0}' in high level message settings configs collection. Updating modified flag failed, the failure will not be marked for download.",
                    messageID);
                mKernel.ErrorLogger.Error(message);
            }
        }

        protected override void InitNumberOfPumpParameter()
        {
            return;
        }

        protected override void RedrawGrid()
        {
            ConfigureGridMessageSettings2();
            FillGrid();
            return;
        }

        protected override void UpdateColumnEditingAndSortingAvailability(bool isEditingAllowed)
        {
            base.UpdateColumnEditingAndSortingAvailability(isEditingAllowed);
            // Runs after the base call so the filler column stays non-editable whatever the base
            // sets for the other columns.
            Column col = gridMessageSettings.Cols[mNameOfLastToFillRightGrid];
            col.AllowEditing = false;
        }

        private void ConfigureGridMessageSettings2()
        {
            try
            {
                //Remove all columns and all rows except the first one
                gridMessageSettings.Cols.RemoveRange(0, gridMessageSettings.Cols.Count);
                // Removes every row from index ROW_DEFAULT_COUNT on; with 5 rows this is
                // RemoveRange(1, 4), leaving only the header.
                gridMessageSettings.Rows.RemoveRange(ROW_DEFAULT_COUNT, gridMessageSettings.Rows.Count - ROW_DEFAULT_COUNT);

                gridMessageSettings.AllowDragging = C1.Win.C1FlexGrid.AllowDraggingEnum.None;
                gridMessageSettings.AutoClipboard = true;

                AddColumn(ColumnNamesMessageSettings2.Message.ToString(), ColumnNamesMessageSettings2.Message.ToString(), typeof(string),
                    "", false, true, 130);

                // Caption and combo items read the parameter's label and enum, so an unset
                // parameter throws here; the catch reports it and the grid stays partly built.
                AddColumn(ColumnNamesMessageSettings2.TrafficLight.ToString(), mParameterTrafficLight.Label.Text.Value, typeof(string),
                    GetComboContent(mParameterTrafficLight.Enum), true, false, 50);

                AddColumn(ColumnNamesMessageSettings2.FaultOnHold.ToString(), mParameterFaultOnHold.Label.Text.Value, typeof(string),
                    GetComboContent(mParameterFaultOnHold.Enum), true, false, 100);

                Column lastColumn = AddColumn(mNameOfLastToFillRightGrid, "", typeof(Object), "", false, false, 10);
                lastColumn.AllowEditing = false;

                gridMessageSettings.ExtendLastCol = true;
            }
            catch (Exception ex)
            {
                mKernel.OnError(ex.Message, ex);
            }
        }

        protected override string MessageColumnName
        {
            get
            {
                return ColumnNamesMessageSettings2.Message.ToString();
            }
        }

        protected override void OnSetMessageSettingsDelegateHandler(MessageSettings messageSettingsCommand)
        {
            mMessageSettingsCommand = messageSettingsCommand;
            // The warning appears only when the command reports at least one error and at least
            // one config is still flagged modified; it is shown before the base handler runs.
            if (ExistsErrorAndModifiedFailure(messageSettingsCommand))
            {
                ShowMessageNotAllSettingsSuccessfullyDownloaded();
            }

            base.OnSetMessageSettingsDelegateHandler(messageSettingsCommand);
        }

        private bool ExistsErrorAndModifiedFailure(MessageSettings messageSettingsCommand)
        {
            return messageSettingsCommand.Errors.Count > 0 && 
                messageSettingsCommand.Configs.FindAll(f => f.Modified == true).Count > 0;
        }

        protected override void OnGetMessageSettingsDelegateHandler(MessageSettings messageSettingsCommand)
        {
            mMessageSettingsCommand = messageSettingsCommand;

            base.OnGetMessageSettingsDelegateHandler(messageSettingsCommand);
        }

        protected override void UpdateRow(Row rowMessage, FailureConfig failure)
        {
            // Stored values are turned into display text through each parameter's enum. Modified
            // is cleared because the row now matches the config.
            rowMessage[ColumnNamesMessageSettings2.FaultOnHold.ToString()] = GetDisplayValue(mParameterFaultOnHold, failure.FaultOnHold);
            rowMessage[ColumnNamesMessageSettings2.TrafficLight.ToString()] = GetDisplayValue(mParameterTrafficLight, (uint)failure.Light);

            failure.Modified = false;
        }

        protected override void AddFailureConfigEntryToGrid(FailureConfigEntry failure)
        {
            Row row = gridMessageSettings.Rows.Add();
            row.UserData = failure.Id;
            row[ColumnNamesMessageSettings2.Message.ToString()] = failure.MessageText.Text.Value;
            // The traffic-light enum goes through int to long for GetDisplayValue, and the hold
            // flag becomes 0 or 1 via Convert.ToInt64.
            row[ColumnNamesMessageSettings2.TrafficLight.ToString()] = GetDisplayValue(mParameterTrafficLight, (long)(int)failure.TrafficLight);
            row[ColumnNamesMessageSettings2.FaultOnHold.ToString()] = GetDisplayValue(mParameterFaultOnHold, Convert.ToInt64(failure.FailureHold));
        }

        protected override void PrepareHighLevelFailureConfigEntryForDownload(FailureConfigEntry failure, long messageID)
        {
            FailureConfig failureConfig = mMessageSettingsCommand.Configs.Find(f => f.Id == messageID);
            // Configs without the modified flag keep their current values, so only edited failures
            // carry new settings into the download.
            if (failureConfig != null && failureConfig.Modified)
            {
                // The cast between the two traffic-light enums maps by numeric value only.
                failureConfig.Light = (FailureConfig.TrafficLight)failure.TrafficLight;
                failureConfig.FaultOnHold = failure.FailureHold;
            }
        }

        protected override void SaveRowSettingToFailureDataset(Row rowMessage, string failureConfigID)
        {
            // Cells are read by literal names that must match the ColumnNamesMessageSettings2
            // member names used when the columns were added.
            string displayValueTrafficLight = rowMessage["TrafficLight"].ToString();
            string displayValueHold = rowMessage["FaultOnHold"].ToString();

            FailureConfigEntry failure = this.mManager.FailuresManager.GetFailureConfigEntry(SUBDEVICE_INDEX, failureConfigID);
            // An unknown failure id saves nothing and reports nothing.
            if (failure != null)
            {
                // Display text is mapped back to the parameter's value, then to int and the enum.
                // For the hold flag, Convert.ToBoolean turns any nonzero value into true.
                int valueTrafficLiight = Convert.ToInt32(ConvertDisplayvalueToValue(mParameterTrafficLight, displayValueTrafficLight));
                failure.TrafficLight = (TrafficLightSettingsEnum)valueTrafficLiight;
                failure.FailureHold = Convert.ToBoolean(ConvertDisplayvalueToValue(mParameterFaultOnHold, displayValueHold));
            }
        }

        protected override void OnStateChangedEventHandler(DTMState newstate)
        {
            // Only the switch to Online is handled. Other states never reach the base handler.
            if (newstate == DTMState.Online)
            {
                base.OnStateChangedEventHandler(newstate);

                UpdateControls();
                // Going online reads the current settings back from the
                // device, using the same path as the upload button.
                this.cmdUpload.PerformClick();
            }
        }
        
        /// <summary>
        /// Appends the column at the right end, so call order fixes column order; the column is
        /// returned for further changes.
        /// </summary>
        private C1.Win.C1FlexGrid.Column AddColumn(string colName, string caption, Type dataType, string comboList, bool allowEditing, bool allowSorting, int width)
        {
            Column column = gridMessageSettings.Cols.Add();
            column.Name = colName;
            column.Caption = caption;
            column.DataType = dataType;
            column.ComboList = comboList;
            column.AllowEditing = allowEditing;
            column.AllowSorting = allowSorting;
            column.WidthDisplay = width;
            return column;
        }

        public override void Activate()
        {
        }
    }
}
