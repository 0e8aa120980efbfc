/*
 * Shows a device's failures on two tabs, current active failures and saved history, and lets the
 * user acknowledge, clear and export them. Each action disables the buttons, builds a high-level
 * command for the device address, and runs it through the online manager with a callback list. On
 * success the acknowledge and clear callbacks chain into RefreshErrors, and the GetFailures
 * callback is what refills both list views. Columns depend on whether the kernel's settings report
 * a clock: either the time-stamp columns or the hour-counter columns are removed, so that cells
 * and headers line up. Export writes the tracked tab's headers and rows as semicolon-separated
 * text, and the kernel's DTM state decides whether acknowledge and clear can be used.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DRASATOR.DeviceDescription.Alerts;
using DRASATOR.BusinessModel;
using DRASATOR.BusinessModel.Parameter;
using DRASATOR.GUILib;
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.Engine;
using Ixmetia.Common.DateTimeHelper;
using Ixmetia.ProtocolContract;
using File = System.IO.File;
using System.IO;
using System.Text;
using System.Globalization;

namespace DRASATOR.LevelControlLib.OCX
{
    using DateTimeConverter = Ixmetia.Common.DateTimeHelper.DateTimeConverter;
    /// <summary>
    /// Control for showing and handling failures.
    /// </summary>
    public class DeviceInstanceAlertsTabControl : DTMPO
    {
        /// <summary>
        /// Device whose address every command targets; its data set from the global edit data set
        /// is handed to each command run.
        /// </summary>
        private readonly DeviceInstance mDeviceInstance;
        private readonly IKernel mKernel;
        private readonly IOnlineManager mOnlineManager;
        private readonly IParameterManager mParameterManager;
        private readonly IHighLevelCommandFactory mHighLevelCommandFactory;
        /// <summary>
        /// Image list shared by both list views; GetImageIndex expects its first three images to
        /// stand for cleared, acknowledged and occurred, in that order.
        /// </summary>
        private readonly ImageList mImageList;
        /// <summary>
        /// Tracks which tab is shown and is set from the tab page Tag on each tab change; export
        /// and the double-click acknowledge read it. It starts as None and becomes
        /// CurrentActiveFailure in ConfigureListViews, because the first tab is the current
        /// failures tab.
        /// </summary>
        private FailureView mCurrentSelectedTabPage = FailureView.None;

        /// <summary>
        /// A cell whose text equals this is shown blank. It is what DateTime.MinValue gives under
        /// DateTimeFormat, so an unset time stamp that is not the Unix epoch still appears empty.
        /// </summary>
        private const string BadFailureState = "0001-01-01 00:00:00";
        /// <summary>
        /// Year-first, 24-hour format; it has to stay in step with BadFailureState, because that
        /// constant is compared against the formatted text.
        /// </summary>
        private const string DateTimeFormat = "yyyy-MM-dd HH:mm:ss";

        #region defining subcomponents

        private IContainer mComponents;
        private TabControl mTabControl;
        private TabPage mCurrentFailuresTabPage;
        private ListView mCurrentFailuresListView;
        /// <summary>
        /// Column that exists only in the current failures view; whether it is still present
        /// decides if rows get a leading state cell.
        /// </summary>
        private ColumnHeader mColumnHeader_State;
        private ColumnHeader mColumnHeader_Error_Code;
        private ColumnHeader mColumnHeader_Name;
        /// <summary>
        /// The three _Hour columns hold hour counters and are removed when a clock is available;
        /// the three columns without the suffix hold time stamps and are removed otherwise.
        /// </summary>
        private ColumnHeader mColumnHeader_Occ_Hour;
        private ColumnHeader mColumnHeader_Ack_Hour;
        private ColumnHeader mColumnHeader_Cleared_Hour;
        private ColumnHeader mColumnHeader_Occ;
        private ColumnHeader mColumnHeader_Ack;
        private ColumnHeader mColumnHeader_Cleared;
        /// <summary>
        /// The two Count columns keep their designer width, while AdjustColumnHeaders auto-sizes
        /// every other column.
        /// </summary>
        private ColumnHeader mColumnHeader_Count;
        private ColumnHeader mColumnHeader_Description;
        private Panel mCurrentButtonsPanel;
        private TabPage mSavedFailuresTabPage;
        private ListView mSavedFailuresListView;
        private ColumnHeader mColumnHeader_Saved_Error_Code;
        private ColumnHeader mColumnHeader_Saved_Name;
        private ColumnHeader mColumnHeader_Saved_Occ_Hour;
        private ColumnHeader mColumnHeader_Saved_Ack_Hour;
        private ColumnHeader mColumnHeader_Saved_Cleared_Hour;
        private ColumnHeader mColumnHeader_Saved_Occ;
        private ColumnHeader mColumnHeader_Saved_Ack;
        private ColumnHeader mColumnHeader_Saved_Cleared;
        private ColumnHeader mColumnHeader_Saved_Count;
        private ColumnHeader mColumnHeader_Saved_Desc;
        private Panel mSavedButtonsPanel;
        private Button mAcknowledgeButton;
        private Button mExportCurrentFailuresButton;
        private Button mClearHistoryButton;
        private Button mExportSavedFailuresButton;

        #endregion

        /// <summary>
        /// Defines which failure listview should be visible.
        /// </summary>
        private enum FailureView
        {
            /// <summary>
            /// Nothing defined.
            /// </summary>
            None,

            /// <summary>
            /// Show saved failures.
            /// </summary>
            SavedFailure,

            /// <summary>
            /// Show current active failures.
            /// </summary>
            CurrentActiveFailure
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceInstanceAlertsTabControl" /> class.
        /// </summary>
        /// <param name="deviceInstance">The device instance.</param>
        /// <param name="kernel">The kernel.</param>
        /// <param name="onlineManager">The device manager.</param>
        /// <param name="parameterManager">The parameter manager.</param>
        /// <param name="highLevelCommandFactory">The high level command factory.</param>
        /// <param name="imageList">The image list.</param>
        public DeviceInstanceAlertsTabControl(
            DeviceInstance deviceInstance,
            IKernel kernel, 
            IOnlineManager onlineManager, 
            IParameterManager parameterManager, 
            IHighLevelCommandFactory highLevelCommandFactory,
            ImageList imageList)
        {
            // Builds all columns of both views first, so the removals and the width adjustment
            // below work on fully populated column collections.
            InitializeComponent();
            mDeviceInstance = deviceInstance;
            mKernel = kernel;
            mOnlineManager = onlineManager;
            mParameterManager = parameterManager;
            mHighLevelCommandFactory = highLevelCommandFactory;
            mImageList = imageList;

            // Removal comes before ConfigureListViews so that only the surviving columns are
            // auto-sized; with no command passed, the State column is kept here.
            RemoveListViewColumnsDependingOnClockAvailability();

            ConfigureListViews();

            // Subscribed here and removed in OnPrepareToRelease; the handler switches acknowledge
            // and clear on or off with the device's online state.
            mKernel.DTMStateChanged += DTMStateChangedEventHandler;
        }

        #region events

        /// <summary>
        /// Occurs when [buttons enabled changed].
        /// </summary>
        public event EventHandler<ButtonsEnabledEventArgs> ButtonsEnabledChanged;

        /// <summary>
        /// Indicates the project manager that this control loads/saves parameters.
        /// </summary>
        /// <param name="areEnabled">if set to <c>true</c> [are enabled].</param>
        private void OnButtonsEnabledChanged(bool areEnabled)
        {
            // The null-conditional call skips raising the event when no one has subscribed. Every
            // call to this method is paired with a SetButtonsEnabled call that uses the same
            // value.
            ButtonsEnabledChanged?.Invoke(this, new ButtonsEnabledEventArgs(areEnabled));
        }

        #endregion

        /// <summary>
        /// Configures the list views.
        /// </summary>
        private void ConfigureListViews()
        {
            // Called from the constructor and again after each successful refresh, so the widths
            // follow the latest content. Setting the Tags again on repeat changes nothing, and the
            // None check means the tracked tab is only defaulted the first time.
            AdjustColumnHeaders(mCurrentFailuresListView);
            mCurrentFailuresListView.SmallImageList = mImageList;
            mCurrentFailuresTabPage.Tag = FailureView.CurrentActiveFailure;

            AdjustColumnHeaders(mSavedFailuresListView);
            mSavedFailuresListView.SmallImageList = mImageList;
            mSavedFailuresTabPage.Tag = FailureView.SavedFailure;

            if (mCurrentSelectedTabPage == FailureView.None)
                mCurrentSelectedTabPage = FailureView.CurrentActiveFailure;
        }

        /// <summary>
        /// Adjusts the the column header to the list view width.
        /// </summary>
        /// <param name="listView"></param>
        private void AdjustColumnHeaders(ListView listView)
        {
            // -2 is the WinForms auto-size width that fits a column to its header and, for the
            // last column, stretches it to fill the remaining width.
            foreach (ColumnHeader columnHeader in listView.Columns)
            {
                // Both Count headers are checked because the same helper runs on each view, and
                // each view holds only one of them.
                if (columnHeader != mColumnHeader_Saved_Count && columnHeader != mColumnHeader_Count)
                {
                    columnHeader.Width = -2; 
                }
            }
        }

        #region High level commands

        /// <summary>
        /// Acknowledges all failures.
        /// </summary>
        public void AcknowledgeAllFailures()
        {
            try
            {
                // Buttons are turned off before the command starts. They come back on only in a
                // callback: directly on error, or after the refresh that follows a successful
                // acknowledge.
                SetButtonsEnabled(false);
                OnButtonsEnabledChanged(false);

                //execute high level command
                var acknowldeFailuresCommand = mHighLevelCommandFactory.CreateHighLevelCommand<AcknowledgeFailure>(mDeviceInstance.DeviceAddress, IORequest.ToDevice);
                // With AllFailures set, the Failures list is left empty; the single-failure
                // variant does the opposite.
                acknowldeFailuresCommand.AllFailures = true;
                var dataSetToFill = mParameterManager.GlobalEditDataSet.GetDeviceDataSet(mDeviceInstance);
                // The result arrives through this callback list rather than a return value. The
                // lambda ignores the data set and casts the command back with as, which gives null
                // if the type does not match.
                var callback = new List<Action<Command, IParameterDataSet>>
					{
						(cmd, ds) => AcknowledgeFailuresCallback(cmd as AcknowledgeFailure)
					};

                mOnlineManager.ExecuteHighLevelCommand(acknowldeFailuresCommand, dataSetToFill, ProgressDisplay.WithProgress, callback);
            }
            catch (Exception ex)
            {
                // Failures while building or starting the command are reported through the kernel
                // as text; only the exception message is kept, whereas OpenSaveDialog reports the
                // full exception text.
                mKernel.OnError("Error on AcknowledgeAllFailures method! " + ex.Message);
            }
        }

        /// <summary>
        /// Acknowledges a single failure.
        /// </summary>
        /// <param name="failureId">The failure.</param>
        private void AcknowledgeSingleFailure(int failureId)
        {
            try
            {
                SetButtonsEnabled(false);
                OnButtonsEnabledChanged(false);

                //execute high level command
                var acknowldeFailuresCommand = mHighLevelCommandFactory.CreateHighLevelCommand<AcknowledgeFailure>(mDeviceInstance.DeviceAddress, IORequest.ToDevice);
                acknowldeFailuresCommand.AllFailures = false;
                // Only the Id is filled in; it comes from the Failure stored in the Tag of the
                // double-clicked row.
                acknowldeFailuresCommand.Failures.Add(new Failure {Id = failureId});
                var dataSetToFill = mParameterManager.GlobalEditDataSet.GetDeviceDataSet(mDeviceInstance);
                var callback = new List<Action<Command, IParameterDataSet>>
					{
						(cmd, ds) => AcknowledgeFailuresCallback(cmd as AcknowledgeFailure)
					};

                mOnlineManager.ExecuteHighLevelCommand(acknowldeFailuresCommand, dataSetToFill, ProgressDisplay.WithProgress, callback);
            }
            catch (Exception ex)
            {
                mKernel.OnError("Error on AcknowledgeSingleFailure method! " + ex.Message);
            }
        }

        /// <summary>
        /// Clears the history.
        /// </summary>
        public void ClearHistory()
        {
            try
            {
                SetButtonsEnabled(false);
                OnButtonsEnabledChanged(false);

                //execute high level command
                var clearHistoryCommand =mHighLevelCommandFactory.CreateHighLevelCommand<ClearHistory>(mDeviceInstance.DeviceAddress, IORequest.ToDevice);
                var dataSetToFill = mParameterManager.GlobalEditDataSet.GetDeviceDataSet(mDeviceInstance);
                var callback = new List<Action<Command, IParameterDataSet>>
                {
                    (cmd, ds) => ClearSavedFailuresHistoryCallback(cmd as ClearHistory)
                };

                mOnlineManager.ExecuteHighLevelCommand(clearHistoryCommand, dataSetToFill, ProgressDisplay.WithProgress, callback);
            }
            catch (Exception ex)
            {
                mKernel.OnError("Error on ClearHistory method! " + ex.Message);
            }
        }

        #endregion

        #region save file button handling

        /// <summary>
        /// Opens the save dialog.
        /// </summary>
        private void OpenSaveDialog()
        {
            // Stays empty when the tracked tab is unknown, which leaves the dialog's file name box
            // blank.
            var defaultFileName = string.Empty;

            try
            {
                switch (mCurrentSelectedTabPage)
                {
                    case FailureView.SavedFailure:
                        // Only the export button of the tracked tab is disabled while the dialog
                        // is open; the finally block turns both back on whatever happens.
                        mExportSavedFailuresButton.Enabled = false;
                        defaultFileName = "Saved failures1";
                        break;
                    case FailureView.CurrentActiveFailure:
                        mExportCurrentFailuresButton.Enabled = false;
                        defaultFileName = "Current active failures1";
                        break;
                    default:
                        mKernel.Logging.LogError("Unknown state of activated tab page in DeviceAllertsControl!");
                        break;
                }

                // OverwritePrompt asks before an existing file is replaced; ExecuteSave then
                // deletes and recreates it, so a confirmed overwrite starts from an empty file.
                var dialog = new SaveFileDialog
                {
                    Filter = "CSV (*.csv)|*.csv",
                    DefaultExt = "csv",
                    FileName = defaultFileName,
                    OverwritePrompt = true,
                    CheckPathExists = true,
                    RestoreDirectory = false,
                    ValidateNames = true
                };

                // Passing this as the owner makes the dialog modal to the window that hosts the
                // control; Cancel skips the save entirely.
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    ExecuteSave(dialog.FileName);
                }
            }
            catch (Exception ex)
            {
                // Unlike the command methods, this reports the full exception text, stack
                // included.
                mKernel.OnError(ex.ToString());
            }
            finally
            {
                // Runs after save, cancel or error alike; export stays available whatever the
                // device state.
                EnableExportButtons();
            }
        }

        /// <summary>
        /// Executes the save.
        /// </summary>
        /// <param name="fileName">The filename.</param>
        private void ExecuteSave(string fileName)
        {
            // An existing file is deleted first only when IsFileInUse can open it for writing.
            // Otherwise the user gets a localized warning and nothing is written.
            if (File.Exists(fileName))
            {
                if (!IsFileInUse(fileName))
                {
                    File.Delete(fileName);
                }
                else
                {
                    mKernel.OnQuanevelInfoDialog(
                        mKernel.Localization.GetResString(Config.DefaultResource + "MSG_TEXT_FILE_IN_USE"),
                        mKernel.Localization.GetResString(Config.DefaultResource + "MSG_TITLE_WARNING"));
                    EnableExportButtons();
                    return;
                }
            }

            // StreamWriter with Encoding.UTF8 writes a byte order mark before the first line, and
            // disposing the writer also closes the FileStream.
            using (var streamWriter = new StreamWriter(new FileStream(fileName, FileMode.Create),
                Encoding.UTF8))
            {
                ListView listView = null;
                // Picks the same tab that OpenSaveDialog used for the file name. If the tab is
                // unknown, listView stays null and both helpers return empty strings, so the file
                // holds only line breaks.
                switch (mCurrentSelectedTabPage)
                {
                    case FailureView.SavedFailure:
                        listView = mSavedFailuresListView;
                        break;
                    case FailureView.CurrentActiveFailure:
                        listView = mCurrentFailuresListView;
                        break;
                    default:
                        mKernel.Logging.LogError("Unknown state of activated list view in 'DeviceAlertsControl'!");
                        break;
                }

                // Output example: headers Code and Name with one row A1, Pump give the line
                // Code;Name; followed by A1;Pump; because every field, the last one included, ends
                // with a semicolon.
                var headerRowContent = GetListViewHeaderRowContent(listView);
                streamWriter.WriteLine(headerRowContent);

                var rowContent = GetListViewRowContent(listView);
                // rowContent already ends each row with \n, and WriteLine adds one more line break
                // after the last row.
                streamWriter.WriteLine(rowContent);
            }
        }

        /// <summary>
        /// Returns whether file is in use or not.
        /// </summary>
        /// <param name="filePath">The file path.</param>
        /// <returns>Boolean value to indicate whether a file is in use.</returns>
        private static bool IsFileInUse(string filePath)
        {
            try
            {
                // Opening for write either succeeds and is closed at once, or throws. Any
                // exception, including a sharing violation or missing rights, counts as in use.
                // With OpenOrCreate, a file removed after the Exists check is created again here
                // as an empty file.
                using (FileStream _ = new FileStream(filePath, FileMode.OpenOrCreate, FileAccess.Write))
                {
                }
                return false;
            }
            catch
            {
                return true;
            }
        }

        /// <summary>
        /// Gets the list view header row content.
        /// </summary>
        /// <param name="listView">The ListView to get the text from.</param>
        /// <returns>The content of the ListView.</returns>
        private static string GetListViewHeaderRowContent(ListView listView)
        {
            var headerRowContent = string.Empty;
            if (listView != null && listView.Columns.Count > 0)
            {
                foreach (ColumnHeader columnHeader in listView.Columns)
                {
                    // Column order in the export follows the view's current Columns collection, so
                    // the removed clock or hour columns are absent from the file too.
                    headerRowContent += columnHeader.Text + ";";
                }
            }

            return headerRowContent;
        }

        /// <summary>
        /// Gets the list view row content.
        /// </summary>
        /// <param name="listView">The list view.</param>
        /// <returns>The content.</returns>
        private static string GetListViewRowContent(ListView listView)
        {
            var listViewRowContent = string.Empty;
            if (listView != null && listView.Items.Count > 0)
            {
                foreach (ListViewItem item in listView.Items)
                {
                    // Rows are separated with a bare \n, not Environment.NewLine.
                    listViewRowContent += GetListViewSubItemText(item);
                    listViewRowContent += "\n";
                }
            }

            return listViewRowContent;
        }

        /// <summary>
        /// Gets the list view sub item text.
        /// </summary>
        /// <param name="item">The list view item.</param>
        /// <returns>Sub item text.</returns>
        private static string GetListViewSubItemText(ListViewItem item)
        {
            var itemContent = string.Empty;
            if (item != null && item.SubItems.Count > 0)
            {
                // SubItems includes the item's own text as its first entry, so the first cell of
                // each row is the state text or the error code.
                foreach (ListViewItem.ListViewSubItem subItem in item.SubItems)
                {
                    itemContent += subItem.Text + ";";
                }
            }

            return itemContent;
        }

        #endregion

        /// <summary>
        /// Updates the Display List View Items.
        /// </summary>
        public void RefreshErrors()
        {
            try
            {
                // Refresh also runs as the last step after a successful acknowledge or clear, so
                // those flows keep the buttons disabled until this command's callback.
                SetButtonsEnabled(false);
                OnButtonsEnabledChanged(false);

                //execute high level command
                var getFailuresCommand =mHighLevelCommandFactory.CreateHighLevelCommand<GetFailures>(mDeviceInstance.DeviceAddress, IORequest.FromDevice);
                var dataSetToFill = mParameterManager.GlobalEditDataSet.GetDeviceDataSet(mDeviceInstance);
                var callback = new List<Action<Command, IParameterDataSet>>
					{
						(cmd, ds) => GetFailuresCallback(cmd as GetFailures)
					};

                mOnlineManager.ExecuteHighLevelCommand(getFailuresCommand, dataSetToFill, ProgressDisplay.WithProgress, callback);
            }
            catch (Exception ex)
            {
                mKernel.OnError("Error on 'RefreshErrors()' method: " + ex.Message);
            }
        }

        #region high level commands callbacks

        /// <summary>
        /// Acknowledges the failures callback.
        /// </summary>
        /// <typeparam name="T">Command type</typeparam>
        /// <param name="acknowledgeCommand">The acknowledge command.</param>
        private void AcknowledgeFailuresCallback<T>(T acknowledgeCommand) where T : Command
        {
            // The rest of the body touches buttons and list views, so it runs only when
            // SwitchIntoGuiThread returns false; this method is passed to it as the callback to
            // use.
            if (SwitchIntoGuiThread(acknowledgeCommand, AcknowledgeFailuresCallback))
                return;

            // Success means a non-null command with no errors; RefreshErrors then reloads both
            // lists, and its callback turns the buttons back on. A command carrying any error is
            // logged, and the buttons come back on at once, leaving the lists as they were.
            if (acknowledgeCommand != null && acknowledgeCommand.Errors.Count == 0)
            {
                RefreshErrors();
            }
            else
            {
                LogHighLevelCommandErrors(acknowledgeCommand);
                SetButtonsEnabled(true);
                OnButtonsEnabledChanged(true);
            }
        }

        /// <summary>
        /// Clears the failure history callback.
        /// </summary>
        /// <typeparam name="T">ClearSavedFailureHistory typed command</typeparam>
        /// <param name="clearHistoryCommand">The clear history command.</param>
        private void ClearSavedFailuresHistoryCallback<T>(T clearHistoryCommand) where T : Command
        {
            if (SwitchIntoGuiThread(clearHistoryCommand, ClearSavedFailuresHistoryCallback))
                return;

            // Same success rule as acknowledge: with no errors, the refresh shows the emptied
            // saved view; with any error, the lists stay unchanged.
            if (clearHistoryCommand != null && clearHistoryCommand.Errors.Count == 0)
            {
                RefreshErrors();
            }
            else
            {
                LogHighLevelCommandErrors(clearHistoryCommand);
                SetButtonsEnabled(true);
                OnButtonsEnabledChanged(true);
            }
        }

        /// <summary>
        /// Gets the failures from callback.
        /// </summary>
        /// <typeparam name="T">GetFailures typed command</typeparam>
        /// <param name="command">The command.</param>
        private void GetFailuresCallback<T>(T command) where T : Command
        {
            if (SwitchIntoGuiThread(command, GetFailuresCallback))
                return;

            // The pattern test also rejects a null or differently typed command, which falls into
            // the error branch.
            if (command is GetFailures getFailuresCommand && getFailuresCommand.Errors.Count == 0)
            {
                // FullStatus false lets the column pass drop the State column, which it does only
                // when a clock is available. The other removals repeat the constructor's and leave
                // headers that are already gone as they are.
                if (getFailuresCommand.FullStatus == false)
                {
                    RemoveListViewColumnsDependingOnClockAvailability(getFailuresCommand);
                }

                // Both views are emptied even though only one tab is visible, so each refresh
                // replaces all rows instead of merging them.
                mCurrentFailuresListView.Items.Clear();
                mSavedFailuresListView.Items.Clear();

                // Rows get a leading state cell only while the State column exists, which keeps
                // cells aligned with headers. Saved failures never get one, because their view has
                // no State column.
                HandleActiveOrSavedFailures(getFailuresCommand.ActiveFailures, mCurrentFailuresListView, mCurrentFailuresListView.Columns.Contains(mColumnHeader_State));
                HandleActiveOrSavedFailures(getFailuresCommand.SavedFailures, mSavedFailuresListView, false);

                // This runs again after refilling so the column widths fit the new content. It
                // also rewrites the tab tags and keeps the export target of the tracked view.
                ConfigureListViews();
            }
            else
            {
                LogHighLevelCommandErrors(command);
            }

            SetButtonsEnabled(true);
            OnButtonsEnabledChanged(true);
        }

        #endregion

        #region get failure methods

        /// <summary>
        /// Handles the active or saved failures.
        /// </summary>
        /// <param name="failures">The failures.</param>
        /// <param name="listView">The ListView.</param>
        /// <param name="addFailureState">Optional parameter, if set to true failure state will be added.</param>
        private void HandleActiveOrSavedFailures(IList<Failure> failures, ListView listView, bool? addFailureState = false)
        {
            // A null list leaves the view empty, since the caller has already cleared it.
            if (failures == null)
                return;

            foreach (var failure in failures)
            {
                // The id is cast to uint for the lookup. An unknown id still gets a row, with
                // empty code, name and description; an alert without a label keeps its error code
                // but loses name and description.
                var alert = mParameterManager.GetAlert((uint)failure.Id);
                var failureText = string.Empty;
                var failureDescription = string.Empty;

                if (alert != null && alert.Label != null)
                {
                    failureText = alert.Label.Text.Value;
                    failureDescription = alert.Label.Help.Value;
                }

                var lvi = GetFailureContent(alert, failureText, failureDescription, failure, addFailureState);
                listView.Items.Add(lvi);
            }
        }

        /// <summary>
        /// Creates a listView failure item
        /// </summary>
        /// <param name="alert">The alert.</param>
        /// <param name="failureText">The failure text.</param>
        /// <param name="failureDescription">The failure description.</param>
        /// <param name="failure">The failure.</param>
        /// <param name="addFailureState">if set to <c>true</c> [add failure state].</param>
        /// <returns></returns>
        private ListViewItem GetFailureContent(AlertDescriptor alert, string failureText, string failureDescription,
            Failure failure, bool? addFailureState = false)
        {
            ListViewItem item;

            // Both null and false mean no state cell.
            if (addFailureState.HasValue && addFailureState.Value)
            {
                // The state text is a localized resource looked up by a key built from the enum
                // name; for example, status Acknowledged gives the key suffix ACKNOWLEDGED.
                item = new ListViewItem(mKernel.Localization.GetResString(BusinessModel.Config.StringResource + "MSG_TEXT_FAILURE_STATUS_"
                    + failure.Status.ToString("F").ToUpperInvariant()))
                {
                    // The Failure is kept in Tag only on rows that have a state cell. The
                    // double-click handler reads it from there, so single acknowledge works only
                    // in that layout.
                    Tag = failure
                };

                // A status outside the three known values logs an error and keeps the default
                // image.
                var imageIndex = GetImageIndex(failure.Status);
                if (imageIndex != -1)
                {
                    item.ImageIndex = imageIndex;
                }

                item.SubItems.Add(alert != null ? alert.ErrorCode : string.Empty);
            }
            else
            {
                item = new ListViewItem(alert != null ? alert.ErrorCode : string.Empty);
            }

            // After the code, the cells come in this order: name, three time cells, count,
            // description, matching the designer column order after removal. Example with a clock
            // and state: State, Code, Name, Occurred, Acknowledged, Cleared, Count, Description.
            item.SubItems.Add(failureText);

            // Reads the same setting that decided which columns were removed, so this branch fills
            // exactly the columns that survived.
            if (mKernel.ParameterSettings.ClockAvailability)
            {
                AddListViewSubItem(item, GetDateTimeString(failure.Occured));
                AddListViewSubItem(item, GetDateTimeString(failure.Acknowledged));
                AddListViewSubItem(item, GetDateTimeString(failure.Cleared));
            }
            else
            {
                AddListViewSubItem(item, failure.OccuredHours.ToString());
                AddListViewSubItem(item, failure.AcknowledgedHours.ToString());
                AddListViewSubItem(item, failure.ClearedHours.ToString());
            }

            // Count uses the invariant culture, while the hour counters above use the current
            // culture.
            item.SubItems.Add(failure.Count.ToString(CultureInfo.InvariantCulture));
            item.SubItems.Add(failureDescription);

            return item;
        }

        /// <summary>
        /// Gets the date and time value as string.
        /// </summary>
        /// <param name="dateTimeValue">The date and time value.</param>
        /// <returns>The string formatted date and time value</returns>
        private static string GetDateTimeString(DateTime dateTimeValue)
        {
            // The Unix epoch start marks an unset time and gives an empty cell; any other value is
            // formatted with DateTimeFormat.
            return dateTimeValue == DateTimeConverter.UnixEpochStartTime ? string.Empty : dateTimeValue.ToString(DateTimeFormat);
        }

        #endregion

        /// <summary>
        /// Returns the image index for a given status flag.
        /// </summary>
        /// <param name="failureStatus">The failure status.</param>
        /// <returns>image index</returns>
        private int GetImageIndex(Failure.State failureStatus)
        {
            // The returned index points into the image list given to the constructor; -1 tells the
            // caller to leave ImageIndex unset.
            var index = -1;
            switch (failureStatus)
            {
                case Failure.State.Cleared:
                    index = 0;
                    break;
                case Failure.State.Acknowledged:
                    index = 1;
                    break;
                case Failure.State.Occured:
                    index = 2;
                    break;
                default:
                    mKernel.Logging.LogError("Unknown state of active failure in 'DeviceInstanceAlertsTabControl'!");
                    break;
            }

            return index;
        }
        
        /// <summary>
        /// Adds list view sub item.
        /// </summary>
        /// <param name="listViewItem">The list view item.</param>
        /// <param name="subItemText">Text of the sub item.</param>
        private static void AddListViewSubItem(ListViewItem listViewItem, string subItemText)
        {
            // Null or empty text and the BadFailureState text both give an empty cell. A cell is
            // added in every case, so later cells keep their column positions.
            if (!string.IsNullOrEmpty(subItemText))
            {
                listViewItem.SubItems.Add(subItemText != BadFailureState ? subItemText : string.Empty);
            }
            else
            {
                listViewItem.SubItems.Add(string.Empty);
            }
        }

        /// <summary>
        /// Removes the time based columns.
        /// </summary>
        private void RemoveListViewColumnsDependingOnClockAvailability(GetFailures getFailuresCommand = null)
        {
            // With a clock the hour-counter columns are removed, and without one the time-stamp
            // columns are removed. The State column is removed only when there is a clock and a
            // command whose FullStatus is false. Removing a header that is no longer in the
            // collection leaves it unchanged, so repeated calls change nothing further.
            if (mKernel.ParameterSettings.ClockAvailability)
            {
                if (getFailuresCommand != null && getFailuresCommand.FullStatus == false)
                {
                    mCurrentFailuresListView.Columns.Remove(mColumnHeader_State);
                }

                mCurrentFailuresListView.Columns.Remove(mColumnHeader_Occ_Hour);
                mCurrentFailuresListView.Columns.Remove(mColumnHeader_Ack_Hour);
                mCurrentFailuresListView.Columns.Remove(mColumnHeader_Cleared_Hour);

                mSavedFailuresListView.Columns.Remove(mColumnHeader_Saved_Occ_Hour);
                mSavedFailuresListView.Columns.Remove(mColumnHeader_Saved_Ack_Hour);
                mSavedFailuresListView.Columns.Remove(mColumnHeader_Saved_Cleared_Hour);
            }
            else
            {
                mCurrentFailuresListView.Columns.Remove(mColumnHeader_Occ);
                mCurrentFailuresListView.Columns.Remove(mColumnHeader_Ack);
                mCurrentFailuresListView.Columns.Remove(mColumnHeader_Cleared);

                mSavedFailuresListView.Columns.Remove(mColumnHeader_Saved_Occ);
                mSavedFailuresListView.Columns.Remove(mColumnHeader_Saved_Ack);
                mSavedFailuresListView.Columns.Remove(mColumnHeader_Saved_Cleared);
            }
        }

        /// <summary>
        /// Logs the high level command errors.
        /// </summary>
        /// <param name="command">The command.</param>
        private void LogHighLevelCommandErrors(Command command)
        {
            // Example: a command with two errors yields this header line followed by one line per
            // error, each with its code and message.
            string logMessage = "Following errors while executing high level command '" + command.Name + "' occurred:";
            foreach (var error in command.Errors)
            {
                logMessage += Environment.NewLine +
                              $"Errorcode: '{error.ErrorCode}', message: {error.ErrorMessage}";
            }

            // Errors are only logged here, not shown to the user.
            mKernel.Logging.LogError(logMessage);
        }

        /// <summary>
        /// Sets the buttons enabled. 
        /// </summary>
        /// <param name="areEnabled">if set to <c>true</c> [are enabled].</param>
        private void SetButtonsEnabled(bool areEnabled)
        {
            // Sets all four buttons; EnableExportButtons touches only the two export buttons.
            mAcknowledgeButton.Enabled = areEnabled;
            mClearHistoryButton.Enabled = areEnabled;
            mExportCurrentFailuresButton.Enabled = areEnabled;
            mExportSavedFailuresButton.Enabled = areEnabled;
        }

        /// <summary>
        /// Enables the export buttons.
        /// </summary>
        private void EnableExportButtons()
        {
            mExportCurrentFailuresButton.Enabled = true;
            mExportSavedFailuresButton.Enabled = true;
        }

        #region event handling

        /// <summary>
        /// Handles the Click event of the acknowledge button.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void AcknowledgeButtonClickEventHandler(object sender, EventArgs e)
        {
            AcknowledgeAllFailures();
        }

        /// <summary>
        /// Handles the Click event of the clear history button.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void ClearHistoryButtonClickEventHandler(object sender, EventArgs e)
        {
            ClearHistory();
        }
        
        /// <summary>
        /// Handles the Click event of the export failures buttons
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void ExportFailuresButtonsClickEventHandler(object sender, EventArgs e)
        {
            OpenSaveDialog();
        }

        /// <summary>
        /// Handles the STateChanged event of Ixmetia.
        /// </summary>
        /// <param name="newState">The new device state.</param>
        private void DTMStateChangedEventHandler(Ixmetia.DTMKit.FDT.DTMState newState)
        {
            // The kernel may raise this event from another thread; Invoke reruns the handler on
            // the control's UI thread and waits for it to finish.
            if (InvokeRequired)
            {
                Invoke(new Action<Ixmetia.DTMKit.FDT.DTMState>(DTMStateChangedEventHandler), newState);
                return;
            }

            // Clearing possibility is only given when device is online. Otherwise device history maybe not fully up to date
            var areButtonsEnabled = newState == Ixmetia.DTMKit.FDT.DTMState.Online;

            // Acknowledge and clear follow the online state, while export is turned back on in
            // every state because it only reads the list views.
            SetButtonsEnabled(areButtonsEnabled);
            EnableExportButtons();
        }

        /// <summary>
        /// Handles the SelectedIndexChanged event of the TabControl
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void TabControlSelectedIndexChangedEventHandler(object sender, EventArgs e)
        {
            var tab = sender as TabControl;
            if (tab != null && tab.SelectedTab != null)
            {
                // The cast relies on the Tags set in ConfigureListViews; both pages carry one from
                // the constructor on.
                mCurrentSelectedTabPage = (FailureView)tab.SelectedTab.Tag;
            }
        }

        /// <summary>
        /// Handles the ItemSelectionChanged event of the CurrentFailures ListView.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="ListViewItemSelectionChangedEventArgs"/> instance containing the event data.</param>
        private void CurrentFailuresListViewItemSelectionChangedEventHandler(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            if (e.IsSelected)
            {
                // Any item selected in the current failures view is deselected at once, so this
                // view never shows a selection, and the double-click handler uses FocusedItem
                // instead.
                e.Item.Selected = false;
            }
        }

        /// <summary>
        /// Handles the double click action within the CurrentFailures ListView.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="MouseEventArgs"/> instance containing the event data.</param>
        private void CurrentFailuresListViewMouseDoubleClickEventHandler(object sender, MouseEventArgs e)
        {
            // Reacts only while the tracked tab is the current failures tab.
            if (mCurrentSelectedTabPage != FailureView.CurrentActiveFailure)
                return;

            var listView = sender as ListView;

            if (listView is null)
                return;

            var selectedItem = listView.FocusedItem;

            if (selectedItem is null)
                return;

            // Rows without a Failure in Tag, as well as acknowledged or cleared ones, are ignored.
            if (selectedItem.Tag is Failure failure && failure.Status.Equals(Failure.State.Occured))
            {
                // We are only allowed to acknowledge single error if status is active!
                AcknowledgeSingleFailure(failure.Id);
            }
        }
        #endregion

        #region override methods

        /// <summary>
        /// Releases all resources this control currently holds and prepares to be disposed.
        /// </summary>
        protected override void OnPrepareToRelease()
        {
            // Detaches the kernel event so a released control is no longer called on state
            // changes, then lets the base release run.
            mKernel.DTMStateChanged -= DTMStateChangedEventHandler;

            base.OnPrepareToRelease();
        }

        /// <summary>
        /// Releases all resources this control currently holds and prepares to be disposed.
        /// </summary>
        public override void PrepareToReleaseDTM2()
        {
            // Routes the public release call through the same path as the base release hook.
            OnPrepareToRelease();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // mComponents is disposed only on the disposing path; the base call runs in both
            // cases.
            if (disposing && (mComponents != null))
            {
                mComponents.Dispose();
            }

            base.Dispose(disposing);
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(DeviceInstanceAlertsTabControl));
            this.mTabControl = new System.Windows.Forms.TabControl();
            this.mCurrentFailuresTabPage = new System.Windows.Forms.TabPage();
            this.mCurrentFailuresListView = new System.Windows.Forms.ListView();
            this.mColumnHeader_State = new System.Windows.Forms.ColumnHeader();
            this.mColumnHeader_Error_Code = new System.Windows.Forms.ColumnHeader();
            this.mColumnHeader_Name = new System.Windows.Forms.ColumnHeader();
            this.mColumnHeader_Occ_Hour = new System.Windows.Forms.ColumnHeader();
            this.mColumnHeader_Ack_Hour = new System.Windows.Forms.ColumnHeader();
            this.mColumnHeader_Cleared_Hour = new System.Windows.Forms.ColumnHeader();
            this.mColumnHeader_Occ = new System.Windows.Forms.ColumnHeader();
            this.mColumnHeader_Ack = new System.Windows.Forms.ColumnHeader();
            this.mColumnHeader_Cleared = new System.Windows.Forms.ColumnHeader();
            this.mColumnHeader_Count = new System.Windows.Forms.ColumnHeader();
            this.mColumnHeader_Description = new System.Windows.Forms.ColumnHeader();
            this.mCurrentButtonsPanel = new System.Windows.Forms.Panel();
            this.mAcknowledgeButton = new System.Windows.Forms.Button();
            this.mExportCurrentFailuresButton = new System.Windows.Forms.Button();
            this.mSavedFailuresTabPage = new System.Windows.Forms.TabPage();
            this.mSavedFailuresListView = new System.Windows.Forms.ListView();
            this.mColumnHeader_Saved_Error_Code = new System.Windows.Forms.ColumnHeader();
            this.mColumnHeader_Saved_Name = new System.Windows.Forms.ColumnHeader();
            this.mColumnHeader_Saved_Occ_Hour = new System.Windows.Forms.ColumnHeader();
            this.mColumnHeader_Saved_Ack_Hour = new System.Windows.Forms.ColumnHeader();
            this.mColumnHeader_Saved_Cleared_Hour = new System.Windows.Forms.ColumnHeader();
            this.mColumnHeader_Saved_Occ = new System.Windows.Forms.ColumnHeader();
            this.mColumnHeader_Saved_Ack = new System.Windows.Forms.ColumnHeader();
            this.mColumnHeader_Saved_Cleared = new System.Windows.Forms.ColumnHeader();
            this.mColumnHeader_Saved_Count = new System.Windows.Forms.ColumnHeader();
            this.mColumnHeader_Saved_Desc = new System.Windows.Forms.ColumnHeader();
            this.mSavedButtonsPanel = new System.Windows.Forms.Panel();
            this.mClearHistoryButton = new System.Windows.Forms.Button();
            this.mExportSavedFailuresButton = new System.Windows.Forms.Button();
            this.mTabControl.SuspendLayout();
            this.mCurrentFailuresTabPage.SuspendLayout();
            this.mCurrentButtonsPanel.SuspendLayout();
            this.mSavedFailuresTabPage.SuspendLayout();
            this.mSavedButtonsPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // mTabControl
            // 
            this.mTabControl.Controls.Add(this.mCurrentFailuresTabPage);
            this.mTabControl.Controls.Add(this.mSavedFailuresTabPage);
            resources.ApplyResources(this.mTabControl, "mTabControl");
            this.mTabControl.Name = "mTabControl";
            this.mTabControl.SelectedIndex = 0;
            this.mTabControl.SelectedIndexChanged += new System.EventHandler(this.TabControlSelectedIndexChangedEventHandler);
            // 
            // mCurrentFailuresTabPage
            // 
            this.mCurrentFailuresTabPage.Controls.Add(this.mCurrentFailuresListView);
            this.mCurrentFailuresTabPage.Controls.Add(this.mCurrentButtonsPanel);
            resources.ApplyResources(this.mCurrentFailuresTabPage, "mCurrentFailuresTabPage");
            this.mCurrentFailuresTabPage.Name = "mCurrentFailuresTabPage";
            // 
            // mCurrentFailuresListView
            // 
            this.mCurrentFailuresListView.Columns.AddRange(new ColumnHeader[] {
            this.mColumnHeader_State,
            this.mColumnHeader_Error_Code,
            this.mColumnHeader_Name,
            this.mColumnHeader_Occ_Hour,
            this.mColumnHeader_Ack_Hour,
            this.mColumnHeader_Cleared_Hour,
            this.mColumnHeader_Occ,
            this.mColumnHeader_Ack,
            this.mColumnHeader_Cleared,
            this.mColumnHeader_Count,
            this.mColumnHeader_Description});
            resources.ApplyResources(this.mCurrentFailuresListView, "mCurrentFailuresListView");
            this.mCurrentFailuresListView.GridLines = true;
            this.mCurrentFailuresListView.HideSelection = false;
            this.mCurrentFailuresListView.MultiSelect = false;
            this.mCurrentFailuresListView.Name = "mCurrentFailuresListView";
            this.mCurrentFailuresListView.UseCompatibleStateImageBehavior = false;
            this.mCurrentFailuresListView.View = System.Windows.Forms.View.Details;
            this.mCurrentFailuresListView.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.CurrentFailuresListViewItemSelectionChangedEventHandler);
            this.mCurrentFailuresListView.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.CurrentFailuresListViewMouseDoubleClickEventHandler);
            // 
            // mColumnHeader_State
            // 
            resources.ApplyResources(this.mColumnHeader_State, "mColumnHeader_State");
            // 
            // mColumnHeader_Error_Code
            // 
            resources.ApplyResources(this.mColumnHeader_Error_Code, "mColumnHeader_Error_Code");
            // 
            // mColumnHeader_Name
            // 
            resources.ApplyResources(this.mColumnHeader_Name, "mColumnHeader_Name");
            // 
            // mColumnHeader_Occ_Hour
            // 
            resources.ApplyResources(this.mColumnHeader_Occ_Hour, "mColumnHeader_Occ_Hour");
            // 
            // mColumnHeader_Ack_Hour
            // 
            resources.ApplyResources(this.mColumnHeader_Ack_Hour, "mColumnHeader_Ack_Hour");
            // 
            // mColumnHeader_Cleared_Hour
            // 
            resources.ApplyResources(this.mColumnHeader_Cleared_Hour, "mColumnHeader_Cleared_Hour");
            // 
            // mColumnHeader_Occ
            // 
            resources.ApplyResources(this.mColumnHeader_Occ, "mColumnHeader_Occ");
            // 
            // mColumnHeader_Ack
            // 
            resources.ApplyResources(this.mColumnHeader_Ack, "mColumnHeader_Ack");
            // 
            // mColumnHeader_Cleared
            // 
            resources.ApplyResources(this.mColumnHeader_Cleared, "mColumnHeader_Cleared");
            // 
            // mColumnHeader_Count
            // 
            resources.ApplyResources(this.mColumnHeader_Count, "mColumnHeader_Count");
            // 
            // mColumnHeader_Description
            // 
            resources.ApplyResources(this.mColumnHeader_Description, "mColumnHeader_Description");
            // 
            // mCurrentButtonsPanel
            // 
            this.mCurrentButtonsPanel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.mCurrentButtonsPanel.Controls.Add(this.mAcknowledgeButton);
            this.mCurrentButtonsPanel.Controls.Add(this.mExportCurrentFailuresButton);
            resources.ApplyResources(this.mCurrentButtonsPanel, "mCurrentButtonsPanel");
            this.mCurrentButtonsPanel.Name = "mCurrentButtonsPanel";
            // 
            // mAcknowledgeButton
            // 
            resources.ApplyResources(this.mAcknowledgeButton, "mAcknowledgeButton");
            this.mAcknowledgeButton.Name = "mAcknowledgeButton";
            this.mAcknowledgeButton.UseVisualStyleBackColor = true;
            this.mAcknowledgeButton.Click += new System.EventHandler(this.AcknowledgeButtonClickEventHandler);
            // 
            // mExportCurrentFailuresButton
            // 
            resources.ApplyResources(this.mExportCurrentFailuresButton, "mExportCurrentFailuresButton");
            this.mExportCurrentFailuresButton.Name = "mExportCurrentFailuresButton";
            this.mExportCurrentFailuresButton.UseVisualStyleBackColor = true;
            this.mExportCurrentFailuresButton.Click += new System.EventHandler(this.ExportFailuresButtonsClickEventHandler);
            // 
            // mSavedFailuresTabPage
            // 
            this.mSavedFailuresTabPage.Controls.Add(this.mSavedFailuresListView);
            this.mSavedFailuresTabPage.Controls.Add(this.mSavedButtonsPanel);
            resources.ApplyResources(this.mSavedFailuresTabPage, "mSavedFailuresTabPage");
            this.mSavedFailuresTabPage.Name = "mSavedFailuresTabPage";
            // 
            // mSavedFailuresListView
            // 
            this.mSavedFailuresListView.Columns.AddRange(new ColumnHeader[] {
            this.mColumnHeader_Saved_Error_Code,
            this.mColumnHeader_Saved_Name,
            this.mColumnHeader_Saved_Occ_Hour,
            this.mColumnHeader_Saved_Ack_Hour,
            this.mColumnHeader_Saved_Cleared_Hour,
            this.mColumnHeader_Saved_Occ,
            this.mColumnHeader_Saved_Ack,
            this.mColumnHeader_Saved_Cleared,
            this.mColumnHeader_Saved_Count,
            this.mColumnHeader_Saved_Desc});
            resources.ApplyResources(this.mSavedFailuresListView, "mSavedFailuresListView");
            this.mSavedFailuresListView.GridLines = true;
            this.mSavedFailuresListView.HideSelection = false;
            this.mSavedFailuresListView.MultiSelect = false;
            this.mSavedFailuresListView.Name = "mSavedFailuresListView";
            this.mSavedFailuresListView.UseCompatibleStateImageBehavior = false;
            this.mSavedFailuresListView.View = System.Windows.Forms.View.Details;
            // 
            // mColumnHeader_Saved_Error_Code
            // 
            resources.ApplyResources(this.mColumnHeader_Saved_Error_Code, "mColumnHeader_Saved_Error_Code");
            // 
            // mColumnHeader_Saved_Name
            // 
            resources.ApplyResources(this.mColumnHeader_Saved_Name, "mColumnHeader_Saved_Name");
            // 
            // mColumnHeader_Saved_Occ_Hour
            // 
            resources.ApplyResources(this.mColumnHeader_Saved_Occ_Hour, "mColumnHeader_Saved_Occ_Hour");
            // 
            // mColumnHeader_Saved_Ack_Hour
            // 
            resources.ApplyResources(this.mColumnHeader_Saved_Ack_Hour, "mColumnHeader_Saved_Ack_Hour");
            // 
            // mColumnHeader_Saved_Cleared_Hour
            // 
            resources.ApplyResources(this.mColumnHeader_Saved_Cleared_Hour, "mColumnHeader_Saved_Cleared_Hour");
            // 
            // mColumnHeader_Saved_Occ
            // 
            resources.ApplyResources(this.mColumnHeader_Saved_Occ, "mColumnHeader_Saved_Occ");
            // 
            // mColumnHeader_Saved_Ack
            // 
            resources.ApplyResources(this.mColumnHeader_Saved_Ack, "mColumnHeader_Saved_Ack");
            // 
            // mColumnHeader_Saved_Cleared
            // 
            resources.ApplyResources(this.mColumnHeader_Saved_Cleared, "mColumnHeader_Saved_Cleared");
            // 
            // mColumnHeader_Saved_Count
            // 
            resources.ApplyResources(this.mColumnHeader_Saved_Count, "mColumnHeader_Saved_Count");
            // 
            // mColumnHeader_Saved_Desc
            // 
            resources.ApplyResources(this.mColumnHeader_Saved_Desc, "mColumnHeader_Saved_Desc");
            // 
            // mSavedButtonsPanel
            // 
            this.mSavedButtonsPanel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.mSavedButtonsPanel.Controls.Add(this.mClearHistoryButton);
            this.mSavedButtonsPanel.Controls.Add(this.mExportSavedFailuresButton);
            resources.ApplyResources(this.mSavedButtonsPanel, "mSavedButtonsPanel");
            this.mSavedButtonsPanel.Name = "mSavedButtonsPanel";
            // 
            // mClearHistoryButton
            // 
            resources.ApplyResources(this.mClearHistoryButton, "mClearHistoryButton");
            this.mClearHistoryButton.Name = "mClearHistoryButton";
            this.mClearHistoryButton.UseVisualStyleBackColor = true;
            this.mClearHistoryButton.Click += new System.EventHandler(this.ClearHistoryButtonClickEventHandler);
            // 
            // mExportSavedFailuresButton
            // 
            resources.ApplyResources(this.mExportSavedFailuresButton, "mExportSavedFailuresButton");
            this.mExportSavedFailuresButton.Name = "mExportSavedFailuresButton";
            this.mExportSavedFailuresButton.UseVisualStyleBackColor = true;
            this.mExportSavedFailuresButton.Click += new System.EventHandler(this.ExportFailuresButtonsClickEventHandler);
            // 
            // DeviceInstanceAlertsTabControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.mTabControl);
            this.Name = "DeviceInstanceAlertsTabControl";
            this.mTabControl.ResumeLayout(false);
            this.mCurrentFailuresTabPage.ResumeLayout(false);
            this.mCurrentButtonsPanel.ResumeLayout(false);
            this.mSavedFailuresTabPage.ResumeLayout(false);
            this.mSavedButtonsPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
