/*
 * A settings panel in which the user assigns device parameters to a fixed number of trend curves
 * and edits the auto-save options, with apply and restore against a backup. InitGrid builds a
 * DataTable with one or two text columns followed by one checkbox column per curve, each column
 * headed by a palette colour icon, and it mirrors every parameter row in a GridViewParameterRows
 * entry. User edits in the grid update those entries and allow at most one check per row and per
 * column. MakeSettingsBackup and UpdateConfigurationsBackup take a snapshot of the checked cells,
 * and RestoreLastAppliedConfigurations puts that snapshot back when the grid differs from it. The
 * auto-save controls are copied by hand to and from a ProcessValuesSettingViewModel, which
 * InitTimerAndProjectFolderSettings must supply first, and user edits enable ButtonApply.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DRASATOR.BusinessModel;
using DRASATOR.DeviceDescription;
using DRASATOR.DTMLib.OCX.TrendViewer;
using Ixmetia.Common.Localization;
using System.Linq;
using Label = System.Windows.Forms.Label;

namespace DRASATOR.DTMLib.OCX.TrendControlOptions
{
    public partial class TrendControlOptions : UserControl
    {
        private GridControl mGridControl;
        private GridView mGridView;
        private readonly ToolTipController mTooltip;
        private GroupBox groupBoxUpload;
        private Label labelDelayBetweenUploads;
        private GroupBox groupBoxAutoSave;
        private Label labelMaxFileSize;
        private NumericUpDown numericUpDownMaxFileSize;
        private Label labelFileName;
        private TextBox textBoxFileName;
        private Label labelProjectFolderPath;
        private TextBox textBoxFolderPath;
        private Button buttonSelectFolder;
        private GroupBox groupBoxTrendCurves;
        private const string COLUMN_PARAMETER_CAPTION = "Parameter";

        private DataTable mDataTable;
        private int mCurrentColumnIndex;
        /// <summary>
        /// Position that the next added row will take in mDataTable; FillGridRows stores it as each
        /// cell's RowIndex, which later serves as the grid row handle.
        /// </summary>
        private int mCurrentRowIndex;
        /// <summary>
        /// Number of leading text columns before the first checkbox column: 1 for the parameter
        /// column, or 2 when the device column is shown; ColumnIndex values in GridViewCheckCell
        /// are relative to this offset.
        /// </summary>
        private int mColumnsWithoutIcons = 1;
        /// <summary>
        /// Set to the curve count by InitGrid and counted down to zero by AddColumnImage, so it
        /// holds the curve count only while the grid is being built.
        /// </summary>
        private int mMaxIconColumns;
        /// <summary>
        /// Index of the last icon added to imageList1; it starts at -1 so that the first icon gets
        /// image index 0 and palette index 0.
        /// </summary>
        private int mCurrentColumnImageIndex = -1;

        /// <summary>
        /// Snapshot of the last applied state, holding only checked entries with their relative
        /// column index; VerifyCheckedGridCells compares against it and
        /// RestoreLastAppliedConfigurations puts it back.
        /// </summary>
        private readonly List<GridViewCheckCell> mCheckedParametersBackup = new List<GridViewCheckCell>();
        private bool mDeviceInstanceColumnAvailable;
        /// <summary>
        /// Maps each device instance to its rows so that UpdateText can rewrite the device caption;
        /// entries are added only when the device column exists.
        /// </summary>
        private readonly Dictionary<DeviceInstance, List<DataRow>> mDataRowToDeviceInstanceDictionary;
        private ImageList imageList1;
        private FlowLayoutPanel panelButtons;
        /// <summary>
        /// One entry per parameter row in table order, holding the row index, the relative curve
        /// column and the check state that grid edits keep in step; it stays null when InitGrid
        /// runs with zero curves.
        /// </summary>
        public List<GridViewCheckCell> GridViewParameterRows { get; private set; }
        public Button ButtonOpenSettingsView;
        public Button ButtonCancel;
        public Button ButtonApply;
        public Button ButtonOK;
        private ResourceManagerSetter resourceManagerSetter1;
        private readonly ILocalizationManager mLocalization;
        private ProcessValuesSettingViewModel mProcessValuesSettings;

        public TrendControlOptions(ILocalizationManager localization)
        {
            // Assigned before InitializeComponent because the designer code builds its resource
            // manager from mLocalization.
            mLocalization = localization ?? throw new ArgumentNullException(nameof(localization));
            InitializeComponent();
            mDataRowToDeviceInstanceDictionary = new Dictionary<DeviceInstance, List<DataRow>>();
            // DefaultController is a shared DevExpress instance, so these appearance settings also
            // apply wherever else it is used.
            mTooltip = ToolTipController.DefaultController;
            mTooltip.Appearance.BackColor = Color.AntiqueWhite;
            mTooltip.Rounded = true;
            mTooltip.ShowBeak = true;
        }

        public void SetToolTip(string text)
        {
            mTooltip?.SetToolTip(panelButtons, text);
        }

        /// <summary>
        /// Builds the grid from scratch in a fixed order: text columns, then maxCurves checkbox
        /// columns, then parameter rows, then icons and column options, and finally the
        /// deserialized checks together with their backup. The change handler is attached only
        /// after that setup.
        /// </summary>
        public void InitGrid(List<DeviceParameter> allParameters, List<GridViewCheckCell> deserializedParameters, int maxCurves, bool areMultipleDevicesSupported)
        {
            mGridView.OptionsView.ColumnAutoWidth = false;
            mMaxIconColumns = maxCurves;
            mDataTable = new DataTable();

            if (areMultipleDevicesSupported)
            {
                mDeviceInstanceColumnAvailable = true;
                // The device column takes index 0, which moves the parameter column to 1 and the
                // first checkbox column to 2.
                mColumnsWithoutIcons = 2;
                var deviceName = mLocalization.GetResString(Config.DefaultResource + "LBL_TEXT_GRID_COLUMN_DEVICE");
                AddColumn(deviceName, typeof(string), false);
            }
            // parameter column
            AddColumn(COLUMN_PARAMETER_CAPTION, typeof(string), false);
            // With zero curves there are no checkbox columns and GridViewParameterRows is never
            // created; only a placeholder row is shown.
            if (mMaxIconColumns == 0)
            {
                // When the device column exists, the empty string fills it; otherwise AddRow keeps
                // only the second argument.
                AddRow("", "No parameter available");
            }
            else
            {
                GridViewParameterRows = new List<GridViewCheckCell>(allParameters.Count);
                FillGridColumns();
                FillGridRows(allParameters);
            }

            // The grid columns are generated from the table here, so the icon and option setup
            // below must come after this line.
            mGridView.PopulateColumns(mDataTable);
            mGridControl.DataSource = mDataTable;
            InitGridColumnWithIcons();
            InitGridColumnWithoutIcons();
            // Sets every checkbox cell to false; new bool columns otherwise start out as DBNull.
            UncheckAll();
            if (deserializedParameters != null)
            {
                // The backup is taken first, so a later RestoreLastAppliedConfigurations returns
                // to the deserialized state.
                MakeSettingsBackup(deserializedParameters);
                CheckGridCell(deserializedParameters);
            }

            mGridView.CellValueChanging += OnGridView1_CellValueChanging;
        }

        /// <summary>
        /// Appends a DataTable column and returns its index; image-caption columns also advance
        /// mCurrentColumnIndex.
        /// </summary>
        private int AddColumn(string caption, Type type, bool captionIsAnImage)
        {
            mDataTable.Columns.Add(caption, type);
            if (captionIsAnImage)
            {
                mCurrentColumnIndex++;
            }

            return mDataTable.Columns.Count - 1;
        }

        private void AddRow(string contentColumn1, string contentColumn2)
        {
            // The object array must match the column layout: two values when the device column
            // exists, otherwise only the parameter text.
            object[] temp = mDeviceInstanceColumnAvailable
                ? new object[] { contentColumn1, contentColumn2 }
                : new object[] { contentColumn2 };

            mDataTable.Rows.Add(temp);
            mCurrentRowIndex++;
        }

        private void AddRow(string contentColumn1, string contentColumn2, DeviceInstance deviceInstance)
        {
            AddRow(contentColumn1, contentColumn2);
            if (mDeviceInstanceColumnAvailable)
            {
                // The row just added is the last one in the table.
                AddRowToDictionary(deviceInstance, mDataTable.Rows[mDataTable.Rows.Count - 1]);
            }
        }

        private void AddRowToDictionary(DeviceInstance deviceInstance, DataRow row)
        {
            if (mDataRowToDeviceInstanceDictionary.ContainsKey(deviceInstance))
            {
                mDataRowToDeviceInstanceDictionary[deviceInstance].Add(row);
            }
            else
            {
                mDataRowToDeviceInstanceDictionary.Add(deviceInstance, new List<DataRow> { row });
            }
        }

        /// <summary>
        /// DataTable gives each column added with an empty name a default name, so the repeated
        /// empty caption does not collide.
        /// </summary>
        private void FillGridColumns()
        {
            for (var i = 0; i < mMaxIconColumns; i++)
            {
                AddColumn(string.Empty, typeof(bool), true);
            }
        }

        /// <summary>
        /// Adds rows in sorted order and records for each one a GridViewCheckCell whose RowIndex
        /// equals its table position; the device caption ends in "*" for directly connected
        /// devices, which is the same format UpdateText writes.
        /// </summary>
        private void FillGridRows(IEnumerable<DeviceParameter> deviceParameters)
        {
            foreach (var parameter in OrderDeviceParameters(deviceParameters))
            {
                var cell = new GridViewCheckCell(parameter)
                {
                    RowIndex = mCurrentRowIndex
                };

                var parameterCaption = parameter.DeviceInstance.DeviceDetection;
                parameterCaption += parameter.DeviceInstance.IsDirectlyConnected ? "*" : string.Empty;
                AddRow(
                    parameterCaption,
                    $@"{parameter.ParameterDescriptor.MenuNumber} {parameter.ParameterDescriptor.Label.Text.Value}",
                    parameter.DeviceInstance);
                GridViewParameterRows.Add(cell);
            }
        }

        private IEnumerable<DeviceParameter> OrderDeviceParameters(IEnumerable<DeviceParameter> deviceParameters)
        {
            // Sorting by descriptor Id first places the same parameter from several devices in
            // adjacent rows, ordered by device detection text.
            return deviceParameters.OrderBy(deviceParameter => deviceParameter.ParameterDescriptor.Id).ThenBy(deviceParameter => deviceParameter.DeviceInstance.DeviceDetection);
        }

        private void InitGridColumnWithIcons()
        {
            // fill the columns up to the given maximum of curves with icons
            for (int i = 0, count = mMaxIconColumns; i < count; i++)
            {
                AddColumnImage();
            }
        }

        private void AddColumnImage()
        {
            // The palette index equals the image index about to be assigned, so curve n gets
            // palette colour n, wrapping past the end of the palette.
            var image = ChartPalette.CreateSolidColorBitmapByIndex(16, 16, mCurrentColumnImageIndex + 1);
            if (image != null)
            {
                imageList1.Images.Add(image);
                mCurrentColumnImageIndex++;
                // Image i goes on grid column i + mColumnsWithoutIcons, for example image 0 on
                // column 2 when the device column is shown.
                var column = mGridView.Columns[mCurrentColumnImageIndex+mColumnsWithoutIcons];
                column.ImageAlignment = StringAlignment.Center;
                column.ImageIndex = mCurrentColumnImageIndex;
                mMaxIconColumns--;
                // Columns that cannot be moved or sorted keep grid positions in line with the
                // stored RowIndex and ColumnIndex values.
                column!.OptionsColumn.AllowSize = false;
                column.OptionsColumn.AllowMove = false;
                column.OptionsColumn.AllowSort = DefaultBoolean.False;
                column.OptionsColumn.ShowCaption = false;
                column.BestFit();
            }
        }

        /// <summary>
        /// The leading text columns can be resized but are read-only and cannot be filtered or
        /// sorted.
        /// </summary>
        private void InitGridColumnWithoutIcons()
        {
            for (var i = 0; i < mColumnsWithoutIcons; i++)
            {
                var column = mGridView.Columns[i];
                column!.OptionsColumn.AllowSize = true;
                column.OptionsColumn.AllowMove = false;
                column.OptionsColumn.AllowEdit = false;
                column.OptionsFilter.AllowFilter = false;
                column.OptionsColumn.AllowSort = DefaultBoolean.False;
                column.BestFit();
            }
        }

        /// <summary>
        /// Only the checkbox columns are changed; the text columns stay read-only.
        /// </summary>
        public void AllowGridColumnEdit(bool allowEdit)
        {
            for (var i = mColumnsWithoutIcons; i < mGridView.Columns.Count; i++)
            {
                mGridView.Columns[i].OptionsColumn.AllowEdit = allowEdit;
            }
        }

        /// <summary>
        /// A null or empty list leaves the old backup as it is, while a non-empty list with nothing
        /// checked empties the backup.
        /// </summary>
        private void MakeSettingsBackup(IList<GridViewCheckCell> checkedParameters)
        {
            if (checkedParameters != null && checkedParameters.Count > 0)
            {
                // wir erstellen eine Kopie der übergebenen Parameter, um unabhängig vom GUI in GridViewParameterRows manipulieren zu können
                // manipulieren des Grids ist read only, wochenn die Konfiguration nicht gespeichert wird
                mCheckedParametersBackup.Clear();
                foreach (var checkedParameter in checkedParameters)
                {
                    if (checkedParameter.CheckState)
                    {
                        var backupCell = new GridViewCheckCell(checkedParameter.DeviceParameter)
                        {
                            ColumnIndex = checkedParameter.ColumnIndex,
                            CheckState = true
                        };
                        mCheckedParametersBackup.Add(backupCell);
                    }
                }
            }
        }

        /// <summary>
        /// Returns true when the cells agree with the backup. Each checked cell needs a backup
        /// entry for its parameter in the same column, and an unchecked cell must have no backup
        /// entry, since every backup entry is checked. Example: with P1 backed up in column 0,
        /// moving P1 to column 1 or unchecking it both return false.
        /// </summary>
        private bool VerifyCheckedGridCells()
        {
            // When there are no rows (zero curves) nothing is compared and the result is true.
            foreach (var cell in GridViewParameterRows ?? Enumerable.Empty<GridViewCheckCell>())
            {
                if (cell.CheckState)
                {
                    var found = false;
                    foreach (var parameterCell in mCheckedParametersBackup)
                    {
                        if (parameterCell.DeviceParameter == cell.DeviceParameter)
                        {
                            if (parameterCell.CheckState != cell.CheckState || parameterCell.ColumnIndex != cell.ColumnIndex)
                            {
                                return false;
                            }
                            found = true;
                            break;
                        }
                    }
                    if (!found)
                    {
                        return false;
                    }
                }
                else
                {
                    foreach (var parameterCell in mCheckedParametersBackup)
                    {
                        if (parameterCell.DeviceParameter == cell.DeviceParameter)
                        {
                            if (parameterCell.CheckState != cell.CheckState || parameterCell.ColumnIndex != cell.ColumnIndex)
                            {
                                return false;
                            }
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Called once settings have been applied, so that later restores return to this state.
        /// </summary>
        public void UpdateConfigurationsBackup()
        {
            // alle current settings in die backps übernehmen
            MakeSettingsBackup(GridViewParameterRows);
        }

        // stellt die letzten angewendeten configuration von der gridview wieder her
        public void RestoreLastAppliedConfigurations()
        {
            if (!VerifyCheckedGridCells()) // if something has changed we restore the configurations. we dont want this for a pure device detection
            {
                // Both the grid cells and the model flags are cleared before re-checking, because
                // CheckGridCell only sets values and never clears any.
                UncheckAll();
                ResetGridViewParameterRowsState();
                CheckGridCell(mCheckedParametersBackup);
            }
            // Runs even when the grid matches, which discards unapplied edits to the auto-save
            // fields.
            ReassignTimerAndProjectFolderSettings();
        }

        /// <summary>
        /// The parameter of every entry must be present in GridViewParameterRows, or First throws
        /// InvalidOperationException; mColumnsWithoutIcons is added to the relative ColumnIndex to
        /// reach the grid column.
        /// </summary>
        private void CheckGridCell(IEnumerable<GridViewCheckCell> parameterCellsToCheck)
        {
            foreach (var parameterCellToCheck in parameterCellsToCheck)
            {
                var cell = GridViewParameterRows.First(x => x.DeviceParameter.Equals(parameterCellToCheck.DeviceParameter));
                mGridView.SetRowCellValue(cell.RowIndex, mGridView.Columns[parameterCellToCheck.ColumnIndex + mColumnsWithoutIcons], true);
                cell.CheckState = true;
                cell.ColumnIndex = parameterCellToCheck.ColumnIndex;
            }
        }

        /// <summary>
        /// columnIndex is an absolute grid column. Example: checking row 3 in column 4 clears
        /// column 4 in every row except 3, and clears row 3 in every other checkbox column, while
        /// the cell itself is left alone; this keeps one parameter per curve and one curve per
        /// parameter.
        /// </summary>
        private void UncheckAllNeighbors(int columnIndex, int rowIndex)
        {
            for (var i = mColumnsWithoutIcons; i < mGridView.Columns.Count; i++)
            {
                if (i == columnIndex)
                {
                    for (var k = 0; k < mGridView.RowCount; k++)
                    {
                        if (k != rowIndex)
                        {
                            mGridView.SetRowCellValue(k, mGridView.Columns[i], false);
                        }
                    }
                }
                else
                {
                    for (var k = 0; k < mGridView.RowCount; k++)
                    {
                        if (k == rowIndex)
                        {
                            mGridView.SetRowCellValue(k, mGridView.Columns[i], false);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Clears only the grid cells; ResetGridViewParameterRowsState resets the GridViewCheckCell
        /// states separately.
        /// </summary>
        private void UncheckAll()
        {
            for (var i = mColumnsWithoutIcons; i < mGridView.Columns.Count; i++)
            {
                for (var k = 0; k < mGridView.RowCount; k++)
                {
                    mGridView.SetRowCellValue(k, mGridView.Columns[i], false);
                }
            }
        }

        private void ResetGridViewParameterRowsState()
        {
            // Only CheckState is cleared; ColumnIndex keeps its old value.
            foreach (var cell in GridViewParameterRows)
            {
                cell.CheckState = false;
            }
        }

        // java .... wir ben?tigen noch eine init methode für den upload und autosavetimer und den ordnerpfad, da die 
        // initializecomponnets-methode des controls erst aufgerufen wird, wenn das control erstellt wird, was aber z. B. im fall des preview viewers erst
        // nach dem anlegen der navigationstruktur betsimmt wird
        public void InitTimerAndProjectFolderSettings(ProcessValuesSettingViewModel processValuesSettingsViewModel)
        {
            // Must run before RestoreLastAppliedConfigurations, ApplyTimerAndProjectFolderSettings
            // or the folder dialog, because all of them read mProcessValuesSettings.
            mProcessValuesSettings = processValuesSettingsViewModel;
            ReassignTimerAndProjectFolderSettings();
        }

        public void AllowTimerAndProjectFolderEditing(bool onOff)
        {
            textBoxFolderPath.Enabled =
                textBoxFileName.Enabled =
                numericUpDownMaxFileSize.Enabled =
                    buttonSelectFolder.Enabled = onOff;
        }

        /// <summary>
        /// Writes the three controls into the view model, the reverse of
        /// ReassignTimerAndProjectFolderSettings.
        /// </summary>
        public void ApplyTimerAndProjectFolderSettings()
        {
            mProcessValuesSettings.AutoSaveMaxFileSize = numericUpDownMaxFileSize.Value;
            mProcessValuesSettings.AutoSaveFileName = textBoxFileName.Text;
            mProcessValuesSettings.AutoSaveFolder = textBoxFolderPath.Text;
        }

        private void ReassignTimerAndProjectFolderSettings()
        {
            // Setting Value throws ArgumentOutOfRangeException outside the control's Minimum to
            // Maximum range (Maximum is 1000 in the designer), and values that change fire the
            // handlers that enable ButtonApply.
            numericUpDownMaxFileSize.Value = mProcessValuesSettings.AutoSaveMaxFileSize;
            textBoxFileName.Text = mProcessValuesSettings.AutoSaveFileName;
            textBoxFolderPath.Text = mProcessValuesSettings.AutoSaveFolder;
        }

        /// <summary>
        /// The chosen folder reaches only the text box; the view model changes only on
        /// ApplyTimerAndProjectFolderSettings.
        /// </summary>
        private void SelectProjectFolder()
        {
            try
            {
                // Disabled while the dialog is open and re-enabled in finally, even if the dialog
                // throws.
                buttonSelectFolder.Enabled = false;
                FolderBrowserDialog dialog = new FolderBrowserDialog();
                var description = mLocalization.GetResString(Config.DefaultResource + "LBL_TREND_OPTIONS_SELECT_FOLDER_DESCRIPTION");
                dialog.Description = description;
                dialog.ShowNewFolderButton = true;
                // An empty stored folder leaves the dialog at its default start path.
                if (mProcessValuesSettings.AutoSaveFolder != String.Empty)
                {
                    dialog.SelectedPath = mProcessValuesSettings.AutoSaveFolder;
                }
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    textBoxFolderPath.Text = dialog.SelectedPath;
                }
            }
            finally
            {
                buttonSelectFolder.Enabled = true;
            }
        }

        /// <summary>
        /// Rewrites column 0, the device column, for each row of this device in the same caption
        /// format as FillGridRows; without that column the dictionary is empty and nothing happens.
        /// </summary>
        public void UpdateText(DeviceInstance deviceInstance)
        {
            if (mDataRowToDeviceInstanceDictionary.ContainsKey(deviceInstance))
            {
                foreach (var row in mDataRowToDeviceInstanceDictionary[deviceInstance])
                {
                    row[0] = deviceInstance.DeviceDetection + (deviceInstance.IsDirectlyConnected ? "*" : string.Empty);
                }
            }
        }

        // Event handler
        private void OnGridView1_CellValueChanging(object sender, CellValueChangedEventArgs e)
        {
            // The edited row takes the new state and the relative column, for example grid column
            // 3 with the device column shown gives ColumnIndex 1. Any other row already checked in
            // that column is cleared in the model, and when a box is checked, UncheckAllNeighbors
            // clears the matching grid cells.
            ButtonApply.Enabled = true;
            var state = Convert.ToBoolean(e.Value);
            foreach (var cell in GridViewParameterRows)
            {
                if (cell.RowIndex == e.RowHandle)
                {
                    // Set even on uncheck, so an unchecked cell still holds the last column it was
                    // edited in.
                    cell.ColumnIndex = e.Column.ColumnHandle - mColumnsWithoutIcons;
                    cell.CheckState = state;
                }
                else
                {
                    if (cell.ColumnIndex == e.Column.ColumnHandle - mColumnsWithoutIcons && cell.CheckState)
                    {
                        cell.CheckState = false;
                    }
                }
            }
            if (state)
            {
                UncheckAllNeighbors(e.Column.ColumnHandle, e.RowHandle);
            }
        }

        private void OnUploadTimerIntervalValueChanged(object sender, EventArgs e)
        {
            ButtonApply.Enabled = true;
        }

        /// <summary>
        /// Also wired to the file name box and the maximum file size field.
        /// </summary>
        private void OnAutoSaveTimerIntervalValueChanged(object sender, EventArgs e)
        {
            ButtonApply.Enabled = true;
        }

        private void OnFolderPathTextBoxValueChanged(object sender, EventArgs e)
        {
            ButtonApply.Enabled = true;
        }

        private void OnFolderPathButtonSelected(object sender, EventArgs e)
        {
            SelectProjectFolder();
        }
    }
}
