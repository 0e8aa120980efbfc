/*
 * Shows the live values of a pump drive's root-menu parameters in a list and keeps them updated
 * while cyclic upload from the device runs. Starting the view asks the view model to read the
 * configured root-menu parameter IDs. A one-second timer then steps a small state machine until
 * those IDs arrive, after which cyclic upload is started for them. Each finished upload cycle
 * re-enters the same state machine, which refreshes the list rows. Stopping, going offline or
 * releasing the view unsubscribes from the updater and returns the state to Idle; the device combo
 * box is locked while upload runs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using DRASATOR.BusinessModel;
using DRASATOR.BusinessModel.Parameter;
using DRASATOR.DeviceDescription;
using DRASATOR.IOView;
using Ixmetia.Common.Localization;
using Label = System.Windows.Forms.Label;
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.DeviceDescription;
using DRASATOR.GUILib;
using LBSoft.IndustrialCtrls.Leds;

namespace DRASATOR.DTMPumpDrive2Views
{
    public class DTMRootMenuValuesView : UserControl, IDtm2Component
    {
        /// <summary>
        /// Stages of the start-up sequence driven by HandleFunctionState; Idle is the default
        /// value, so a new view starts there.
        /// </summary>
        public enum RootMenuValuesState
        {
            Idle,
            RequestingConfiguredIDs,
            ReceivedConfiguredIDs,
            StartedCyclicUpdate,
            ReadingValues
        }

        /// <summary>
        /// Per-ID cache of the list row and the last text shown for it, so UpdateIO only rewrites
        /// rows whose text changed; cleared on every start.
        /// </summary>
        private Dictionary<uint, LVIHelper> ListOfEntries = new Dictionary<uint, LVIHelper>();
        /// <summary>
        /// IDs passed to the cyclic updater; empty until the view model reports root-menu
        /// parameters as available.
        /// </summary>
        private uint[] uiRootMenuIDs = new uint[0];

        private readonly DTMCommonViewViewModel mDTMCommonViewViewModel;
        #region frequently used members

        private readonly ILocalizationManager mLocalization;

        #endregion

        private List<IDtm2Component> mChilds = new List<IDtm2Component>();

        /// <summary>
        /// Stays Idle until ReadRootMenuParametersFromDevice runs, and goes back to Idle on every
        /// stop.
        /// </summary>
        private RootMenuValuesState State;

        public DTMRootMenuValuesView(DTMCommonViewViewModel dtmSampleViewViewModel,
            ILocalizationManager localization)
        {
            mLocalization = localization ?? throw new ArgumentNullException(nameof(localization));

            mDTMCommonViewViewModel = dtmSampleViewViewModel ??
                                      throw new ArgumentNullException(nameof(dtmSampleViewViewModel));
            InitializeComponent();

            Font = KSBUIStyles.BodyFont;
        }

        /// <summary>
        /// Returns an empty array while the parameters are not yet available and restarts the
        /// timer, so the caller retries about one second later. Otherwise each descriptor's
        /// InternalId is copied in list order; three parameters give a three-element array. The
        /// deviceIndex argument is not read.
        /// </summary>
        private uint[] GetRequiredRootMenuIDs(int deviceIndex)
        {
            var uiMenus = new uint[0];

            if (!mDTMCommonViewViewModel.RootMenuParametersAvailable)
            {
                timerAutoStart.Start();
            }
            else if (mDTMCommonViewViewModel.RootMenuParametersAvailable)
            {
                uiMenus = new uint[mDTMCommonViewViewModel.RootMenuParameters.Count];

                var i = 0;
                foreach (ParameterDescriptor rootMenuWithColor in mDTMCommonViewViewModel.RootMenuParameters)
                {
                    uiMenus[i++] = (uint) rootMenuWithColor.DataObject.InternalId;
                }
            }

            return uiMenus;
        }

        #region IDtm2Component Members

        /// <summary>
        /// Returns the same list instance on every call, so changes made by callers apply to this
        /// view.
        /// </summary>
        public List<IDtm2Component> Childs
        {
            get { return mChilds; }
        }

        /// <summary>
        /// The data set is cast to IGlobalParameterDataSet; a failing cast, like any other
        /// exception here, is logged rather than rethrown, and the remaining set-up steps are
        /// skipped.
        /// </summary>
        public void InitDtm2(IParameterDataSetBase dataSet, DTMBObase bo)
        {
            try
            {
                mDTMCommonViewViewModel.Init((IGlobalParameterDataSet) dataSet);

                var devices = mDTMCommonViewViewModel.getDeviceDescriptions();

                for (var i = 0; i < devices.Length; i++)
                {
                    comboBoxDeviceInstances.Items.Add(devices[i]);
                }

                comboBoxDeviceInstances.Text = mDTMCommonViewViewModel.DeviceName;

                // The timer is enabled before StartUpload, so a tick can advance the state machine
                // even if the first start finds no IDs.
                timerAutoStart.Enabled = true;
                toolTipRootMenuValues.SetToolTip(buttonStartUpload,
                    mLocalization.GetResString("DRASATOR.PumpDrive2.IOVIEW.StartStopButton.ToolTip"));
                StartUpload(true);
            }
            catch (Exception e)
            {
                mDTMCommonViewViewModel.LogInfo(LogInfoType.Exception, "InitDtm2 Exception: \r\n" + e.ToString());
            }
        }

        /// <summary>
        /// This function handles the stories of reading the parameter values
        /// and planed to prevent receiving parameter before it was readout properly from the device.
        /// </summary>
        private void ReadRootMenuParametersFromDevice()
        {
            // The Idle check keeps a second start from issuing a second read request while one is
            // pending.
            if (State == RootMenuValuesState.Idle)
            {
                mDTMCommonViewViewModel.ReadRootMenuParametersFromDevice();
                State = RootMenuValuesState.RequestingConfiguredIDs;

                timerAutoStart.Start();
            }
        }

        /// <summary>
        /// Going online starts upload and going offline stops it; StartUpload ignores a start while
        /// already running and a stop while already idle.
        /// </summary>
        public void OnlineStateChanged(bool isOnline)
        {
            if (isOnline)
            {
                StartUpload(true);
            }
            else
            {
                StartUpload(false);
            }
        }

        public void PrepareToReleaseDTM2()
        {
            StartUpload(false);
        }

        #endregion

        /// <summary>
        /// Rebuilds only what changed. For each ID, GetInfo is asked for a visibility flag and, if
        /// it reads "true" in any letter case, for a tab-separated line of menu number, label,
        /// value and unit. For example, "4-1\tSpeed\t12\trpm" splits into four cells. A new row is
        /// added the first time; later only the value and unit cells are rewritten. An exception
        /// anywhere ends the pass, and rows already handled keep their new text.
        /// </summary>
        private void UpdateIO()
        {
            try
            {
                mDTMCommonViewViewModel.GetUINTParameter(430);
                var value1 = mDTMCommonViewViewModel.GetInfo(142, "%Visible%", null);

                string[] strItem = null;

                foreach (var rootMenuID in uiRootMenuIDs)
                {
                    LVIHelper LVIh = null;
                    if (!ListOfEntries.TryGetValue(rootMenuID, out LVIh))
                    {
                        LVIh = new LVIHelper();
                        LVIh.ID = rootMenuID;
                        ListOfEntries.Add(rootMenuID, LVIh);
                    }

                    var visible = mDTMCommonViewViewModel.GetInfo(rootMenuID, "%Visible%", null).ToLower();
                    if (visible == "true")
                    {
                        var value = mDTMCommonViewViewModel.GetInfo(rootMenuID,
                            "%MenuNumber%\t%Label%\t%Value%\t%Unit%", null);
                        // Comparing with the cached line skips rewriting rows whose text is
                        // unchanged.
                        if (LVIh.Entry != value)
                        {
                            strItem = value.Split('\t');

                            if (LVIh.LIViIt == null)
                            {
                                LVIh.LIViIt = listViewIO.Items.Add(new ListViewItem(strItem));
                            }
                            else
                            {
                                LVIh.LIViIt.SubItems[2].Text = strItem[2];
                                LVIh.LIViIt.SubItems[3].Text = strItem[3];
                            } 
                            LVIh.Entry = value;
                        }

                    }
                    else
                    {
                        // A hidden parameter loses its row and its cached text is reset to empty,
                        // so when it becomes visible again a fresh row is added.
                        if (LVIh.LIViIt != null)
                        {
                            LVIh.LIViIt.Remove();
                        }
                        LVIh.LIViIt = null;
                        LVIh.Entry = "";
                    }
                }
            }
            catch
            {
            }
        }


        /// <summary>
        /// Picks the disabled image first, so a disabled box shows gray whether or not it is
        /// checked; enabled boxes show green when checked and gray otherwise.
        /// </summary>
        private static void SetBGImage(CheckBox cb)
        {
            if (!cb.Enabled)
            {
                cb.BackgroundImage = Properties.Resources.Button_Blank_Gray_Disabled_icon;
            }
            else
            {
                if (cb.Checked)
                {
                    cb.BackgroundImage = Properties.Resources.Button_Blank_Green_icon;
                }
                else
                {
                    cb.BackgroundImage = Properties.Resources.Button_Blank_Gray_icon;
                }
            }
        }

        /// <summary>
        /// Runs after every cyclic upload cycle while subscribed. HandleFunctionState moves
        /// StartedCyclicUpdate to ReadingValues and refreshes rows in both of those states.
        /// </summary>
        private void CyclicUploadFinishedEventHandler(object sender, UpDownloadFinishedEventArgs e)
        {
            lbLed1.State = LBLed.LedState.On;

            HandleFunctionState();

            lbLed1.State = LBLed.LedState.Off;
            mDTMCommonViewViewModel.LogInfo(LogInfoType.Info, "CyclicUploadFinishedEventHandler: \r\n");
        }

        private void listViewIO_SelectedIndexChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Upload is stopped before switching devices and restarted afterwards only if it was
        /// running, so the cyclic updater never runs against a device that is being swapped.
        /// </summary>
        private void comboBoxDeviceInstances_SelectionChangeCommitted(object sender, EventArgs e)
        {
            var reStart = bStarted;
            if (bStarted == true)
            {
                StartUpload(false);
            }

            if (comboBoxDeviceInstances.SelectedItem != null)
            {
                var deviceDescription = (comboBoxDeviceInstances.SelectedItem as DeviceDescription);
                var serialNumber = deviceDescription.SerialNumber;
                // Rows are refreshed right away only when SelectDeviceInstance returns a positive
                // result for the chosen serial number.
                if (mDTMCommonViewViewModel.SelectDeviceInstance(serialNumber) > 0)
                {
                    UpdateIO();
                }
            }


            if (reStart == true)
            {
                StartUpload(true);
            }
        }

        private void buttonStartUpload_Click(object sender, EventArgs e)
        {
            if (!bStarted)
            {
                StartUpload(true);
            }
            else
            {
                StartUpload(false);
            }
        }

        private bool bStarted = false;

        /// <summary>
        /// Starting clears the list and row cache, requests the IDs, and begins cyclic upload at
        /// once if the IDs are already known; otherwise the timer-driven state machine starts it
        /// later. Stopping either ends a running upload or, if start-up is still pending, cancels
        /// the timer and restores the Start button. Returns whether cyclic upload is running
        /// afterwards.
        /// </summary>
        protected bool StartUpload(bool bStartUpload)
        {
            if (bStartUpload == true && bStarted == false)
            {
                buttonStartUpload.Text = mLocalization.GetResString("DRASATOR.PumpDrive2.IOVIEW.UploadButton.Starting");
                buttonStartUpload.Enabled = false;
                // read Root MenuParameters from device 
                ReadRootMenuParametersFromDevice();
                // The row cache is cleared together with the list, so no cached entry points to a
                // removed row.
                listViewIO.Items.Clear();
                ListOfEntries.Clear();
                // init uiRootMenuIDs
                uiRootMenuIDs = GetRequiredRootMenuIDs(-1);
                if (uiRootMenuIDs.Length > 0)
                {
                    StartCyclicUpload();
                }
                else
                {
                    timerAutoStart.Start();
                }
            }

            // => Stop Upload
            if (bStartUpload == false && bStarted == true)
            {
                StopCyclicUpload();
            }
            else if (bStartUpload == false && State != RootMenuValuesState.Idle)
            {
                timerAutoStart.Stop();
                State = RootMenuValuesState.Idle;
                buttonStartUpload.Text = mLocalization.GetResString("DRASATOR.PumpDrive2.IOVIEW.UploadButton.Start");
                buttonStartUpload.Enabled = true;
            }

            return bStarted;
        }

        /// <summary>
        /// Unsubscribing first stops further cycle callbacks from refreshing rows after the stop;
        /// the view's type is passed to the view model as the same key used when starting.
        /// </summary>
        private void StopCyclicUpload()
        {
            mDTMCommonViewViewModel.DtmGuiManager.OnlineServices.CyclicUpdater.CyclicUploadFinished -=
                CyclicUploadFinishedEventHandler;

            bStarted = false;
            mDTMCommonViewViewModel.StopUpload(GetType());
            buttonStartUpload.Text = mLocalization.GetResString("DRASATOR.PumpDrive2.IOVIEW.UploadButton.Start");
            State = RootMenuValuesState.Idle;
            comboBoxDeviceInstances.Enabled = true;
        }

        private void StartCyclicUpload()
        {
            // Removing the handler before adding it keeps exactly one subscription when start is
            // reached more than once.
            mDTMCommonViewViewModel.DtmGuiManager.OnlineServices.CyclicUpdater.CyclicUploadFinished -=
                CyclicUploadFinishedEventHandler;

            mDTMCommonViewViewModel.DtmGuiManager.OnlineServices.CyclicUpdater.CyclicUploadFinished +=
                CyclicUploadFinishedEventHandler;

            mDTMCommonViewViewModel.StartUpload(uiRootMenuIDs, GetType());
            buttonStartUpload.Text = mLocalization.GetResString("DRASATOR.PumpDrive2.IOVIEW.UploadButton.Stop");
            buttonStartUpload.Enabled = true;
            bStarted = true;
            State = RootMenuValuesState.StartedCyclicUpdate;
            comboBoxDeviceInstances.Enabled = false;
        }

        /// <summary>
        /// The timer is stopped on each tick, so it runs only again when a state below asks for
        /// another retry, giving one retry per second.
        /// </summary>
        private void timerAutoStart_Tick(object sender, EventArgs e)
        {
            timerAutoStart.Stop();
            
            HandleFunctionState();
        }

        /// <summary>
        /// Called from both the timer and the upload-finished event. Each retry branch restarts the
        /// timer instead of blocking, so the UI stays responsive while waiting for the device.
        /// </summary>
        private void HandleFunctionState()
        {
            mDTMCommonViewViewModel.LogInfo(LogInfoType.Info,
                "HandleFunctionState  enter: " + State.ToString() + "\r\n");
            switch (State)
            {
                case RootMenuValuesState.Idle:
                    break;

                case RootMenuValuesState.RequestingConfiguredIDs:
                    // Availability is only flagged here; the IDs are read on the next tick in
                    // ReceivedConfiguredIDs.
                    if (mDTMCommonViewViewModel.RootMenuParametersAvailable)
                    {
                        State = RootMenuValuesState.ReceivedConfiguredIDs;
                        timerAutoStart.Start();
                    }
                    else
                    {
                        timerAutoStart.Start();
                    }

                    break;

                case RootMenuValuesState.ReceivedConfiguredIDs:
                    uiRootMenuIDs = GetRequiredRootMenuIDs(-1);
                    if (uiRootMenuIDs.Length > 0)
                    {
                        StartCyclicUpload();
                    }
                    else
                    {
                        timerAutoStart.Start();
                    }

                    break;

                case RootMenuValuesState.StartedCyclicUpdate:
                    // IDs are read again here before the first refresh, in case the available
                    // parameters changed since upload started.
                    uiRootMenuIDs = GetRequiredRootMenuIDs(-1);
                    if (uiRootMenuIDs.Length > 0)
                    {
                        UpdateIO();
                        State = RootMenuValuesState.ReadingValues;
                    }
                    else
                    {
                        timerAutoStart.Start();
                    }

                    break;

                // Steady state: every further cycle callback refreshes the rows.
                case RootMenuValuesState.ReadingValues:
                    UpdateIO();
                    break;
                default:
                    break;
            }

            mDTMCommonViewViewModel.LogInfo(LogInfoType.Info,
                "HandleFunctionState  exit: " + State.ToString() + "\r\n");
        }


        private void lbLed1_Load(object sender, EventArgs e)
        {
        }

        #region Component Designer generated code

        private System.ComponentModel.IContainer components = null;
        private LBLed lbLed1;
        private Label labelDeviceName;
        private ListView listViewIO;
        private ColumnHeader columnHeaderMenuNumber;
        private ColumnHeader columnHeaderValue;
        private ColumnHeader columnHeaderLabel;
        private ColumnHeader columnHeaderUnit;
        private ComboBox comboBoxDeviceInstances;
        /// <summary>
        /// Its interval of 1000 ms sets the retry rate of the start-up state machine.
        /// </summary>
        public Timer timerAutoStart;
        private ToolTip toolTipRootMenuValues;
        private Button buttonStartUpload;

        /// <summary>
        /// Disposes the container holding the timer and tooltip before the base control is
        /// disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The item added here is design-time sample content; StartUpload clears the list before
        /// real rows are added.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            ListViewItem listViewItem1 = new ListViewItem(new string[] {
                "1-3-2",
                "Sollwert Regler",
                "-1,23",
                "bar"}, -1);
            this.lbLed1 = new LBLed();
            this.labelDeviceName = new Label();
            this.listViewIO = new ListView();
            this.columnHeaderMenuNumber = new ColumnHeader();
            this.columnHeaderLabel = new ColumnHeader();
            this.columnHeaderValue = new ColumnHeader();
            this.columnHeaderUnit = new ColumnHeader();
            this.comboBoxDeviceInstances = new ComboBox();
            this.timerAutoStart = new Timer(this.components);
            this.toolTipRootMenuValues = new ToolTip(this.components);
            this.buttonStartUpload = new Button();
            this.SuspendLayout();
            // 
            // lbLed1
            // 
            this.lbLed1.BackColor = Color.Transparent;
            this.lbLed1.BlinkInterval = 500;
            this.lbLed1.Font = new Font("Microsoft Sans Serif", 12F);
            this.lbLed1.Label = "";
            this.lbLed1.LabelPosition = LBLed.LedLabelPosition.Bottom;
            this.lbLed1.LedColor = Color.DodgerBlue;
            this.lbLed1.LedSize = new SizeF(20F, 20F);
            this.lbLed1.Location = new Point(652, 19);
            this.lbLed1.Name = "lbLed1";
            this.lbLed1.Renderer = null;
            this.lbLed1.Size = new Size(56, 22);
            this.lbLed1.State = LBLed.LedState.Off;
            this.lbLed1.Style = LBLed.LedStyle.Circular;
            this.lbLed1.TabIndex = 43;
            this.lbLed1.Visible = false;
            this.lbLed1.Load += new EventHandler(this.lbLed1_Load);
            // 
            // labelDeviceName
            // 
            this.labelDeviceName.Font = new Font("Microsoft Sans Serif", 24F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.labelDeviceName.Location = new Point(18, 19);
            this.labelDeviceName.Name = "labelDeviceName";
            this.labelDeviceName.Size = new Size(539, 47);
            this.labelDeviceName.TabIndex = 46;
            // 
            // listViewIO
            // 
            this.listViewIO.Alignment = ListViewAlignment.Left;
            this.listViewIO.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
            | AnchorStyles.Left)
            | AnchorStyles.Right)));
            this.listViewIO.BackColor = Color.White;
            this.listViewIO.Columns.AddRange(new ColumnHeader[] {
            this.columnHeaderMenuNumber,
            this.columnHeaderLabel,
            this.columnHeaderValue,
            this.columnHeaderUnit});
            this.listViewIO.Font = new Font("Microsoft Sans Serif", 14F);
            this.listViewIO.GridLines = true;
            this.listViewIO.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            this.listViewIO.Items.AddRange(new ListViewItem[] {
            listViewItem1});
            this.listViewIO.Location = new Point(18, 60);
            this.listViewIO.Name = "listViewIO";
            this.listViewIO.Size = new Size(690, 460);
            this.listViewIO.TabIndex = 46;
            this.listViewIO.UseCompatibleStateImageBehavior = false;
            this.listViewIO.View = View.Details;
            this.listViewIO.SelectedIndexChanged += new EventHandler(this.listViewIO_SelectedIndexChanged);
            // 
            // columnHeaderMenuNumber
            // 
            this.columnHeaderMenuNumber.Text = Properties.Resources.Column_Menu;
            this.columnHeaderMenuNumber.Width = 124;
            // 
            // columnHeaderLabel
            // 
            this.columnHeaderLabel.Text = Properties.Resources.Column_Name;
            this.columnHeaderLabel.Width = 346;
            // 
            // columnHeaderValue
            // 
            this.columnHeaderValue.Text = Properties.Resources.Column_Value;
            this.columnHeaderValue.TextAlign = HorizontalAlignment.Right;
            this.columnHeaderValue.Width = 120;
            // 
            // columnHeaderUnit
            // 
            this.columnHeaderUnit.Text = Properties.Resources.Column_Unit;
            this.columnHeaderUnit.Width = 67;
            // 
            // comboBoxDeviceInstances
            // 
            this.comboBoxDeviceInstances.BackColor = Color.LightGray;
            this.comboBoxDeviceInstances.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxDeviceInstances.Font = new Font("Microsoft Sans Serif", 16F);
            this.comboBoxDeviceInstances.FormattingEnabled = true;
            this.comboBoxDeviceInstances.Location = new Point(18, 10);
            this.comboBoxDeviceInstances.Name = "comboBoxDeviceInstances";
            this.comboBoxDeviceInstances.Size = new Size(515, 33);
            this.comboBoxDeviceInstances.TabIndex = 51;
            this.comboBoxDeviceInstances.SelectionChangeCommitted += new EventHandler(this.comboBoxDeviceInstances_SelectionChangeCommitted);
            // 
            // timerAutoStart
            // 
            this.timerAutoStart.Interval = 1000;
            this.timerAutoStart.Tick += new EventHandler(this.timerAutoStart_Tick);
            // 
            // buttonStartUpload
            // 
            this.buttonStartUpload.FlatAppearance.BorderColor = Color.FromArgb(((int)(((byte)(173)))), ((int)(((byte)(178)))), ((int)(((byte)(181)))));
            this.buttonStartUpload.FlatAppearance.BorderSize = 2;
            this.buttonStartUpload.Location = new Point(551, 10);
            this.buttonStartUpload.Name = "buttonStartUpload";
            this.buttonStartUpload.Size = new Size(95, 33);
            this.buttonStartUpload.TabIndex = 52;
            this.buttonStartUpload.Text = "Start";
            this.buttonStartUpload.UseVisualStyleBackColor = true;
            this.buttonStartUpload.Click += new EventHandler(this.buttonStartUpload_Click);
            // 
            // DTMRootMenuValuesView
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.LightGray;
            this.Controls.Add(this.buttonStartUpload);
            this.Controls.Add(this.comboBoxDeviceInstances);
            this.Controls.Add(this.listViewIO);
            this.Controls.Add(this.labelDeviceName);
            this.Controls.Add(this.lbLed1);
            this.DoubleBuffered = true;
            this.Font = new Font("Microsoft Sans Serif", 8F);
            this.Name = "DTMRootMenuValuesView";
            this.Size = new Size(726, 549);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
