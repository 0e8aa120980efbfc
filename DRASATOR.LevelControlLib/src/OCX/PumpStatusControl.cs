/*
 * Shows pump status, digital input states and pressure readings in three C1FlexGrid grids, filled
 * from cyclic uploads of a PumpStatus2 command. OnInit loads a pump-state configuration for a
 * function id and resolves the kernel and parameter managers. It then builds the grids, sizes and
 * places them, and registers with CyclicUpdater. Each upload result is moved to the UI thread and
 * handled inside mProtector. There the pump rows are rebuilt when the pump count changes, the
 * pump, digital input and pressure grids are filled, and the grids are laid out again. On release
 * the view is unregistered from the updater inside the same protector scope.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using C1.Win.C1FlexGrid;
using DRASATOR.DTMLib.Communication.CyclicUpdateManager;
using DRASATOR.LevelControlLib.Configuration;
using DRASATOR.LevelControlLib.Parameter;
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.DTMKit.Util;
using Ixmetia.ProtocolContract;

namespace DRASATOR.LevelControlLib.OCX
{
    using String = System.String;
    public class PumpStatusControl : DTMPO
    {
        /// <summary>
        /// Cell texts for a digital input whose bit is true (BIT_ON_TEXT) or false (BIT_OFF_TEXT).
        /// </summary>
        protected const string BIT_ON_TEXT = "High";
        protected const string BIT_OFF_TEXT = "Low";
        private Column colPumpNumber;
        protected Column colLoad;
        protected Column colRunningHours;
        protected Column colPumpStarts;
        protected Column colFailure;
        protected Column colDigitalInputsText;
        protected Column colDigitalInputOn;
        private Column colPressureText, colPressureValue;
        private DRASATOR.LevelControlLib.Parameter.Manager mManager;
        protected DRASATOR.LevelControlLib.Parameter.OnlineManager mOnlineManager;
        protected DRASATOR.DTMLib.Engine.Kernel mKernel;
        private Ixmetia.DTMKit.DeviceDescription.Parameter mParameterPressureUnit;
        private Ixmetia.DTMKit.DeviceDescription.Parameter mParameterSystemPressure;
        private Ixmetia.DTMKit.DeviceDescription.Parameter mParameterInletPressure;
        private Ixmetia.DTMKit.DeviceDescription.Parameter mParameterUsedSetpoint;
        private Ixmetia.DTMKit.DeviceDescription.Parameter mParameterAverageInletPressure;
        private Ixmetia.DTMKit.DeviceDescription.Parameter mParameterDepAverageInletPres;
        /// <summary>
        /// Pump count from the last upload. It starts at 0, so the first upload that reports any
        /// pumps replaces the three rows that ConfigurePumpStatusGrid adds at start-up.
        /// </summary>
        protected int mNumberOfPumps = 0;
        /// <summary>
        /// Pressure parameters resolved in InitializePressure. The list is only used to reject
        /// duplicates in AddParameterToList.
        /// </summary>
        protected ArrayList mGridPressureParameters;
        protected string mPressureGridUploadGuid;
        /// <summary>
        /// Cleared when the pump count changes, so the next FillPressureGrid call resizes the
        /// pressure grid once more.
        /// </summary>
        private bool mPressureGridSizeAdjusted = false;
        private System.Windows.Forms.Button cmdClose;
        private System.Windows.Forms.Panel panelPumpStatus;
        protected C1FlexGrid gridPumpStatus;
        private System.Windows.Forms.Label labelPumps;
        private System.Windows.Forms.Label labelDigitalInputs;
        private System.Windows.Forms.Button cmdRefresh;
        private System.Windows.Forms.Label labelPressure;
        private C1FlexGrid gridPressure;
        protected C1FlexGrid gridDigitalInputs;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        /// <summary>
        /// Scope taken both by the upload handler and by OnPrepareToRelease around their work.
        /// </summary>
        protected Protector mProtector = new Protector();

        /// <summary>
        /// Must be assigned before OnInit runs, because StartUpload calls it without a null check.
        /// </summary>
        public DRASATOR.DTMLib.Communication.CyclicUpdateManager.ICyclicUpdater CyclicUpdater { get; set; }

        public PumpStatusControl()
        {
            InitializeComponent();
        }

        public PumpStatusControl(ParameterDataSet editDataSet)
            : this()
        {
            EditDataSet = editDataSet;
        }

        protected ParameterDataSet EditDataSet { get; set; }
        /// <summary>
        /// Pressure values are read from the parent of EditDataSet. EditDataSet must therefore be
        /// set, either by the constructor or by OnInit, before any grid is filled.
        /// </summary>
        protected ParameterDataSet OnlineDataSet
        {
            get { return EditDataSet.Parent; }
        }

        protected DRASATOR.IDTMLib.DtmFunctions.PumpstateConfiguration PumpstateConfiguration { get; set; }

        protected override void OnInit(int functionId)
        {
            // When embedded, the close button is hidden and the configuration for function id 1003
            // is loaded instead of the requested one.
            if (IsEmbeddedControl)
            {
                cmdClose.Hide();
                functionId = 1003;
            }
            PumpstateConfiguration = LoadPumpStateConfiguration(functionId);

            mKernel = DTM.Kernel as DRASATOR.DTMLib.Engine.Kernel;
            // The refresh button is hidden on every path, so uploads are started only by
            // StartUpload from UploadPumpStatusInformation.
            cmdRefresh.Hide();
            Ixmetia.DTMKit.DeviceDescription.Parameters p = mKernel.Configuration.Parameters as Ixmetia.DTMKit.DeviceDescription.Parameters;

            mManager = p.Manager as DRASATOR.LevelControlLib.Parameter.Manager;
            mOnlineManager = p.OnlineManager as DRASATOR.LevelControlLib.Parameter.OnlineManager;

            // Without a data set from the constructor, a copy of the manager's instance data set
            // is used.
            if (EditDataSet == null)
            {
                EditDataSet = mManager.InstanceDataSet.GetCopy(true, true);
            }

            UploadPumpStatusInformation();
        }

        private DRASATOR.IDTMLib.DtmFunctions.PumpstateConfiguration LoadPumpStateConfiguration(int functionId)
        {
            // The configuration path is resolved by the histogram helper from the DTM and the
            // function id, then deserialized from that file.
            string filepath = HistogramBaseControl.GetFilepathOfConfigurationFile((DTMBO)this.DTM, functionId);
            return DRASATOR.LevelControlLib.Configuration.Serializer.DeserializePumpStateConfigurationFromFile(filepath);
        }

        private void UploadPumpStatusInformation()
        {
            // Sizing and placement must follow all three grid setups, and the upload must start
            // last. The handler writes into the rows and columns created here.
            InitializePumpStatus();
            InitializeDigitalInputs();
            InitializePressure();
            UpdateGridsSizeAndLocation();
            StartUpload();
        }

        protected virtual void StartUpload()
        {
            // The handler is registered under this control's runtime type, the same key
            // UnregisterView uses on release. The data set argument of the callback is ignored.
            CyclicUpdater.RegisterViewForHighLevelCommand<PumpStatus2>(this.GetType(), (command, dataSet) => OnGetPumpStatusDelegateHandler(command));
            CyclicUpdater.TryStartCyclicUpload();
        }

        private void InitializePumpStatus()
        {
            ConfigurePumpStatusGrid();
        }

        private void ConfigurePumpStatusGrid()
        {
            try
            {
                // Columns are bound by position 0 to 4 and given names. All later cell writes
                // address columns by these names.
                gridPumpStatus.AllowDragging = AllowDraggingEnum.None;
                gridPumpStatus.AllowEditing = false;

                this.colPumpNumber = gridPumpStatus.Cols[0];
                this.colPumpNumber.Name = "PumpNumber";
                this.colPumpNumber.AllowSorting = true;

                this.colLoad = gridPumpStatus.Cols[1];
                this.colLoad.Name = "Load";
                this.colLoad.AllowSorting = true;

                this.colRunningHours = gridPumpStatus.Cols[2];
                this.colRunningHours.Name = "RunningHours";
                this.colRunningHours.AllowSorting = true;

                this.colPumpStarts = gridPumpStatus.Cols[3];
                this.colPumpStarts.Name = "NumberOfPumpstarts";
                this.colPumpStarts.AllowSorting = true;

                this.colFailure = gridPumpStatus.Cols[4];
                this.colFailure.Name = "Failures";
                this.colFailure.AllowSorting = true;

                // Starts the grid with three placeholder rows, P1 to P3, until the first upload
                // reports the real pump count.
                int numberOfColumsToAutofit = 3;
                ConfigurePumpStatusGridForNumberOfPumps(numberOfColumsToAutofit);
            }
            catch (Exception ex)
            {
                // Setup errors are reported to the kernel instead of thrown, so OnInit goes on
                // with the other grids.
                mKernel.OnError(ex.Message);
            }
        }
        private void InitializeDigitalInputs()
        {
            ConfigureDigitalInputsGrid();
        }

        private void ConfigureDigitalInputsGrid()
        {
            try
            {
                gridDigitalInputs.AllowDragging = AllowDraggingEnum.None;
                gridDigitalInputs.AllowEditing = false;

                this.colDigitalInputsText = gridDigitalInputs.Cols[0];
                this.colDigitalInputsText.Name = "DigitalInputsText";
                this.colDigitalInputsText.AllowSorting = false;

                this.colDigitalInputOn = gridDigitalInputs.Cols[1];
                this.colDigitalInputOn.Name = "DigitalInputOn";
                this.colDigitalInputOn.AllowSorting = false;

                // Adds 32 rows after the header, one per bit 0 to 31. Bit b is shown in row b + 1.
                for (int index = 0; index <= 31; index++)
                {
                    gridDigitalInputs.Rows.Add();
                }
            }
            catch (Exception ex)
            {
                mKernel.OnError(ex.Message);
            }
        }

        /// <summary>
        /// Returns the parameter only when it was newly added. It returns null, and logs at info
        /// level, when the register has no parameter or the parameter is already in the list.
        /// </summary>
        private Ixmetia.DTMKit.DeviceDescription.Parameter AddParameterToList(ArrayList list, DRASATOR.DTMLib.StandardRegisters registerParameter)
        {
            Ixmetia.DTMKit.DeviceDescription.Parameter parameter = mManager.GetParameter(registerParameter);
            if (parameter == null)
            {
                string message = String.Format("Parameter '{0}' doesn't exist.", registerParameter);
                mKernel.ErrorLogger.Info(message);
            }
            else if (list.Contains(parameter))
            {
                string message = String.Format("Parameter '{0}' already exists in parameter list.", registerParameter);
                mKernel.ErrorLogger.Info(message);
            }
            else
            {
                list.Add(parameter);
                return parameter;
            }
            return null;
        }

        private void InitializePressure()
        {
            // A null field from here means the parameter is unavailable. ConfigurePressureGrid and
            // FillPressureGrid then leave out its row, except the system pressure row.
            mGridPressureParameters = new ArrayList();
            mParameterPressureUnit = AddParameterToList(mGridPressureParameters, DRASATOR.DTMLib.StandardRegisters.PressureUnit);
            mParameterSystemPressure = AddParameterToList(mGridPressureParameters, DRASATOR.DTMLib.StandardRegisters.SystemPressure);
            mParameterInletPressure = AddParameterToList(mGridPressureParameters, DRASATOR.DTMLib.StandardRegisters.InletPressure);
            mParameterUsedSetpoint = AddParameterToList(mGridPressureParameters, DRASATOR.DTMLib.StandardRegisters.UsedSetpoint);
            mParameterAverageInletPressure = AddParameterToList(mGridPressureParameters, DRASATOR.DTMLib.StandardRegisters.AverageInletPressure);
            mParameterDepAverageInletPres = AddParameterToList(mGridPressureParameters, DRASATOR.DTMLib.StandardRegisters.DepAverageInletPres);

            // Rows are created only here. FillPressureGrid must walk the same parameters in the
            // same order to hit the matching row indexes.
            ConfigurePressureGrid();
        }

        private void ConfigurePressureGrid()
        {
            try
            {
                gridPressure.AllowDragging = AllowDraggingEnum.None;
                gridPressure.AllowEditing = false;

                colPressureText = gridPressure.Cols[0];
                colPressureText.Name = "Pressure";
                colPressureText.AllowSorting = false;

                // The system pressure row is added even if its parameter is null.
                // FillPressureGridRow then leaves that row blank.
                colPressureValue = gridPressure.Cols[1];
                colPressureValue.Name = "Value";
                colPressureValue.AllowSorting = false;

                //System Pressure
                gridPressure.Rows.Add();

                //Inlet Pressure
                if (mParameterInletPressure != null)
                {
                    gridPressure.Rows.Add();
                }

                //Pressure Setpoint
                if (mParameterUsedSetpoint != null)
                {
                    gridPressure.Rows.Add();
                }

                //Averaged Inlet Pressure
                if (mParameterAverageInletPressure != null)
                {
                    gridPressure.Rows.Add();
                }

            }
            catch (Exception ex)
            {
                mKernel.OnError(ex.Message);
            }
        }

        /// <summary>
        /// Sizes must be set before locations, because each location is computed from the height or
        /// width of the grid placed before it.
        /// </summary>
        private void UpdateGridsSizeAndLocation()
        {
            UpdateGridWidthAndHeight(gridPumpStatus);
            UpdateGridWidthAndHeight(gridDigitalInputs);
            UpdateGridWidthAndHeight(gridPressure);

            UpdateDigitalInputsGridLocation();
            UpdatePressureGridLocation();
        }

        /// <summary>
        /// Sets the client area to the bottom of the last row and the right edge of the last
        /// column, so the grid is exactly as large as its content.
        /// </summary>
        private static void UpdateGridWidthAndHeight(C1FlexGrid grid)
        {
            grid.AutoSizeCols();
            grid.ExtendLastCol = true;

            System.Drawing.Size newSize = grid.ClientSize;
            newSize.Height = grid.Rows[grid.Rows.Count - 1].Bottom;
            newSize.Width = grid.Cols[grid.Cols.Count - 1].Right;
            grid.ClientSize = newSize;
        }

        private void UpdatePressureGridLocation()
        {
            // The pressure label and grid sit 40 pixels right of the digital inputs grid,
            // top-aligned with its label and grid.
            labelPressure.Location = new System.Drawing.Point(labelDigitalInputs.Location.X + gridDigitalInputs.Width + 40, labelDigitalInputs.Location.Y);
            gridPressure.Location = new System.Drawing.Point(gridDigitalInputs.Location.X + gridDigitalInputs.Width + 40, gridDigitalInputs.Location.Y);
        }

        private void UpdateDigitalInputsGridLocation()
        {
            // The digital inputs label sits 20 pixels below the pump grid and its grid 40 pixels
            // below, both left-aligned with the pump section.
            labelDigitalInputs.Location = new System.Drawing.Point(labelPumps.Location.X, gridPumpStatus.Location.Y + gridPumpStatus.Height + 20);
            gridDigitalInputs.Location = new System.Drawing.Point(gridPumpStatus.Location.X, gridPumpStatus.Location.Y + gridPumpStatus.Height + 40);
        }

        /// <summary>
        /// A bit is shown only if the configuration has text for it. Bits 0 to 15 also need a pump
        /// with that index, while bits 16 to 31 are always shown. With 4 pumps, bits 0 to 3 are
        /// visible, 4 to 15 are hidden, and 16 to 31 are visible when configured.
        /// </summary>
        protected bool IsBitVisible(int bit)
        {
            return PumpstateConfiguration.DigitalInputTextParameter.ContainsKey(bit)
                && (bit > 15 || bit < mNumberOfPumps);
        }

        protected void FillPressureGrid()
        {
            // Row 0 is the header, so filling starts at row 1. The index advances only for
            // parameters whose rows ConfigurePressureGrid created.
            int rowIndex = 1;
            FillPressureGridRow(mParameterSystemPressure, rowIndex);
            if (mParameterInletPressure != null)
            {
                ++rowIndex;
                FillPressureGridRow(mParameterInletPressure, rowIndex);
                // Runs after FillPressureGridRow, which resets the color to WindowText. Otherwise
                // the gray set here would be overwritten.
                ConfigureInletPressureRow(rowIndex);
            }
            if (mParameterUsedSetpoint != null)
            {
                ++rowIndex;
                FillPressureGridRow(mParameterUsedSetpoint, rowIndex);
            }

            if (mParameterAverageInletPressure != null)
            {
                ++rowIndex;
                // The averaged inlet pressure row is shown and filled only while its dependency
                // matches the online data. Otherwise the row is hidden and the inlet pressure row
                // is grayed.
                if (mParameterAverageInletPressure.Dependency.CompareDependencyValue(OnlineDataSet))
                {
                    gridPressure.Rows[rowIndex].Visible = true;
                    FillPressureGridRow(mParameterAverageInletPressure, rowIndex);
                }
                else
                {
                    gridPressure.Rows[rowIndex].Visible = false;
                }
            }

            // The pressure grid is resized only on the first fill after start-up or after a pump
            // count change. Later uploads just update its cells.
            if (!mPressureGridSizeAdjusted)
            {
                mPressureGridSizeAdjusted = true;
                UpdateGridWidthAndHeight(gridPressure);
            }

        }

        private void ConfigureInletPressureRow(int rowIndex)
        {
            if (mParameterAverageInletPressure != null && !mParameterAverageInletPressure.Dependency.CompareDependencyValue(OnlineDataSet))
            {
                gridPressure.Rows[rowIndex].StyleNew.ForeColor = System.Drawing.SystemColors.GrayText;
            }
        }

        /// <summary>
        /// Leaves the row unchanged when the parameter is null or has no value in the online data
        /// set. Otherwise it writes the label and the display value followed by a space and the
        /// unit text.
        /// </summary>
        private void FillPressureGridRow(Ixmetia.DTMKit.DeviceDescription.Parameter param, int rowIndex)
        {
            if (param != null)
            {
                ParameterValue value = OnlineDataSet.Read(param);
                if (value != null)
                {
                    gridPressure[rowIndex, this.colPressureText.Name] = param.Label.Text.Value;
                    Ixmetia.Common.Localization.Label unitType = (param as ParameterNumber).GetUnit(OnlineDataSet);
                    gridPressure[rowIndex, this.colPressureValue.Name] = value.DisplayValue + " " + unitType.Text.Value;
                    gridPressure.Rows[rowIndex].StyleNew.ForeColor = System.Drawing.SystemColors.WindowText;
                }
            }
        }

        /// <summary>
        /// Whole days are folded into the hours. For example, 90061 seconds is 1 day, 1 hour, 1
        /// minute and 1 second, which gives "25:01:01". Hours above 99 print with more digits.
        /// </summary>
        protected string GetRunningHoursInTimeFormat(double runningSeconds)
        {
            TimeSpan t = TimeSpan.FromSeconds(runningSeconds);
            double hours = t.Days * 24 + t.Hours;
            return string.Format("{0:00}:{1:00}:{2:00}",
                                 hours,
                                 t.Minutes,
                                 t.Seconds);
        }

        /// <summary>
        /// Commands with errors are dropped without any change to the display. A call off the UI
        /// thread re-posts itself with BeginInvoke and returns at once, and the grid work runs on
        /// the UI thread.
        /// </summary>
        protected void OnGetPumpStatusDelegateHandler<TCommandType>(TCommandType pumpStatusCommand) where TCommandType : Command
        {
            if (pumpStatusCommand.Errors.Count == 0)
            {
                if (this.InvokeRequired)
                {
                    this.BeginInvoke(new Action<TCommandType>(OnGetPumpStatusDelegateHandler), pumpStatusCommand);
                }
                else
                {
                    using (mProtector.Protect)
                    {
                        int numberOfPumps = GetNumberOfPumps(pumpStatusCommand);
                        bool numberOfPumpsChanged = false;
                        if (mNumberOfPumps != numberOfPumps)
                        {
                            numberOfPumpsChanged = true;
                            mNumberOfPumps = numberOfPumps;
                            // Pump rows are rebuilt before results are assigned, because
                            // FillPumpRow writes to row n for pump n.
                            ConfigurePumpStatusGridForNumberOfPumps(mNumberOfPumps);
                        }

                        AssignPumpStatusResultsToControls(pumpStatusCommand);

                        if (numberOfPumpsChanged)
                        {
                            // The layout is redone after filling, so the sizes reflect the new row
                            // count and the new cell contents.
                            this.mPressureGridSizeAdjusted = false;
                            UpdateGridsSizeAndLocation();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns 0 for commands that are not PumpStatus2. Subclasses can override it for other
        /// command types.
        /// </summary>
        protected virtual int GetNumberOfPumps(Command pumpStatusCommand)
        {
            PumpStatus2 pumpStatus2 = pumpStatusCommand as PumpStatus2;
            if (pumpStatus2 == null)
            {
                return 0;
            }
            else
            {
                return pumpStatus2.PumpEntries.Count;
            }
        }

        protected virtual void AssignPumpStatusResultsToControls(Command pumpStatusCommand)
        {
            PumpStatus2 pumpStatus2 = pumpStatusCommand as PumpStatus2;
            if (pumpStatus2 != null)
            {
                if (pumpStatus2.PumpEntries.Count > 0)
                {
                    // Pump n is taken from entry n - 1 and written to grid row n, just below the
                    // header.
                    for (int pumpIndex = 0; pumpIndex < pumpStatus2.PumpEntries.Count; ++pumpIndex)
                    {
                        PumpStateEntry pumpStateEntry = pumpStatus2.PumpEntries[pumpIndex];
                        int pumpNumber = pumpIndex + 1;
                        FillPumpRow(pumpStateEntry, pumpNumber);
                    }
                }
                // Digital inputs and pressure are updated even when the command lists no pumps.
                AssignDigitalInputs(pumpStatus2);
                FillPressureGrid();
            }
        }

        private void FillPumpRow(PumpStateEntry pumpStateEntry, int pumpNumber)
        {
            // OperationSeconds is shown as total hours:minutes:seconds, not as plain hours.
            double runningHours = Convert.ToDouble(pumpStateEntry.OperationSeconds);
            gridPumpStatus[pumpNumber, this.colRunningHours.Name] = GetRunningHoursInTimeFormat(runningHours);
            gridPumpStatus[pumpNumber, this.colLoad.Name] = pumpStateEntry.Load.ToString();
            gridPumpStatus[pumpNumber, this.colPumpStarts.Name] = pumpStateEntry.Starts.ToString();
            gridPumpStatus[pumpNumber, this.colFailure.Name] = pumpStateEntry.Failures;
        }

        private void AssignDigitalInputs(PumpStatus2 pumpStatus2)
        {
            // Only bits present in the upload are touched. Rows of absent bits keep their previous
            // visibility and text.
            foreach (int bit in pumpStatus2.DigitalInputs.Keys)
            {
                // Rows exist for bits 0 to 31 only.
                int digitalInputRowIndex = bit + 1;
                if (IsBitVisible(bit))
                {
                    gridDigitalInputs.Rows[digitalInputRowIndex].Visible = true;
                    gridDigitalInputs[digitalInputRowIndex, this.colDigitalInputsText.Name] = PumpstateConfiguration.DigitalInputTextParameter[bit];
                    gridDigitalInputs[digitalInputRowIndex, this.colDigitalInputOn.Name] = pumpStatus2.DigitalInputs[bit] ? BIT_ON_TEXT : BIT_OFF_TEXT;
                }
                else
                {
                    gridDigitalInputs.Rows[digitalInputRowIndex].Visible = false;
                }
            }
        }

        /// <summary>
        /// Row 0, the header, is kept. All pump rows are removed and numberOfPumps new ones are
        /// added.
        /// </summary>
        private void ConfigurePumpStatusGridForNumberOfPumps(int numberOfPumps)
        {
            //First delete all rows except the first row containing the header
            ClearGridRows(gridPumpStatus, 1);
            AddPumpStatusGridRows(numberOfPumps);
        }

        private void ClearGridRows(C1FlexGrid grid, int startIndex = 0)
        {
            // Removes rows from the last one down to startIndex, so each index stays valid while
            // the rows above are still in place.
            for (int rowIndex = grid.Rows.Count - 1; rowIndex >= startIndex; rowIndex--)
            {
                gridPumpStatus.Rows.Remove(rowIndex);
            }
        }

        private void AddPumpStatusGridRows(int numberOfPumps)
        {
            for (int pumpNumber = 1; pumpNumber <= numberOfPumps; pumpNumber++)
            {
                // Each row carries its label, such as "P1", in UserData and in the pump number
                // column.
                Row row = gridPumpStatus.Rows.Add();
                row.UserData = "P" + Convert.ToString(pumpNumber);
                row[this.colPumpNumber.Name] = row.UserData.ToString();
            }
        }

        private void cmdClose_Click(object sender, EventArgs e)
        {
            CloseRequest();
        }

        private void cmdRefresh_Click(object sender, EventArgs e)
        {
            StartUpload();
        }

        /// <summary>
        /// The view is unregistered before the subclass hook and the base release run, all inside
        /// the protector scope the upload handler also uses.
        /// </summary>
        protected override void OnPrepareToRelease()
        {
            using (mProtector.Protect)
            {
                CyclicUpdater.UnregisterView(this.GetType());
                OnPrepareToReleaseInternal();
                base.OnPrepareToRelease();
            }
        }

        /// <summary>
        /// Hook for subclasses. It runs after unregistration and before the base release.
        /// </summary>
        protected virtual void OnPrepareToReleaseInternal()
        {
        }

        /// <summary>
        /// Forwards to OnPrepareToRelease, so both release paths do the same work.
        /// </summary>
        public override void PrepareToReleaseDTM2()
        {
            OnPrepareToRelease();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Each grid starts with a single header row and a default row height of 17. Layout and
        /// texts come from the resources.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PumpStatusControl));
            this.cmdRefresh = new System.Windows.Forms.Button();
            this.cmdClose = new System.Windows.Forms.Button();
            this.panelPumpStatus = new System.Windows.Forms.Panel();
            this.gridPressure = new C1.Win.C1FlexGrid.C1FlexGrid();
            this.labelPressure = new System.Windows.Forms.Label();
            this.labelDigitalInputs = new System.Windows.Forms.Label();
            this.gridDigitalInputs = new C1.Win.C1FlexGrid.C1FlexGrid();
            this.labelPumps = new System.Windows.Forms.Label();
            this.gridPumpStatus = new C1.Win.C1FlexGrid.C1FlexGrid();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.panelPumpStatus.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridPressure)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridDigitalInputs)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridPumpStatus)).BeginInit();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // cmdRefresh
            // 
            resources.ApplyResources(this.cmdRefresh, "cmdRefresh");
            this.cmdRefresh.Name = "cmdRefresh";
            this.cmdRefresh.Click += new System.EventHandler(this.cmdRefresh_Click);
            // 
            // cmdClose
            // 
            resources.ApplyResources(this.cmdClose, "cmdClose");
            this.cmdClose.Name = "cmdClose";
            this.cmdClose.Click += new System.EventHandler(this.cmdClose_Click);
            // 
            // panelPumpStatus
            // 
            resources.ApplyResources(this.panelPumpStatus, "panelPumpStatus");
            this.panelPumpStatus.Controls.Add(this.gridPressure);
            this.panelPumpStatus.Controls.Add(this.labelPressure);
            this.panelPumpStatus.Controls.Add(this.labelDigitalInputs);
            this.panelPumpStatus.Controls.Add(this.gridDigitalInputs);
            this.panelPumpStatus.Controls.Add(this.labelPumps);
            this.panelPumpStatus.Controls.Add(this.gridPumpStatus);
            this.panelPumpStatus.Name = "panelPumpStatus";
            // 
            // gridPressure
            // 
            resources.ApplyResources(this.gridPressure, "gridPressure");
            this.gridPressure.HighLight = C1.Win.C1FlexGrid.HighLightEnum.Never;
            this.gridPressure.Name = "gridPressure";
            this.gridPressure.Rows.Count = 1;
            this.gridPressure.Rows.DefaultSize = 17;
            // 
            // labelPressure
            // 
            resources.ApplyResources(this.labelPressure, "labelPressure");
            this.labelPressure.Name = "labelPressure";
            // 
            // labelDigitalInputs
            // 
            resources.ApplyResources(this.labelDigitalInputs, "labelDigitalInputs");
            this.labelDigitalInputs.Name = "labelDigitalInputs";
            // 
            // gridDigitalInputs
            // 
            resources.ApplyResources(this.gridDigitalInputs, "gridDigitalInputs");
            this.gridDigitalInputs.HighLight = C1.Win.C1FlexGrid.HighLightEnum.Never;
            this.gridDigitalInputs.Name = "gridDigitalInputs";
            this.gridDigitalInputs.Rows.Count = 1;
            this.gridDigitalInputs.Rows.DefaultSize = 17;
            // 
            // labelPumps
            // 
            resources.ApplyResources(this.labelPumps, "labelPumps");
            this.labelPumps.Name = "labelPumps";
            // 
            // gridPumpStatus
            // 
            resources.ApplyResources(this.gridPumpStatus, "gridPumpStatus");
            this.gridPumpStatus.HighLight = C1.Win.C1FlexGrid.HighLightEnum.Never;
            this.gridPumpStatus.Name = "gridPumpStatus";
            this.gridPumpStatus.Rows.Count = 1;
            this.gridPumpStatus.Rows.DefaultSize = 17;
            // 
            // flowLayoutPanel1
            // 
            resources.ApplyResources(this.flowLayoutPanel1, "flowLayoutPanel1");
            this.flowLayoutPanel1.Controls.Add(this.cmdClose);
            this.flowLayoutPanel1.Controls.Add(this.cmdRefresh);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            // 
            // PumpStatusControl
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.flowLayoutPanel1);
            this.Controls.Add(this.panelPumpStatus);
            this.Name = "PumpStatusControl";
            this.panelPumpStatus.ResumeLayout(false);
            this.panelPumpStatus.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridPressure)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridDigitalInputs)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridPumpStatus)).EndInit();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
