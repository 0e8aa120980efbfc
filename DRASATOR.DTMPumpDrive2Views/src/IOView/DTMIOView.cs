/*
 * Shows live IO values of one device instance and keeps them updated while an upload runs.
 * InitDtm2 ties the designer checkboxes, labels and parameter IDs into parallel arrays. It then
 * fills the device list, builds every panel once through UpdateIO and starts the upload. After
 * that, each finished upload arms the 300 ms timer once, and its tick runs UpdateIO on the UI
 * thread: it copies the bit parameters into the checkboxes, creates any DTM control not yet built
 * and refreshes the rest. The fields bStarted and bTimerStarted carry the upload and timer state
 * between the button, the event handler and the tick. Selecting another device instance stops the
 * upload, deletes and rebuilds all DTM controls, and restarts the upload if it had been running.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DRASATOR.DTMPumpDrive2Views.Properties;
using Ixmetia.DTMKit;
using Ixmetia.Common.Localization;
using Label = System.Windows.Forms.Label;
using Ixmetia.DTMKit.DeviceDescription;
using DRASATOR.DTMPumpDrive2Views;
using System.Runtime.CompilerServices;
using Ixmetia.GUILib;
using DRASATOR.BusinessModel;
using DRASATOR.BusinessModel.Parameter;
using DRASATOR.GUILib;

namespace DRASATOR.IOView
{
    /// <summary>
    /// This is the live IO monitor. The digital inputs and outputs are checkbox bits of parameters
    /// 430 and 431, and further values are DTM controls built from parameter IDs. Updates run on
    /// the UI thread under the parameter-set mutex and are paced by CyclicUploadFinished and
    /// timerCyclicUpdate.
    /// </summary>
    public class DTMIOView : UserControl, IDtm2Component, IGUIView
    {
        /// <summary>
        /// The view model is the view's route to the device: parameter values, visibility info,
        /// control creation and deletion, the parameter-set mutex and logging all go through it.
        /// </summary>
        private readonly DTMIOViewViewModel mDTMIOViewViewModel;
        /// <summary>
        /// Taken from the view model's kernel in the constructor; it resolves the resource keys for
        /// the button text, the tab titles and the tooltip.
        /// </summary>
        private readonly ILocalizationManager mLocalization;
        /// <summary>
        /// Filled in InitDtm2 with nine boxes, DI1..DI8 then EN; UpdateIO sets box i from bit i of
        /// the input parameter.
        /// </summary>
        private CheckBox[] mCheckBoxesInputs;
        /// <summary>
        /// Ten boxes in R1..R8, DO1, DO2 order; UpdateIO sets box i from bit i of the output
        /// parameter.
        /// </summary>
        private CheckBox[] mCheckBoxesOutputs;
        /// <summary>
        /// The designer labels only supply font and position to the DTM controls; this array's
        /// length also sizes mDInDTMControls.
        /// </summary>
        private Label[] mLabelsSettingsInputs;
        /// <summary>
        /// Parameter IDs whose DTM controls sit beside the input checkboxes, index for index; 0
        /// means no control is created.
        /// </summary>
        private uint[] mDInInternalDOIDs;
        /// <summary>
        /// The output labels, matching mCheckBoxesOutputs and mDOutInternalDOIDs by index; this
        /// length sizes mDOutDTMControls.
        /// </summary>
        private Label[] mLabelsSettingsOutputs;
        private uint[] mDOutInternalDOIDs;
        /// <summary>
        /// Holds the created DTM control per input row; RebuildControls replaces it with a fresh
        /// all-null array so the panel is built again.
        /// </summary>
        private Control[] mDInDTMControls;
        private Control[] mDOutDTMControls;
        /// <summary>
        /// Analog controls indexed [row, column] exactly like the ID tables in UpdateIO; null
        /// before the first UpdateIO and after RebuildControls.
        /// </summary>
        private Control[,] arrControlsAnalogInputs;
        private Control[,] arrControlsAnalogOutputs;
        /// <summary>
        /// True while this view holds an open upload request and is subscribed to
        /// CyclicUploadFinished; only StartUpload changes it.
        /// </summary>
        private bool bStarted = false;
        /// <summary>
        /// True from StartTimerIOUpdate until the end of a tick or StopTimerIOUpdate; while it is
        /// true, finished uploads do not arm the timer again.
        /// </summary>
        private bool bTimerStarted = false;
        private IGUI miGui;
        private Dictionary<uint, LVIHelper> ListOfEntries = new Dictionary<uint, LVIHelper>();

        /// <summary>
        /// This is the bit parameter behind the input checkboxes, and it is also the first ID in
        /// the upload list built in StartUpload.
        /// </summary>
        uint uiParameterDigitalInputs = 430; // digital input interface
        /// <summary>
        /// This is the bit parameter behind the output checkboxes, second in the upload list.
        /// </summary>
        uint uiParameterDigitalOutputs = 431; // digital output interface


        /// <summary>
        /// The view model must be fully set up before construction, because the localization
        /// manager is read from it right here.
        /// </summary>
        public DTMIOView(DTMIOViewViewModel dtmSampleViewViewModel)
        {
            if (dtmSampleViewViewModel == null) throw new ArgumentNullException("dtmSampleViewViewModel");
            // This creates all designer controls; SetFont and every later step assume they exist.
            InitializeComponent();

            // set font for all controls of tableLayoutPanelDigitalInputs
            SetFont(tabControlDigitalInputs, KSBUIStyles.BodyFont);

            mDTMIOViewViewModel = dtmSampleViewViewModel;
            // This reads the chain DtmGuiManager.Bo.Kernel, so any of those being null throws from
            // the constructor.
            mLocalization = mDTMIOViewViewModel.DtmGuiManager.Bo.Kernel.Localization;
        }

        // set font for all controls of e.g. tableLayoutPanelDigitalInputs
        private void SetFont(Control control, Font font)
        {
            // The font is applied depth-first over the whole subtree as it exists now; DTM
            // controls added later get their font from the labels in CreateControlsForDigitalIOs
            // instead.
            control.Font = font;
            foreach (Control childControl in control.Controls)
            {
                SetFont(childControl, font);
            }
        }

        // Start/Stop
        private void buttonStartUpload_Click(object sender, EventArgs e)
        {
            // The button toggles on bStarted; the new state shows in the button text set inside
            // StartUpload.
            if (!this.bStarted)
            {
                StartUpload(true);
            }
            else
            {
                StartUpload(false);
            }
        }

        /// <summary>
        /// Start or stop the upload of the io values
        /// </summary>
        /// <param name="bStartUpload">true - Start upload, false - Stop upload</param>
        /// <returns>returns the state of the upload (true state upload active)</returns>
        protected bool StartUpload(bool bStartUpload)
        {
            // Start and stop are serialized with UpdateIO through the parameter-set mutex, waiting
            // at most 1000 ms. On timeout nothing changes and the current state is returned.
            if (mDTMIOViewViewModel.AccessParametersetMutex(1000))
            {
                try
                {
                    // Starting happens only from the stopped state, so a repeated start does not
                    // send a second upload request.
                    if ((bStartUpload==true) && (this.bStarted == false))
                    {
                        // Removing before adding keeps exactly one subscription, even if an
                        // earlier stop was skipped because the mutex timed out.
                        mDTMIOViewViewModel.DtmGuiManager.OnlineServices.CyclicUpdater.CyclicUploadFinished -= this.CyclicUploadFinishedEventHandler;
                        mDTMIOViewViewModel.DtmGuiManager.OnlineServices.CyclicUpdater.CyclicUploadFinished += this.CyclicUploadFinishedEventHandler;
                        // The view's type identifies this upload request; StopUpload receives the
                        // same type.
                        mDTMIOViewViewModel.StartUpload(new uint[] { this.uiParameterDigitalInputs, this.uiParameterDigitalOutputs,
                                                                         128, 129,
                                                                         102, 103,
                                                                         520, 521 }, this.GetType());
                        // After a successful start the button offers stopping.
                        this.buttonStartUpload.Text = mLocalization.GetResString("DRASATOR.PumpDrive2.IOVIEW.UploadButton.Stop");
                        // This is set only after the view model's StartUpload returned, so if that
                        // call throws the view still counts as stopped.
                        this.bStarted = true;
                        // Device selection stays locked while uploading.
                        this.comboBoxDeviceInstances.Enabled = false;
                        // The log line records the requested state, true here.
                        mDTMIOViewViewModel.LogInfo(LogInfoType.Info, "StartUpload(" + bStartUpload + ")");

                        // Enabling the timer here gives one update about 300 ms after starting,
                        // before any upload has finished. bTimerStarted stays false, so the first
                        // finished upload still calls StartTimerIOUpdate.
                        this.timerCyclicUpdate.Enabled = true;
                    }

                    // This is a separate check rather than an else: a request that matches the
                    // current state does nothing.
                    if ((bStartUpload==false) && (this.bStarted == true))
                    {
                        // Detaching first means no further upload events restart the timer;
                        // StopTimerIOUpdate then halts a pending update.
                        mDTMIOViewViewModel.DtmGuiManager.OnlineServices.CyclicUpdater.CyclicUploadFinished -= this.CyclicUploadFinishedEventHandler;

                        // This is cleared before StopUpload is called, so a throw from that call
                        // still leaves the view marked stopped.
                        this.bStarted = false;
                        mDTMIOViewViewModel.StopUpload(this.GetType());
                        this.buttonStartUpload.Text = mLocalization.GetResString("DRASATOR.PumpDrive2.IOVIEW.UploadButton.Start");
                        // The device selection can be changed again once uploading has stopped.
                        this.comboBoxDeviceInstances.Enabled = true;
                        mDTMIOViewViewModel.LogInfo(LogInfoType.Info, "StartUpload(" + bStartUpload + ")");

                        // This runs last in the stop branch, after the event is detached and the
                        // request ended.
                        this.StopTimerIOUpdate();
                    }
                }
                catch (Exception exc)
                {
                    // Exceptions are logged and not rethrown; callers find out the result only
                    // from the returned bStarted.
                    mDTMIOViewViewModel.LogInfo(LogInfoType.Exception, "StartUpload(" + bStartUpload + ")\r\n" + exc.Message);
                }

                // This is also reached after the catch, so every path that acquired the mutex
                // releases it.
                this.mDTMIOViewViewModel.ReleaseParametersetMutex();
            }
            else
            {
                 // Timeout path: nothing was acquired, so nothing is released, and the upload
                 // state stays as it was.
                 mDTMIOViewViewModel.LogInfo(LogInfoType.Exception, "StartUpload(" + bStartUpload + ")\r\ncould not Access Parameterset Mutex ");
            }

            // The state after the call is returned; for example a start whose mutex wait timed out
            // returns false.
            return this.bStarted;
        }

        /// <summary>
        /// Stops the io value update timer
        /// </summary>
        private void StopTimerIOUpdate()
        {
            // Stop leaves the timer disabled, which is why StartTimerIOUpdate enables it again
            // before starting.
            this.timerCyclicUpdate.Stop();
            // Clearing this lets the next finished upload arm the timer again.
            this.bTimerStarted = false;
        }

        /// <summary>
        /// Starts the io value update timer
        /// </summary>
        private void StartTimerIOUpdate()
        {
            // CyclicUploadFinished may be raised on a worker thread. Invoke re-enters on the UI
            // thread and blocks the caller until the timer is running.
            if (this.InvokeRequired)
            {
                // This branch is taken when CyclicUploadFinished arrives on a worker thread.
                mDTMIOViewViewModel.LogInfo(LogInfoType.Info, "StartTimerIOUpdate invoke...");
                SimpleVoidFunction dlgt = new SimpleVoidFunction(StartTimerIOUpdate);
                this.Invoke(dlgt, new object[] { });
                return;
            }

            if (this.timerCyclicUpdate.Enabled == false)
            {
                this.timerCyclicUpdate.Enabled = true;
            }

            // The first tick follows about one Interval (300 ms) later and runs on the UI thread.
            this.timerCyclicUpdate.Start();
            // From here on, further finished uploads are ignored until the tick clears this flag.
            this.bTimerStarted = true;
        }

       
        public List<IDtm2Component> Childs
        {
            get;
            private set;
        }

        /// <summary>
        /// The DTM host calls this with the data set; it must be an IGlobalParameterDataSet,
        /// otherwise the cast throws and the catch below only logs.
        /// </summary>
        public void InitDtm2(Ixmetia.DTMKit.DeviceDescription.IParameterDataSetBase dataSet, DTMBObase bo)
        {
            try
            {
                // Init comes first because every later step reads parameters or creates controls
                // through the view model.
                this.mDTMIOViewViewModel.Init((IGlobalParameterDataSet)dataSet, bo);

                // The input arrays are parallel: index i pairs checkbox, settings label, parameter
                // ID and bit i of parameter 430. Index 8 is EN with ID 0, which gets no DTM
                // control. All lengths must match, because CreateControlsForDigitalIOs indexes
                // them all by the label count.
                this.mCheckBoxesInputs = new[] { checkBoxDI1, checkBoxDI2, checkBoxDI3, checkBoxDI4, checkBoxDI5, checkBoxDI6, checkBoxDI7, checkBoxDI8, checkBoxEN };
                // Ten output checkboxes, paired by index with the labels and IDs below.
                this.mCheckBoxesOutputs = new[] { checkBoxDO1, checkBoxDO2, checkBoxDO3, checkBoxDO4, checkBoxDO5, checkBoxDO6, checkBoxDO7, checkBoxDO8, checkBoxDO9, checkBoxDO10 };
                this.mLabelsSettingsInputs = new[] { labelSettingsDI1, labelSettingsDI2, labelSettingsDI3, labelSettingsDI4, labelSettingsDI5, labelSettingsDI6, labelSettingsDI7, labelSettingsDI8, labelSettingsEN };
                this.mDInInternalDOIDs = new uint[] { 120, 121, 122, 123, 124, 125, 126, 127, 0 };
                // In the outputs, checkBoxDO1..DO8 show R1..R8 and checkBoxDO9/DO10 show DO1/DO2.
                // The IDs 136..143, 303 and 304 follow that order, and bit i of parameter 431
                // drives checkbox i.
                this.mLabelsSettingsOutputs = new[] { labelSettingsR1, labelSettingsR2, labelSettingsR3, labelSettingsR4, labelSettingsR5, labelSettingsR6, labelSettingsR7, labelSettingsR8, labelSettingsDO1, labelSettingsDO2};
                this.mDOutInternalDOIDs = new uint[] { 136, 137, 138, 139, 140, 141, 142, 143, 303, 304 };

                // These are sized from the label arrays and left null; a null at index 1 tells
                // CreateControlsForDigitalIOs that the panel still has to be built.
                this.mDInDTMControls = new Control[this.mLabelsSettingsInputs.Length];
                this.mDOutDTMControls = new Control[this.mLabelsSettingsOutputs.Length];

                // The tab titles are replaced by localized text; the designer strings are only
                // defaults.
                this.tabPageDigitalInputs.Text = mLocalization.GetResString("DRASATOR.PumpDrive2.IOVIEW.DigitalInputs");
                this.tabPageDigitalOutputs.Text = mLocalization.GetResString("DRASATOR.PumpDrive2.IOVIEW.DigitalOutputs");
                this.tabPageAnalogInputs.Text = mLocalization.GetResString("DRASATOR.PumpDrive2.IOVIEW.AnalogInputs");
                this.tabPageAnalogOutputs.Text = mLocalization.GetResString("DRASATOR.PumpDrive2.IOVIEW.AnalogOutputs");

                // This removes the designer's sample row, so the list view starts empty.
                listViewIO.Items.Clear();

                // Fill device instance combobox
                var theDevices = mDTMIOViewViewModel.getDeviceDescriptions();
                // Each description object is added as the item itself; the selection handler casts
                // SelectedItem back to read its serial number.
                for (int idx = 0; idx < theDevices.Length; idx++)
                {
                    this.comboBoxDeviceInstances.Items.Add(theDevices[idx]);
                }
                
                // This builds the panels before uploading starts, so the view is filled even if no
                // upload ever finishes.
                this.UpdateIO();

                // start auto update
                this.buttonStartUpload_Click(this, new EventArgs());

                // Init tooltip
                this.toolTipIOView.SetToolTip(this.buttonStartUpload, mLocalization.GetResString("DRASATOR.PumpDrive2.IOVIEW.StartStopButton.ToolTip"));
            }
            catch (Exception exc)
            {
                // Any failure during setup is only logged; the view may then be partly
                // initialised.
                mDTMIOViewViewModel.LogInfo(LogInfoType.Exception, exc.Message);
            }

        }

        /// <summary>
        /// Going offline stops the upload and detaches from the updater; coming online starts it
        /// again, whatever the button state was before.
        /// </summary>
        public void OnlineStateChanged(bool isOnline)
        {
            // Going offline stops the upload; the branches map the flag directly to StartUpload.
            if (!isOnline)
            {
                this.StartUpload(false);
            }
            else
            {
                // Coming online restarts even after the user had pressed stop.
                this.StartUpload(true);
            }
        }


        /// <summary>
        /// The host calls this before release; after it this view is detached from
        /// CyclicUploadFinished.
        /// </summary>
        public void PrepareToReleaseDTM2()
        {
            // The upload is stopped so that no CyclicUploadFinished reaches this view after
            // release.
            this.StartUpload(false);
        }


        /// <summary>
        /// Update the control containing the io values
        /// </summary>
        private void UpdateIO()
        {          
            // Controls may be touched only on the UI thread; Invoke reruns this method there and
            // blocks the caller until it finishes.
            if (this.InvokeRequired)
            {
                mDTMIOViewViewModel.LogInfo(LogInfoType.Info, "UpdateIO invoke...");
                SimpleVoidFunction dlgt = new SimpleVoidFunction(UpdateIO);
                this.Invoke(dlgt, new object[] { });
                return;
            }

            // This uses the same mutex as StartUpload. If it is busy for 1000 ms, this refresh is
            // skipped and a later update tries again.
            if(!mDTMIOViewViewModel.AccessParametersetMutex(1000))
            {
                // Returning here leaves every control showing its previous values until a later
                // update.
                mDTMIOViewViewModel.LogInfo(LogInfoType.Warning,"UpdateIO: could not get ParametersetMutex. :-(");
                return;
            }

            try
            {
                mDTMIOViewViewModel.LogInfo(LogInfoType.Info, "UpdateIO enter");

                // The combobox text follows the view model's current device name on every refresh.
                comboBoxDeviceInstances.Text = mDTMIOViewViewModel.DeviceName;

                // One read gives all input bits; a throw here is outside the inner tries and skips
                // the rest of this refresh.
                uint parameterValue = mDTMIOViewViewModel.GetUINTParameter((int)uiParameterDigitalInputs);
                // A single visibility flag, read for ID 142, decides which checkboxes stay usable.
                // When it is "false" in any letter case, DI6..DI8 and the outputs from index 2
                // onward are disabled.
                string visibility = mDTMIOViewViewModel.GetInfo(142, "%Visible%");
                try
                {
                   // Nine passes, i = 0..8, so bits 0..8 of the value are used and higher bits are
                   // ignored.
                   for (int i = 0; i < mCheckBoxesInputs.Length; ++i)
                    {
                        // A null visibility text throws on ToLower inside this try, so the input
                        // boxes keep their last state.
                        if (visibility.ToLower() == "false")
                        {
                            // Indices 5..7 are DI6..DI8; i > 8 does not occur with nine inputs.
                            if ((i > 4 && i < 8) || (i > 8)) {
                                this.mCheckBoxesInputs[i].Enabled = false;
                            }
                        }
                        // Bit i maps to checkbox i. Example: 0x105 has bits 0, 2 and 8 set, so
                        // DI1, DI3 and EN are checked and the rest cleared.
                        if ((parameterValue & (1 << i)) == 0)
                        {
                            // Setting Checked from code is what drives the box; SetBGImage below
                            // then picks the matching image.
                            this.mCheckBoxesInputs[i].Checked = false;
                        }
                        else
                        {
                            this.mCheckBoxesInputs[i].Checked = true;
                        }

                        // This is called after Enabled and Checked are final, because the image
                        // depends on both.
                        SetBGImage(this.mCheckBoxesInputs[i]);
                    }
                }
                catch (Exception errEx)
                {
                    // A failure in the inputs is logged and the outputs are still updated; each
                    // later block is independent in the same way.
                    mDTMIOViewViewModel.LogInfo(LogInfoType.Exception, "UpdateIO: (DigitalInputs)" + errEx.Message);
                }

                try
                {
                    // The same variable now holds the output bits; with ten boxes, bits 0..9 are
                    // used.
                    parameterValue = mDTMIOViewViewModel.GetUINTParameter((int)uiParameterDigitalOutputs);
                    for (int i = 0; i < mCheckBoxesOutputs.Length; ++i)
                    {
                        if (visibility.ToLower() == "false")
                        {
                            // Indices 2..9 are the checkboxes R3..R8, DO1 and DO2; R1 and R2 stay
                            // usable.
                            if ((i > 1) && (i < 10)) { 
                                // R1 and R2 (indices 0 and 1) are never disabled here.
                                this.mCheckBoxesOutputs[i].Enabled = false;
                            }
                        }
                        // The mapping is the same as for the inputs. Example: 0x300 sets bits 8
                        // and 9, so only the last two checkboxes (DO1, DO2) are checked.
                        if ((parameterValue & (1 << i)) == 0)
                        {
                            // The output checkboxes have AutoCheck off in the designer, so only
                            // this code changes their state.
                            this.mCheckBoxesOutputs[i].Checked = false;
                        }
                        else
                        {
                            this.mCheckBoxesOutputs[i].Checked = true;
                        }

                        // The image is refreshed after Enabled and Checked are final, as for the
                        // inputs.
                        SetBGImage(this.mCheckBoxesOutputs[i]);                      
                    }
                }
                catch (Exception errEx)
                {
                    mDTMIOViewViewModel.LogInfo(LogInfoType.Exception, "UpdateIO: (DigitalOutputs)" + errEx.Message);
                }

                // Analog interface
                {
                    // This is called on every refresh; controls that already exist are skipped
                    // rather than recreated.
                    CreateControlsForDigitalIOs(this.mLabelsSettingsInputs, this.mDInInternalDOIDs, this.mCheckBoxesInputs,  this.mDInDTMControls, this.tableLayoutPanelDigitalInputs);
                    // The outputs have their own index-1 marker, so each digital panel decides
                    // separately whether it is rebuilt.
                    CreateControlsForDigitalIOs(this.mLabelsSettingsOutputs, this.mDOutInternalDOIDs, this.mCheckBoxesOutputs, this.mDOutDTMControls, this.tableLayoutPanelDigitalOutputs);

                    try
                    {
                        // Each row holds a {left, right} pair of IDs, and 0 leaves a cell with a
                        // placeholder Label. The table must keep 12 rows by 2 columns while
                        // arrControlsAnalogInputs exists, since that array is allocated once from
                        // these dimensions and reset only by RebuildControls.
                        uint[,] arrInternalDOIDs = new uint[,] { 
                            { 108,  102 }, 
                            { 232,    0 }, 
                            { 109,  103 }, 
                            { 236,    0 }, 
                            { 113, 432 }, 
                            { 110,   0 }, 
                            { 114, 520 }, 
                            { 115,   0 }, 
                            { 116,   0 }, 
                            { 117, 520 }, 
                            { 118, 0 }, 
                            { 119 , 0 }
                        };


                        // The array is allocated only when null, which is on first use and again
                        // after RebuildControls; that triggers a fresh build.
                        if (this.arrControlsAnalogInputs == null)
                        {
                            // GetUpperBound returns the last index, so +1 gives the length: 11 + 1
                            // = 12 rows and 1 + 1 = 2 columns.
                            int iDim0 = arrInternalDOIDs.GetUpperBound(0) + 1;
                            int iDim1 = arrInternalDOIDs.GetUpperBound(1) + 1;
                            // The new array is all null, so its [0,0] marker is empty and the next
                            // call builds the table.
                            this.arrControlsAnalogInputs = new Control[iDim0, iDim1];
                        }

                        // MaxColumns 2 matches the two ID columns.
                        CreateMultipleControlsTable(arrInternalDOIDs, ref this.arrControlsAnalogInputs, this.tableLayoutPanelAnalogInputs, 2);
                    }
                    catch (Exception errEx)
                    {
                        // Failures of the analog inputs are logged and the analog outputs are
                        // still processed.
                        mDTMIOViewViewModel.LogInfo(LogInfoType.Exception, "UpdateIO (AnalogInputs): " + errEx.Message);
                    }

                    try
                    {
                        // This table is 8 rows by 2 columns and follows the same rules as the
                        // analog input table.
                        uint[,] arrInternalDOIDs = new uint[,] { { 129, 128 }, 
                                                                { 130, 0 }, 
                                                                { 131, 0 },
                                                                { 203, 0 },
                                                                { 133, 132 },
                                                                { 134, 0 }, 
                                                                { 135, 0 },
                                                                { 228,   0 }};

                        // This array is allocated on first use and after RebuildControls, exactly
                        // like the inputs array.
                        if (this.arrControlsAnalogOutputs == null)
                        {
                            // Here the last index is 7 and 1, so the array is 8 by 2.
                            int iDim0 = arrInternalDOIDs.GetUpperBound(0) + 1;
                            int iDim1 = arrInternalDOIDs.GetUpperBound(1) + 1;
                            this.arrControlsAnalogOutputs = new Control[iDim0, iDim1];
                        }

                        // The array is passed by ref, so the helper fills this same field.
                        CreateMultipleControlsTable(arrInternalDOIDs, ref this.arrControlsAnalogOutputs, this.tableLayoutPanelAnalogOutputs, 2);
                    }
                    catch (Exception errEx)
                    {
                        mDTMIOViewViewModel.LogInfo(LogInfoType.Exception, "UpdateIO (AnalogOutputs): " + errEx.Message);
                    }
                }
            }
            catch (Exception exc)
            {
                // The outer catch covers the name, the input bit read and the visibility lookup;
                // any of these failing skips all remaining steps of this refresh.
                mDTMIOViewViewModel.LogInfo(LogInfoType.Exception, "UpdateIO (outer): " + exc.Message);
            }

            // The release sits outside the try, so every path past the acquire releases the mutex;
            // the early return above holds none.
            mDTMIOViewViewModel.ReleaseParametersetMutex();

            // Logged after the release, so its presence in the log marks a completed pass.
            mDTMIOViewViewModel.LogInfo(LogInfoType.Info, "UpdateIO exit");
        }

        /// <summary>
        /// This keeps one LVIHelper per ID in listOfListViewEntries. A visible ID gets a list row
        /// built from four tab-separated fields: menu number, label, value and unit. The row is
        /// touched only when that text changes, and after creation only value and unit are
        /// rewritten. The method returns the last split fields, or arr unchanged if nothing
        /// changed.
        /// </summary>
        private string[] UpdateListViewControl(string[] arr, uint[] IDs, Dictionary<uint, LVIHelper> listOfListViewEntries, ListView theListView)
        {
            // Each ID is handled on its own; order in IDs sets the order in which new rows are
            // appended.
            for (int i = 0; i < IDs.Length; i++)
            {
                LVIHelper theListViewItem = null;
                // An unknown ID gets a helper with no row and no cached text, so its first visible
                // pass always creates a row.
                if (!(listOfListViewEntries.TryGetValue(IDs[i], out theListViewItem)))
                {
                    theListViewItem = new LVIHelper();
                    theListViewItem.ID = IDs[i];
                    listOfListViewEntries.Add(IDs[i], theListViewItem);
                }
                // Only "true" in any letter case shows the row; any other text, "false" included,
                // takes the hidden branch.
                string visibility = mDTMIOViewViewModel.GetInfo(IDs[i], "%Visible%");
                if (visibility.ToLower()=="true")                                       // %Visible%	false, if parameter should not show in DTM 
                {
                    // One call returns all four fields joined by tabs, which doubles as the cache
                    // key below.
                    string str = mDTMIOViewViewModel.GetInfo(IDs[i], "%MenuNumber%\t%Label%\t%Value%\t%Unit%");
                    // Comparing the whole string skips the split and any UI write when nothing
                    // changed.
                    if (theListViewItem.Entry != str)
                    {
                        // The text must split into at least four fields, since indices 2 and 3 are
                        // read below.
                        arr = str.Split('\t');
                        if (theListViewItem.LIViIt == null)
                        {
                            // Items.Add returns the added item, which is cached so later passes
                            // update it in place.
                            theListViewItem.LIViIt = theListView.Items.Add(new ListViewItem(arr));
                        }
                        else
                        {
                            // Only value and unit change later; menu number and label keep the
                            // text from creation.
                            theListViewItem.LIViIt.SubItems[2].Text = arr[2];
                            theListViewItem.LIViIt.SubItems[3].Text = arr[3];

                        }
                        theListViewItem.Entry = str;
                    }
                }
                else
                {
                    // A hidden ID loses its row and its cached text, so the row is added again
                    // once the ID becomes visible.
                    if (theListViewItem.LIViIt != null)
                    {
                        // Remove takes the row out of the list view; the helper stays in the
                        // dictionary for later passes.
                        theListViewItem.LIViIt.Remove();
                    }
                    theListViewItem.LIViIt = null;
                    // Empty text guarantees that the next visible pass differs from the cache and
                    // rebuilds the row.
                    theListViewItem.Entry = "";
                }
            }
            // With several IDs only the last changed entry's fields come back.
            return arr;
        }


        /// <summary>
        /// Creates DTMControls containing Label and corresponding value
        /// </summary>
        /// <param name="arrlBls">array with the labels the label on which the control will be on</param>
        /// <param name="arrIDs">array with the IDs of the io values.</param>
        /// <param name="dtmControls">array with references of the controls.</param>
        private void CreateControlsForDigitalIOs(Label[] arrlBls, uint[] arrIDs, CheckBox[] arrChkBoxes, Control[] dtmControls, TableLayoutPanel tlp)
        {
            try
            {
                // Index 1 serves as the "created" marker because both ID arrays have a non-zero ID
                // there. When it is empty, the designer rows are discarded and rows are appended
                // from RowCount 0, with the checkbox in column 0 and the DTM control in column 1.
                if ((tlp != null) && (dtmControls[1] == null)) // In none controls are created, TableLayoutPanel should be emptied
                {
                    // Clear takes the designer checkboxes and labels out of the panel; the
                    // checkboxes are added back row by row below, the labels are not.
                    tlp.Controls.Clear();
                    // Rows are appended from zero, so row numbers follow the order of successful
                    // additions rather than the index i.
                    tlp.RowCount = 0;
                    tlp.ColumnCount = 2;
                }

                // create the controls
                for (int i = 0; i < arrlBls.Length; i++)
                {
                    // The label at index i belongs to checkbox i and ID i.
                    Label l = arrlBls[i];
                    // ID 0 (EN) gets a checkbox row without a DTM control.
                    if (arrIDs[i] != 0)
                    {
                        try
                        {
                            // The control is already built, so it is skipped and a refresh never
                            // creates a second control for the same ID.
                            if (dtmControls[i] != null)
                            {
                                mDTMIOViewViewModel.LogInfo(LogInfoType.Info, string.Format("dtmControls[{0}]=0x{1}, id=0x{2}", i, dtmControls[i], arrIDs[i].ToString("X")));
                                continue;
                            }

                            var c = this.mDTMIOViewViewModel.CreateControl(arrIDs[i], tlp.BackColor);
                            // A null result leaves a diagnostic text in the label and the slot
                            // empty, so later refreshes call CreateControl for it again.
                            if (c != null)
                            {
                                // The designer label only lends its font and, when there is no
                                // panel, its position. It is hidden because the DTM control
                                // replaces it.
                                l.Text = "";
                                l.Hide();
                                c.Font = l.Font;
                                c.BringToFront();
                                // Handlers are attached here only, because controls already
                                // created are skipped above and never reach this line.
                                this.AddKeyEventHandler(c);
                                if (!c.Visible)
                                {
                                    // This handles a control returned hidden.
                                    c.Visible = true; //this is here to show the control even if LinieControl is locked. 
                                    c.Enabled = false;    // and make it unusable.
                                }
                                // Storing the control marks this index as done for every later
                                // refresh.
                                dtmControls[i] = c;
                                if (tlp != null)
                                {
                                    // With every input created, DI1 goes to row 0 and EN, added
                                    // last, to row 8.
                                    int r = tlp.RowCount;
                                    // Adding the checkbox moves it from its designer cell into
                                    // column 0 of the new row.
                                    tlp.Controls.Add(arrChkBoxes[i], 0, r);
                                    tlp.Controls.Add(dtmControls[i], 1, r);
                                    tlp.Controls[r].Anchor = AnchorStyles.Left;
                                    this.mDTMIOViewViewModel.LogInfo(LogInfoType.Info, string.Format("tlp.Controls.Add r={0}, i={1}, c={2}", tlp.RowCount, i, tlp.ColumnCount));
                                    // RowCount grows by one per added row, giving the next free
                                    // row index.
                                    tlp.RowCount++;
                                }
                                else
                                {
                                    // Without a panel, the control is laid over the label with the
                                    // same left edge and width, centred vertically. Example: label
                                    // Top 36, Height 35 and control Height 21 give Top 36 + 7 =
                                    // 43.
                                    l.Parent.Controls.Add(c);
                                    c.Parent = l.Parent;
                                    int iTop = (l.Height - c.Height) / 2 + l.Top;
                                    c.Top = iTop;
                                    c.Left = l.Left;
                                    c.Size = new Size(l.Width, c.Height);
                                }
                            }
                            else
                            {
                                // This fixed text in the label is the only sign that creation
                                // returned null.
                                l.Text = "this.mDTMSampleViewViewModel.CreateControl(mDIInternalDOIDs[i]); == null";
                            }
                        }
                        catch (Exception exc)
                        {
                            // A failure for one ID is shown in that ID's label, and the loop
                            // continues with the next ID.
                            l.Text = exc.Message;
                        }
                    }
                    else
                    {
                        // An ID-0 row shows the checkbox alone, with nothing placed in column 1.
                        if (tlp != null)
                        {
                            int r = tlp.RowCount;
                            tlp.Controls.Add(arrChkBoxes[i], 0, r);
                            tlp.Controls.Add(null, 1, r);
                            this.mDTMIOViewViewModel.LogInfo(LogInfoType.Info, string.Format("tlp.Controls.Add r={0}, i={1}, c={2}", tlp.RowCount, i, tlp.ColumnCount));
                            tlp.RowCount++;
                        }
                        else
                        {
                            // Without a panel the label itself says the row has no control.
                            l.Text = "Disabled";
                        }
                    }
                }
            }
            catch(Exception errEx)
            {
                // An exception outside the per-ID try ends this call, so the remaining rows wait
                // for the next refresh.
                mDTMIOViewViewModel.LogInfo(LogInfoType.Exception, "CreateControlsForDigitalIOs: "+ errEx.Message);
            }
        }

        /// <summary>
        /// Return in the control or one of its direct children accepts the changed parameter;
        /// deeper descendants get no handler. Call this once per control, because each call adds
        /// the handlers again.
        /// </summary>
        private void AddKeyEventHandler(Control c)
        {
            // KeyPress and KeyUp are added to the control itself; the children get KeyUp only.
            c.KeyPress += OnKeyPressParameterControl;
            c.KeyUp += OnKeyUpEventParameterControl;

            // Only direct children are visited, not deeper descendants.
            foreach (Control subControl in c.Controls)
            {
                subControl.KeyUp += OnKeyUpEventParameterControl;
            }
        }


        /// <summary>
        /// Create Controls in two dimensional TableLayoutControl - e.g. analog In
        /// </summary>
        /// <param name="InternalIDs">Array containing DTM/DTMControl-IDs </param>
        /// <param name="DTMControls">2 dimensional Array containg DTMControls</param>
        /// <param name="tlp">TableLayoutControl</param>
        /// <param name="MaxColumns">maximum number of columns to use for TaLayoutControl</param>
        protected void CreateMultipleControlsTable(uint[,] InternalIDs, ref Control[,] DTMControls, TableLayoutPanel tlp, int MaxColumns)
        {
            // For the analog inputs table this gives 12 rows and 2 columns.
            int iDim0 = InternalIDs.GetUpperBound(0) + 1;       // Rows
            int iDim1 = InternalIDs.GetUpperBound(1) + 1;       // Columns

            this.mDTMIOViewViewModel.LogInfo(LogInfoType.Info, string.Format("CreateMultipleControlsTable enter: dim0={0}, dim1={1}", iDim0, iDim1));

            // When false, the whole table is laid out and filled in this call; when true, only
            // values are refreshed.
            bool bControlsAlreadyCreated = false;
            // [0,0] is the "created" marker; both callers put a non-zero ID there. Once it is set,
            // this method only refreshes values and leaves the layout alone.
            if ((DTMControls!= null) && (DTMControls[0,0] != null))
            {
                this.mDTMIOViewViewModel.LogInfo(LogInfoType.Info, string.Format("CreateMultipleControlsTable: dim0={0}, dim1={1} already created", iDim0, iDim1));
                bControlsAlreadyCreated = true;
            }
            else
            {
                // The analog panels hold no designer controls, so clearing styles is enough for a
                // first build; RebuildControls empties them before any later one.
                tlp.ColumnStyles.Clear();
                tlp.RowStyles.Clear();
            }

            for (int iR = 0; iR < iDim0; ++iR)
            {
                // set up table layout 
                if (!bControlsAlreadyCreated)   // Create only if not already created
                {
                    // RowCount grows with each row and ends at iDim0, for example 12 for the
                    // analog inputs.
                    tlp.RowCount = iR + 1;
                    tlp.RowStyles.Add(new RowStyle(SizeType.AutoSize));
                    // The column count comes first from the ID array and is then overridden by
                    // MaxColumns.
                    tlp.ColumnCount = iDim1;
                    // -1 keeps the ID array's column count; any other value overrides it.
                    if (MaxColumns != -1)
                        tlp.ColumnCount = MaxColumns;

                    // This adds MaxColumns AutoSize styles once; later rows find the count already
                    // reached.
                    if (tlp.ColumnStyles.Count < MaxColumns)
                        for (int iC = 0; iC < MaxColumns; iC++)
                            tlp.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
                }

                for (int iC = 0; iC < iDim1; ++iC)
                {
                    try
                    {
                        // In refresh mode this is the stored control; in build mode a new one is
                        // assigned below.
                        Control cntrl = DTMControls[iR, iC];
                        if (!bControlsAlreadyCreated)   // Create only if not already created
                        {

                            // Non-zero IDs get a DTM control. A control that comes back hidden is
                            // shown disabled, as in CreateControlsForDigitalIOs.
                            if (InternalIDs[iR, iC] > 0)
                            {
                                // This is done only in build mode, so each analog ID gets one
                                // control per build.
                                cntrl = this.mDTMIOViewViewModel.CreateControl(InternalIDs[iR, iC], tlp.BackColor);
                                if (cntrl != null)
                                {
                                    if (!cntrl.Visible)
                                    {
                                        cntrl.Visible = true; //this is here to show the control even if LinieControl is locked. 
                                        cntrl.Enabled = false;    // and make it unusable. 
                                    }
                                    // Key handlers are attached once, right after creation.
                                    AddKeyEventHandler(cntrl);
                                }
                            }
                            else
                            {
                                if (InternalIDs[iR, iC] == 0)
                                {
                                    // ID 0 gets an empty Label so the cell and the array slot are
                                    // filled; RebuildControls deletes it like any other control.
                                    cntrl = new Label();
                                }
                                else
                                {
                                    if (InternalIDs[iR, iC] == UInt32.MaxValue)
                                    {
                                        cntrl = new Control();
                                    }
                                }
                            }
                            int ri = iR;
                            int ci = iC;
                            // Controls are placed by explicit column and row, so the order of
                            // insertion does not matter.
                            tlp.Controls.Add(cntrl, ci, ri);
                            // Writing [0,0] here is what makes the next call see the table as
                            // built.
                            DTMControls[ri, ci] = cntrl;
                            this.mDTMIOViewViewModel.LogInfo(LogInfoType.Info, string.Format("cIdx={0}, rIdx={1}, c={2}", ci, ri, cntrl.ToString()));
                        }
                        else
                        {
                            //update all existing controls
                            this.mDTMIOViewViewModel.UpdateControl(cntrl);
                        }
                    }
                    catch (Exception err)
                    {
                        // A failure in one cell is logged and the loop continues with the next
                        // cell.
                        this.mDTMIOViewViewModel.LogInfo(LogInfoType.Exception, err.Message);
                    }
                }
            }

            // After a build this logs the final row and column counts, for example 12 and 2.
            this.mDTMIOViewViewModel.LogInfo(LogInfoType.Info, string.Format("CreateMultipleControlsTable exit: rows={0}, columns={1}",tlp.RowCount,tlp.ColumnCount));
        }

        /// <summary>
        /// Disabled takes precedence over checked: a disabled box shows the grey disabled image
        /// whatever its state.
        /// </summary>
        private static void SetBGImage(CheckBox cb)
        {
            // Disabled is tested first, so for example a checked but disabled box shows the
            // disabled image.
            if (cb.Enabled == false)
            {
                cb.BackgroundImage = Resources.Button_Blank_Gray_Disabled_icon;
            }
            else
            {
                if (cb.Checked)
                {
                    cb.BackgroundImage = Resources.Button_Blank_Blue_icon;
                }
                else
                {
                    cb.BackgroundImage = Resources.Button_Blank_Gray_icon;
                }
            }

            // Mouse capture is dropped and focus is handed to the parent, so the button-style
            // checkbox does not keep a pressed or focused look between updates.
            cb.Capture = false;
            // ContainsFocus is true also when a child holds focus, so in that case focus moves
            // too.
            if (cb.ContainsFocus)
            {
                cb.Parent.Focus();
            }

            cb.SuspendLayout();
            // Refresh repaints at once instead of waiting for the next paint message.
            cb.Refresh();
        }

        /// <summary>
        /// Eventhandler which will be trigered when the DTM cyclic upload for digital io values has finished
        /// and updates all values
        /// </summary>
        /// <param name="sender">Sender refference (not used)</param>
        /// <param name="e">UpDownloadFinishedEventArgs</param>
        private void CyclicUploadFinishedEventHandler(object sender, UpDownloadFinishedEventArgs e)
        {
            // The method runs on whatever thread raised the event; only StartTimerIOUpdate
            // switches to the UI thread.
            this.mDTMIOViewViewModel.LogInfo(LogInfoType.Info, "CyclicUploadFinishedEventHandler() enter");

            // The LED is on only while this handler runs; the designer hides lbLed1 (Visible =
            // false).
            this.lbLed1.State = LBSoft.IndustrialCtrls.Leds.LBLed.LedState.On;
           
            // bTimerStarted couples uploads to the timer. It is set when the timer starts and
            // cleared only at the end of a tick. Uploads that finish while an update is pending or
            // running therefore do not restart the timer, so there is at most one UpdateIO per
            // completed upload, about one timer interval (300 ms) after it.
            if (this.bTimerStarted == false)
            {
                // This may block the raising thread while Invoke waits for the UI thread.
                this.StartTimerIOUpdate();
                this.mDTMIOViewViewModel.LogInfo(LogInfoType.Info, "CyclicUploadFinishedEventHandler() start update timer");
            }

            // The LED is switched off whether or not the timer was armed.
            this.lbLed1.State = LBSoft.IndustrialCtrls.Leds.LBLed.LedState.Off;

            this.mDTMIOViewViewModel.LogInfo(LogInfoType.Info, "CyclicUploadFinishedEventHandler() leave");
        }

        private void listViewIO_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// This is fired only by a user commit in the list, not by setting the combobox text in
        /// UpdateIO.
        /// </summary>
        private void comboBoxDeviceInstances_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // StartUpload(false) clears bStarted, so the previous state is saved here and used to
            // restart afterwards.
            bool bWasStarted = this.bStarted;
            // Stopping first detaches from CyclicUploadFinished, so no refresh runs while the
            // controls are deleted and rebuilt.
            if (this.bStarted == true)
            {
                this.StartUpload(false);
            }

            if(comboBoxDeviceInstances.SelectedItem != null)
            {
                // The serial number identifies the instance to the view model.
                string theSN = (comboBoxDeviceInstances.SelectedItem as DRASATOR.DTMPumpDrive2Views.DeviceDescription).SerialNumber;
                // A negative result means the instance was not selected, and the existing controls
                // are kept.
                if( this.mDTMIOViewViewModel.SelectDeviceInstance(theSN) >= 0)
                {
                    // A rebuild happens only after the view model accepted the new instance.
                    RebuildControls();
                }
            }

            // The upload restarts even when no instance was selected or the selection was
            // rejected, if it had been running.
            if (bWasStarted == true)
            {
                this.StartUpload(true);
            }
        }

        /// <summary>
        /// This deletes every DTM control of the current instance and empties the analog panels,
        /// then rebuilds them through UpdateIO.
        /// </summary>
        private void RebuildControls()
        {
            // The caller has already stopped the upload before this runs.
            this.mDTMIOViewViewModel.LogInfo(LogInfoType.Info, "RebuildControls - enter");

            try
            {
                //Delete all the controls
                if (this.mDInDTMControls != null)
                {
                    // Null slots, such as EN's ID-0 entry, are passed to DeleteControl as well.
                    foreach (var item in this.mDInDTMControls)
                        mDTMIOViewViewModel.DeleteControl(item);

                    // Nulling the field before the rebuild makes the old controls unreachable from
                    // this view.
                    this.mDInDTMControls = null;
                }
                if (this.mDOutDTMControls != null)
                {
                    foreach (var item in this.mDOutDTMControls)
                        mDTMIOViewViewModel.DeleteControl(item);
                    this.mDOutDTMControls = null;
                }
                if (this.arrControlsAnalogInputs != null)
                {
                    // The dimensions are taken from the stored array itself, so 12 by 2 for the
                    // analog inputs.
                    int iDim0 = arrControlsAnalogInputs.GetUpperBound(0) + 1;
                    int iDim1 = arrControlsAnalogInputs.GetUpperBound(1) + 1;

                    for (int iR = 0; iR < iDim0; ++iR)
                    {
                        for (int iC = 0; iC < iDim1; ++iC)
                        {
                            // Placeholder Labels are handed to DeleteControl like DTM controls.
                            mDTMIOViewViewModel.DeleteControl(this.arrControlsAnalogInputs[iR, iC]);
                            this.arrControlsAnalogInputs[iR, iC] = null;
                        }
                    }
                    // Null here makes UpdateIO allocate a new array and
                    // CreateMultipleControlsTable do a full build.
                    this.arrControlsAnalogInputs = null;
                }
                if (this.arrControlsAnalogOutputs != null)
                {
                    int iDim0 = arrControlsAnalogOutputs.GetUpperBound(0) + 1;
                    int iDim1 = arrControlsAnalogOutputs.GetUpperBound(1) + 1;

                    for (int iR = 0; iR < iDim0; ++iR)
                    {
                        for (int iC = 0; iC < iDim1; ++iC)
                        {
                            mDTMIOViewViewModel.DeleteControl(this.arrControlsAnalogOutputs[iR, iC]);
                            this.arrControlsAnalogOutputs[iR, iC] = null;
                        }
                    }
                    this.arrControlsAnalogOutputs = null;
                }

                // Empty every control in tableLayouts
                tableLayoutPanelAnalogInputs.ColumnStyles.Clear();
                tableLayoutPanelAnalogInputs.RowStyles.Clear();
                // RowCount 0 plus cleared styles let CreateMultipleControlsTable grow the table
                // from row 0 again.
                tableLayoutPanelAnalogInputs.RowCount = 0;
                // Counts and styles are reset so CreateMultipleControlsTable starts from an empty
                // grid.
                tableLayoutPanelAnalogInputs.ColumnCount = 0;
                // Clearing the controls last leaves the panel empty for the next build.
                tableLayoutPanelAnalogInputs.Controls.Clear();

                tableLayoutPanelAnalogOutputs.ColumnStyles.Clear();
                tableLayoutPanelAnalogOutputs.RowStyles.Clear();
                tableLayoutPanelAnalogOutputs.RowCount = 0;
                tableLayoutPanelAnalogOutputs.ColumnCount = 0;
                tableLayoutPanelAnalogOutputs.Controls.Clear();
            }
            catch(Exception err)
            {
                // A failure part-way leaves later arrays undeleted; the code below still runs.
                this.mDTMIOViewViewModel.LogInfo(LogInfoType.Exception, "RebuildControls - " + err.Message);
            }

            // This is outside the try, so the arrays are recreated even if deleting failed.
            // All-null entries make UpdateIO rebuild the digital panels.
            this.mDInDTMControls = new Control[this.mLabelsSettingsInputs.Length];
            this.mDOutDTMControls = new Control[this.mLabelsSettingsOutputs.Length];

            // UpdateIO now runs against the new instance, so every control is created for it.
            this.UpdateIO();

            this.mDTMIOViewViewModel.LogInfo(LogInfoType.Info, "RebuildControls - exit");
        }

        /// <summary>
        /// Return pressed on the view itself reports that changed parameters should be accepted;
        /// null is passed as the argument.
        /// </summary>
        private void DTMIOView_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                this.mDTMIOViewViewModel.OnAcceptChangedParameter_Received(null);
            }
        }

        public void OnKeyPressParameterControl(object sender, KeyPressEventArgs e)
        {

        }

        /// <summary>
        /// This is the same Return handling as DTMIOView_KeyUp, attached to DTM controls and their
        /// direct children by AddKeyEventHandler.
        /// </summary>
        public void OnKeyUpEventParameterControl(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                this.mDTMIOViewViewModel.OnAcceptChangedParameter_Received(null);
            }
        }


        private void tableLayoutPanelAnalogOutputs_Paint(object sender, PaintEventArgs e)
        {

        }

        /// <summary>
        /// A Forms timer ticks on the UI thread, so the Invoke branch below is a guard for calls
        /// from other threads.
        /// </summary>
        private void timerCyclicUpdate_Tick(object sender, EventArgs e)
        {
            if (this.InvokeRequired)
            {
                timer_Tick dlgt = new timer_Tick(timerCyclicUpdate_Tick);
                // The original sender and arguments are passed through to the rerun on the UI
                // thread.
                this.Invoke(dlgt, new object[] { sender, e});
                mDTMIOViewViewModel.LogInfo(LogInfoType.Info, "timerCyclicUpdate_Tick invoke...");
                return;
            }

            // The timer is stopped first so it cannot tick again while UpdateIO waits up to 1000
            // ms on the mutex or builds controls. Only the next CyclicUploadFinished event
            // restarts it.
            this.timerCyclicUpdate.Stop();
            mDTMIOViewViewModel.LogInfo(LogInfoType.Info, "timerCyclicUpdate_Tick enter");

            // The LED is lit only for the duration of UpdateIO.
            this.lbLed1.State = LBSoft.IndustrialCtrls.Leds.LBLed.LedState.On;

            try
            {
                // UpdateIO catches its own errors block by block; this catch sees only what
                // escapes them.
                this.UpdateIO();
            }
            catch (Exception errEx)
            {
                mDTMIOViewViewModel.LogInfo(LogInfoType.Exception, "timerCyclicUpdate_Tick " + errEx.Message);
            }
            // The LED goes off even if UpdateIO threw.
            this.lbLed1.State = LBSoft.IndustrialCtrls.Leds.LBLed.LedState.Off;

            // This is cleared only after the update, so a CyclicUploadFinished raised during it
            // cannot start a second timer run.
            this.bTimerStarted = false;

            mDTMIOViewViewModel.LogInfo(LogInfoType.Info, "timerCyclicUpdate_Tick exit");
        }

        /// <summary>
        /// The host passes its GUI interface here; the view just stores it.
        /// </summary>
        public void Init(IGUI iGui)
        {
            this.miGui = iGui;
        }

        private void checkBoxDO1_MouseHover(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The components container owns the timer and the tooltip, so disposing it disposes
            // both.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Designer layout: the digital panels start with checkbox in column 0 and label in column
        /// 1, which CreateControlsForDigitalIOs replaces on the first build.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DTMIOView));
            System.Windows.Forms.ListViewItem listViewItem1 = new System.Windows.Forms.ListViewItem(new string[] {
            "1-3-2",
            "Sollwert Regler",
            "-1,23",
            "bar"}, -1);
            this.checkBoxDI8 = new System.Windows.Forms.CheckBox();
            this.checkBoxEN = new System.Windows.Forms.CheckBox();
            this.checkBoxDI7 = new System.Windows.Forms.CheckBox();
            this.checkBoxDI6 = new System.Windows.Forms.CheckBox();
            this.checkBoxDI5 = new System.Windows.Forms.CheckBox();
            this.checkBoxDI4 = new System.Windows.Forms.CheckBox();
            this.checkBoxDI3 = new System.Windows.Forms.CheckBox();
            this.checkBoxDI2 = new System.Windows.Forms.CheckBox();
            this.checkBoxDI1 = new System.Windows.Forms.CheckBox();
            this.checkBoxDO8 = new System.Windows.Forms.CheckBox();
            this.checkBoxDO7 = new System.Windows.Forms.CheckBox();
            this.checkBoxDO6 = new System.Windows.Forms.CheckBox();
            this.checkBoxDO5 = new System.Windows.Forms.CheckBox();
            this.checkBoxDO4 = new System.Windows.Forms.CheckBox();
            this.checkBoxDO3 = new System.Windows.Forms.CheckBox();
            this.checkBoxDO2 = new System.Windows.Forms.CheckBox();
            this.checkBoxDO1 = new System.Windows.Forms.CheckBox();
            this.lbLed1 = new LBSoft.IndustrialCtrls.Leds.LBLed();
            this.labelSettingsDI8 = new System.Windows.Forms.Label();
            this.labelSettingsDI7 = new System.Windows.Forms.Label();
            this.labelSettingsDI6 = new System.Windows.Forms.Label();
            this.labelSettingsDI5 = new System.Windows.Forms.Label();
            this.labelSettingsDI4 = new System.Windows.Forms.Label();
            this.labelSettingsDI3 = new System.Windows.Forms.Label();
            this.labelSettingsDI2 = new System.Windows.Forms.Label();
            this.labelSettingsDI1 = new System.Windows.Forms.Label();
            this.labelSettingsEN = new System.Windows.Forms.Label();
            this.labelSettingsDO2 = new System.Windows.Forms.Label();
            this.labelSettingsDO1 = new System.Windows.Forms.Label();
            this.labelSettingsR8 = new System.Windows.Forms.Label();
            this.labelSettingsR7 = new System.Windows.Forms.Label();
            this.labelSettingsR6 = new System.Windows.Forms.Label();
            this.labelSettingsR5 = new System.Windows.Forms.Label();
            this.labelSettingsR4 = new System.Windows.Forms.Label();
            this.labelSettingsR3 = new System.Windows.Forms.Label();
            this.labelSettingsR2 = new System.Windows.Forms.Label();
            this.labelSettingsR1 = new System.Windows.Forms.Label();
            this.checkBoxDO10 = new System.Windows.Forms.CheckBox();
            this.checkBoxDO9 = new System.Windows.Forms.CheckBox();
            this.comboBoxDeviceInstances = new System.Windows.Forms.ComboBox();
            this.tabControlDigitalInputs = new System.Windows.Forms.TabControl();
            this.tabPageDigitalInputs = new System.Windows.Forms.TabPage();
            this.tableLayoutPanelDigitalInputs = new System.Windows.Forms.TableLayoutPanel();
            this.tabPageDigitalOutputs = new System.Windows.Forms.TabPage();
            this.tableLayoutPanelDigitalOutputs = new System.Windows.Forms.TableLayoutPanel();
            this.tabPageAnalogInputs = new System.Windows.Forms.TabPage();
            this.listViewIO = new System.Windows.Forms.ListView();
            this.columnHeaderMenuNumber = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderLabel = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderValue = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderUnit = new System.Windows.Forms.ColumnHeader();
            this.tableLayoutPanelAnalogInputs = new System.Windows.Forms.TableLayoutPanel();
            this.tabPageAnalogOutputs = new System.Windows.Forms.TabPage();
            this.tableLayoutPanelAnalogOutputs = new System.Windows.Forms.TableLayoutPanel();
            this.timerCyclicUpdate = new System.Windows.Forms.Timer(this.components);
            this.toolTipIOView = new System.Windows.Forms.ToolTip(this.components);
            this.buttonStartUpload = new System.Windows.Forms.Button();
            this.tabControlDigitalInputs.SuspendLayout();
            this.tabPageDigitalInputs.SuspendLayout();
            this.tableLayoutPanelDigitalInputs.SuspendLayout();
            this.tabPageDigitalOutputs.SuspendLayout();
            this.tableLayoutPanelDigitalOutputs.SuspendLayout();
            this.tabPageAnalogInputs.SuspendLayout();
            this.tabPageAnalogOutputs.SuspendLayout();
            this.SuspendLayout();
            // 
            // checkBoxDI8
            // 
            this.checkBoxDI8.Appearance = System.Windows.Forms.Appearance.Button;
            this.checkBoxDI8.BackgroundImage = global::DRASATOR.DTMPumpDrive2Views.Properties.Resources.Button_Blank_Gray_icon;
            this.checkBoxDI8.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.checkBoxDI8.FlatAppearance.BorderColor = System.Drawing.Color.LightGray;
            this.checkBoxDI8.FlatAppearance.BorderSize = 0;
            this.checkBoxDI8.FlatAppearance.CheckedBackColor = System.Drawing.Color.LightGray;
            this.checkBoxDI8.FlatAppearance.MouseDownBackColor = System.Drawing.Color.LightGray;
            this.checkBoxDI8.FlatAppearance.MouseOverBackColor = System.Drawing.Color.LightGray;
            this.checkBoxDI8.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.checkBoxDI8.Font = new System.Drawing.Font("Arial Narrow", 6.5F, System.Drawing.FontStyle.Bold);
            this.checkBoxDI8.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.checkBoxDI8.Location = new System.Drawing.Point(3, 291);
            this.checkBoxDI8.Name = "checkBoxDI8";
            this.checkBoxDI8.Size = new System.Drawing.Size(30, 30);
            this.checkBoxDI8.TabIndex = 27;
            this.checkBoxDI8.TabStop = false;
            this.checkBoxDI8.Text = "DI8";
            this.checkBoxDI8.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.checkBoxDI8.UseVisualStyleBackColor = false;
            // 
            // checkBoxEN
            // 
            this.checkBoxEN.Appearance = System.Windows.Forms.Appearance.Button;
            this.checkBoxEN.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("checkBoxEN.BackgroundImage")));
            this.checkBoxEN.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.checkBoxEN.CheckAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.checkBoxEN.FlatAppearance.BorderColor = System.Drawing.Color.LightGray;
            this.checkBoxEN.FlatAppearance.BorderSize = 0;
            this.checkBoxEN.FlatAppearance.CheckedBackColor = System.Drawing.Color.LightGray;
            this.checkBoxEN.FlatAppearance.MouseDownBackColor = System.Drawing.Color.LightGray;
            this.checkBoxEN.FlatAppearance.MouseOverBackColor = System.Drawing.Color.LightGray;
            this.checkBoxEN.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.checkBoxEN.Font = new System.Drawing.Font("Arial Narrow", 6.5F, System.Drawing.FontStyle.Bold);
            this.checkBoxEN.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.checkBoxEN.Location = new System.Drawing.Point(3, 3);
            this.checkBoxEN.Name = "checkBoxEN";
            this.checkBoxEN.Size = new System.Drawing.Size(30, 30);
            this.checkBoxEN.TabIndex = 26;
            this.checkBoxEN.TabStop = false;
            this.checkBoxEN.Text = "EN";
            this.checkBoxEN.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.checkBoxEN.UseVisualStyleBackColor = false;
            // 
            // checkBoxDI7
            // 
            this.checkBoxDI7.Appearance = System.Windows.Forms.Appearance.Button;
            this.checkBoxDI7.BackgroundImage = global::DRASATOR.DTMPumpDrive2Views.Properties.Resources.Button_Blank_Gray_icon;
            this.checkBoxDI7.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.checkBoxDI7.FlatAppearance.BorderColor = System.Drawing.Color.LightGray;
            this.checkBoxDI7.FlatAppearance.BorderSize = 0;
            this.checkBoxDI7.FlatAppearance.CheckedBackColor = System.Drawing.Color.LightGray;
            this.checkBoxDI7.FlatAppearance.MouseDownBackColor = System.Drawing.Color.LightGray;
            this.checkBoxDI7.FlatAppearance.MouseOverBackColor = System.Drawing.Color.LightGray;
            this.checkBoxDI7.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.checkBoxDI7.Font = new System.Drawing.Font("Arial Narrow", 6.5F, System.Drawing.FontStyle.Bold);
            this.checkBoxDI7.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.checkBoxDI7.Location = new System.Drawing.Point(3, 255);
            this.checkBoxDI7.Name = "checkBoxDI7";
            this.checkBoxDI7.Size = new System.Drawing.Size(30, 30);
            this.checkBoxDI7.TabIndex = 25;
            this.checkBoxDI7.TabStop = false;
            this.checkBoxDI7.Text = "DI7";
            this.checkBoxDI7.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.checkBoxDI7.UseVisualStyleBackColor = false;
            // 
            // checkBoxDI6
            // 
            this.checkBoxDI6.Appearance = System.Windows.Forms.Appearance.Button;
            this.checkBoxDI6.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("checkBoxDI6.BackgroundImage")));
            this.checkBoxDI6.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.checkBoxDI6.FlatAppearance.BorderColor = System.Drawing.Color.LightGray;
            this.checkBoxDI6.FlatAppearance.BorderSize = 0;
            this.checkBoxDI6.FlatAppearance.CheckedBackColor = System.Drawing.Color.LightGray;
            this.checkBoxDI6.FlatAppearance.MouseDownBackColor = System.Drawing.Color.LightGray;
            this.checkBoxDI6.FlatAppearance.MouseOverBackColor = System.Drawing.Color.LightGray;
            this.checkBoxDI6.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.checkBoxDI6.Font = new System.Drawing.Font("Arial Narrow", 6.5F, System.Drawing.FontStyle.Bold);
            this.checkBoxDI6.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.checkBoxDI6.Location = new System.Drawing.Point(3, 219);
            this.checkBoxDI6.Name = "checkBoxDI6";
            this.checkBoxDI6.Size = new System.Drawing.Size(30, 30);
            this.checkBoxDI6.TabIndex = 24;
            this.checkBoxDI6.TabStop = false;
            this.checkBoxDI6.Text = "DI6";
            this.checkBoxDI6.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.checkBoxDI6.UseVisualStyleBackColor = false;
            // 
            // checkBoxDI5
            // 
            this.checkBoxDI5.Appearance = System.Windows.Forms.Appearance.Button;
            this.checkBoxDI5.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("checkBoxDI5.BackgroundImage")));
            this.checkBoxDI5.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.checkBoxDI5.FlatAppearance.BorderColor = System.Drawing.Color.LightGray;
            this.checkBoxDI5.FlatAppearance.BorderSize = 0;
            this.checkBoxDI5.FlatAppearance.CheckedBackColor = System.Drawing.Color.LightGray;
            this.checkBoxDI5.FlatAppearance.MouseDownBackColor = System.Drawing.Color.LightGray;
            this.checkBoxDI5.FlatAppearance.MouseOverBackColor = System.Drawing.Color.LightGray;
            this.checkBoxDI5.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.checkBoxDI5.Font = new System.Drawing.Font("Arial Narrow", 6.5F, System.Drawing.FontStyle.Bold);
            this.checkBoxDI5.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.checkBoxDI5.Location = new System.Drawing.Point(3, 183);
            this.checkBoxDI5.Name = "checkBoxDI5";
            this.checkBoxDI5.Size = new System.Drawing.Size(30, 30);
            this.checkBoxDI5.TabIndex = 23;
            this.checkBoxDI5.TabStop = false;
            this.checkBoxDI5.Text = "DI5";
            this.checkBoxDI5.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.checkBoxDI5.UseVisualStyleBackColor = false;
            // 
            // checkBoxDI4
            // 
            this.checkBoxDI4.Appearance = System.Windows.Forms.Appearance.Button;
            this.checkBoxDI4.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("checkBoxDI4.BackgroundImage")));
            this.checkBoxDI4.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.checkBoxDI4.FlatAppearance.BorderColor = System.Drawing.Color.LightGray;
            this.checkBoxDI4.FlatAppearance.BorderSize = 0;
            this.checkBoxDI4.FlatAppearance.CheckedBackColor = System.Drawing.Color.LightGray;
            this.checkBoxDI4.FlatAppearance.MouseDownBackColor = System.Drawing.Color.LightGray;
            this.checkBoxDI4.FlatAppearance.MouseOverBackColor = System.Drawing.Color.LightGray;
            this.checkBoxDI4.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.checkBoxDI4.Font = new System.Drawing.Font("Arial Narrow", 6.5F, System.Drawing.FontStyle.Bold);
            this.checkBoxDI4.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.checkBoxDI4.Location = new System.Drawing.Point(3, 147);
            this.checkBoxDI4.Name = "checkBoxDI4";
            this.checkBoxDI4.Size = new System.Drawing.Size(30, 30);
            this.checkBoxDI4.TabIndex = 22;
            this.checkBoxDI4.TabStop = false;
            this.checkBoxDI4.Text = "DI4";
            this.checkBoxDI4.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.checkBoxDI4.UseVisualStyleBackColor = false;
            // 
            // checkBoxDI3
            // 
            this.checkBoxDI3.Appearance = System.Windows.Forms.Appearance.Button;
            this.checkBoxDI3.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("checkBoxDI3.BackgroundImage")));
            this.checkBoxDI3.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.checkBoxDI3.FlatAppearance.BorderColor = System.Drawing.Color.LightGray;
            this.checkBoxDI3.FlatAppearance.BorderSize = 0;
            this.checkBoxDI3.FlatAppearance.CheckedBackColor = System.Drawing.Color.LightGray;
            this.checkBoxDI3.FlatAppearance.MouseDownBackColor = System.Drawing.Color.LightGray;
            this.checkBoxDI3.FlatAppearance.MouseOverBackColor = System.Drawing.Color.LightGray;
            this.checkBoxDI3.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.checkBoxDI3.Font = new System.Drawing.Font("Arial Narrow", 6.5F, System.Drawing.FontStyle.Bold);
            this.checkBoxDI3.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.checkBoxDI3.Location = new System.Drawing.Point(3, 111);
            this.checkBoxDI3.Name = "checkBoxDI3";
            this.checkBoxDI3.Size = new System.Drawing.Size(30, 30);
            this.checkBoxDI3.TabIndex = 21;
            this.checkBoxDI3.TabStop = false;
            this.checkBoxDI3.Text = "DI3";
            this.checkBoxDI3.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.checkBoxDI3.UseVisualStyleBackColor = false;
            // 
            // checkBoxDI2
            // 
            this.checkBoxDI2.Appearance = System.Windows.Forms.Appearance.Button;
            this.checkBoxDI2.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("checkBoxDI2.BackgroundImage")));
            this.checkBoxDI2.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.checkBoxDI2.FlatAppearance.BorderColor = System.Drawing.Color.LightGray;
            this.checkBoxDI2.FlatAppearance.BorderSize = 0;
            this.checkBoxDI2.FlatAppearance.CheckedBackColor = System.Drawing.Color.LightGray;
            this.checkBoxDI2.FlatAppearance.MouseDownBackColor = System.Drawing.Color.LightGray;
            this.checkBoxDI2.FlatAppearance.MouseOverBackColor = System.Drawing.Color.LightGray;
            this.checkBoxDI2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.checkBoxDI2.Font = new System.Drawing.Font("Arial Narrow", 6.5F, System.Drawing.FontStyle.Bold);
            this.checkBoxDI2.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.checkBoxDI2.Location = new System.Drawing.Point(3, 75);
            this.checkBoxDI2.Name = "checkBoxDI2";
            this.checkBoxDI2.Size = new System.Drawing.Size(30, 30);
            this.checkBoxDI2.TabIndex = 20;
            this.checkBoxDI2.TabStop = false;
            this.checkBoxDI2.Text = "DI2";
            this.checkBoxDI2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.checkBoxDI2.UseVisualStyleBackColor = false;
            // 
            // checkBoxDI1
            // 
            this.checkBoxDI1.Appearance = System.Windows.Forms.Appearance.Button;
            this.checkBoxDI1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("checkBoxDI1.BackgroundImage")));
            this.checkBoxDI1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.checkBoxDI1.FlatAppearance.BorderColor = System.Drawing.Color.LightGray;
            this.checkBoxDI1.FlatAppearance.BorderSize = 0;
            this.checkBoxDI1.FlatAppearance.CheckedBackColor = System.Drawing.Color.LightGray;
            this.checkBoxDI1.FlatAppearance.MouseDownBackColor = System.Drawing.Color.LightGray;
            this.checkBoxDI1.FlatAppearance.MouseOverBackColor = System.Drawing.Color.LightGray;
            this.checkBoxDI1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.checkBoxDI1.Font = new System.Drawing.Font("Arial Narrow", 6.5F, System.Drawing.FontStyle.Bold);
            this.checkBoxDI1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.checkBoxDI1.Location = new System.Drawing.Point(3, 39);
            this.checkBoxDI1.Name = "checkBoxDI1";
            this.checkBoxDI1.Size = new System.Drawing.Size(30, 30);
            this.checkBoxDI1.TabIndex = 19;
            this.checkBoxDI1.TabStop = false;
            this.checkBoxDI1.Text = "DI1";
            this.checkBoxDI1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.checkBoxDI1.UseVisualStyleBackColor = false;
            // 
            // checkBoxDO8
            // 
            this.checkBoxDO8.Appearance = System.Windows.Forms.Appearance.Button;
            this.checkBoxDO8.AutoCheck = false;
            this.checkBoxDO8.BackColor = System.Drawing.Color.Transparent;
            this.checkBoxDO8.BackgroundImage = global::DRASATOR.DTMPumpDrive2Views.Properties.Resources.Button_Blank_Gray_icon;
            this.checkBoxDO8.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.checkBoxDO8.FlatAppearance.BorderColor = System.Drawing.Color.LightGray;
            this.checkBoxDO8.FlatAppearance.BorderSize = 0;
            this.checkBoxDO8.FlatAppearance.CheckedBackColor = System.Drawing.Color.LightGray;
            this.checkBoxDO8.FlatAppearance.MouseDownBackColor = System.Drawing.Color.LightGray;
            this.checkBoxDO8.FlatAppearance.MouseOverBackColor = System.Drawing.Color.LightGray;
            this.checkBoxDO8.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.checkBoxDO8.Font = new System.Drawing.Font("Arial Narrow", 6.5F, System.Drawing.FontStyle.Bold);
            this.checkBoxDO8.ForeColor = System.Drawing.SystemColors.InfoText;
            this.checkBoxDO8.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.checkBoxDO8.Location = new System.Drawing.Point(3, 255);
            this.checkBoxDO8.Name = "checkBoxDO8";
            this.checkBoxDO8.Size = new System.Drawing.Size(30, 30);
            this.checkBoxDO8.TabIndex = 36;
            this.checkBoxDO8.TabStop = false;
            this.checkBoxDO8.Text = "R8";
            this.checkBoxDO8.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.checkBoxDO8.UseVisualStyleBackColor = false;
            this.checkBoxDO8.MouseHover += new System.EventHandler(this.checkBoxDO1_MouseHover);
            // 
            // checkBoxDO7
            // 
            this.checkBoxDO7.Appearance = System.Windows.Forms.Appearance.Button;
            this.checkBoxDO7.AutoCheck = false;
            this.checkBoxDO7.BackColor = System.Drawing.Color.Transparent;
            this.checkBoxDO7.BackgroundImage = global::DRASATOR.DTMPumpDrive2Views.Properties.Resources.Button_Blank_Gray_icon;
            this.checkBoxDO7.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.checkBoxDO7.FlatAppearance.BorderColor = System.Drawing.Color.LightGray;
            this.checkBoxDO7.FlatAppearance.BorderSize = 0;
            this.checkBoxDO7.FlatAppearance.CheckedBackColor = System.Drawing.Color.LightGray;
            this.checkBoxDO7.FlatAppearance.MouseDownBackColor = System.Drawing.Color.LightGray;
            this.checkBoxDO7.FlatAppearance.MouseOverBackColor = System.Drawing.Color.LightGray;
            this.checkBoxDO7.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.checkBoxDO7.Font = new System.Drawing.Font("Arial Narrow", 6.5F, System.Drawing.FontStyle.Bold);
            this.checkBoxDO7.ForeColor = System.Drawing.SystemColors.InfoText;
            this.checkBoxDO7.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.checkBoxDO7.Location = new System.Drawing.Point(3, 219);
            this.checkBoxDO7.Name = "checkBoxDO7";
            this.checkBoxDO7.Size = new System.Drawing.Size(30, 30);
            this.checkBoxDO7.TabIndex = 35;
            this.checkBoxDO7.TabStop = false;
            this.checkBoxDO7.Text = "R7";
            this.checkBoxDO7.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.checkBoxDO7.UseVisualStyleBackColor = false;
            this.checkBoxDO7.MouseHover += new System.EventHandler(this.checkBoxDO1_MouseHover);
            // 
            // checkBoxDO6
            // 
            this.checkBoxDO6.Appearance = System.Windows.Forms.Appearance.Button;
            this.checkBoxDO6.AutoCheck = false;
            this.checkBoxDO6.BackColor = System.Drawing.Color.Transparent;
            this.checkBoxDO6.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("checkBoxDO6.BackgroundImage")));
            this.checkBoxDO6.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.checkBoxDO6.FlatAppearance.BorderColor = System.Drawing.Color.LightGray;
            this.checkBoxDO6.FlatAppearance.BorderSize = 0;
            this.checkBoxDO6.FlatAppearance.CheckedBackColor = System.Drawing.Color.LightGray;
            this.checkBoxDO6.FlatAppearance.MouseDownBackColor = System.Drawing.Color.LightGray;
            this.checkBoxDO6.FlatAppearance.MouseOverBackColor = System.Drawing.Color.LightGray;
            this.checkBoxDO6.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.checkBoxDO6.Font = new System.Drawing.Font("Arial Narrow", 6.5F, System.Drawing.FontStyle.Bold);
            this.checkBoxDO6.ForeColor = System.Drawing.SystemColors.InfoText;
            this.checkBoxDO6.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.checkBoxDO6.Location = new System.Drawing.Point(3, 183);
            this.checkBoxDO6.Name = "checkBoxDO6";
            this.checkBoxDO6.Size = new System.Drawing.Size(30, 30);
            this.checkBoxDO6.TabIndex = 34;
            this.checkBoxDO6.TabStop = false;
            this.checkBoxDO6.Text = "R6";
            this.checkBoxDO6.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.checkBoxDO6.UseVisualStyleBackColor = false;
            this.checkBoxDO6.MouseHover += new System.EventHandler(this.checkBoxDO1_MouseHover);
            // 
            // checkBoxDO5
            // 
            this.checkBoxDO5.Appearance = System.Windows.Forms.Appearance.Button;
            this.checkBoxDO5.AutoCheck = false;
            this.checkBoxDO5.BackColor = System.Drawing.Color.Transparent;
            this.checkBoxDO5.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("checkBoxDO5.BackgroundImage")));
            this.checkBoxDO5.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.checkBoxDO5.FlatAppearance.BorderColor = System.Drawing.Color.LightGray;
            this.checkBoxDO5.FlatAppearance.BorderSize = 0;
            this.checkBoxDO5.FlatAppearance.CheckedBackColor = System.Drawing.Color.LightGray;
            this.checkBoxDO5.FlatAppearance.MouseDownBackColor = System.Drawing.Color.LightGray;
            this.checkBoxDO5.FlatAppearance.MouseOverBackColor = System.Drawing.Color.LightGray;
            this.checkBoxDO5.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.checkBoxDO5.Font = new System.Drawing.Font("Arial Narrow", 6.5F, System.Drawing.FontStyle.Bold);
            this.checkBoxDO5.ForeColor = System.Drawing.SystemColors.InfoText;
            this.checkBoxDO5.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.checkBoxDO5.Location = new System.Drawing.Point(3, 147);
            this.checkBoxDO5.Name = "checkBoxDO5";
            this.checkBoxDO5.Size = new System.Drawing.Size(30, 30);
            this.checkBoxDO5.TabIndex = 33;
            this.checkBoxDO5.TabStop = false;
            this.checkBoxDO5.Text = "R5";
            this.checkBoxDO5.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.checkBoxDO5.UseVisualStyleBackColor = false;
            this.checkBoxDO5.MouseHover += new System.EventHandler(this.checkBoxDO1_MouseHover);
            // 
            // checkBoxDO4
            // 
            this.checkBoxDO4.Appearance = System.Windows.Forms.Appearance.Button;
            this.checkBoxDO4.AutoCheck = false;
            this.checkBoxDO4.BackColor = System.Drawing.Color.Transparent;
            this.checkBoxDO4.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("checkBoxDO4.BackgroundImage")));
            this.checkBoxDO4.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.checkBoxDO4.FlatAppearance.BorderColor = System.Drawing.Color.LightGray;
            this.checkBoxDO4.FlatAppearance.BorderSize = 0;
            this.checkBoxDO4.FlatAppearance.CheckedBackColor = System.Drawing.Color.LightGray;
            this.checkBoxDO4.FlatAppearance.MouseDownBackColor = System.Drawing.Color.LightGray;
            this.checkBoxDO4.FlatAppearance.MouseOverBackColor = System.Drawing.Color.LightGray;
            this.checkBoxDO4.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.checkBoxDO4.Font = new System.Drawing.Font("Arial Narrow", 6.5F, System.Drawing.FontStyle.Bold);
            this.checkBoxDO4.ForeColor = System.Drawing.SystemColors.InfoText;
            this.checkBoxDO4.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.checkBoxDO4.Location = new System.Drawing.Point(3, 111);
            this.checkBoxDO4.Name = "checkBoxDO4";
            this.checkBoxDO4.Size = new System.Drawing.Size(30, 30);
            this.checkBoxDO4.TabIndex = 32;
            this.checkBoxDO4.TabStop = false;
            this.checkBoxDO4.Text = "R4";
            this.checkBoxDO4.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.checkBoxDO4.UseVisualStyleBackColor = false;
            this.checkBoxDO4.MouseHover += new System.EventHandler(this.checkBoxDO1_MouseHover);
            // 
            // checkBoxDO3
            // 
            this.checkBoxDO3.Appearance = System.Windows.Forms.Appearance.Button;
            this.checkBoxDO3.AutoCheck = false;
            this.checkBoxDO3.BackColor = System.Drawing.Color.Transparent;
            this.checkBoxDO3.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("checkBoxDO3.BackgroundImage")));
            this.checkBoxDO3.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.checkBoxDO3.FlatAppearance.BorderColor = System.Drawing.Color.LightGray;
            this.checkBoxDO3.FlatAppearance.BorderSize = 0;
            this.checkBoxDO3.FlatAppearance.CheckedBackColor = System.Drawing.Color.LightGray;
            this.checkBoxDO3.FlatAppearance.MouseDownBackColor = System.Drawing.Color.LightGray;
            this.checkBoxDO3.FlatAppearance.MouseOverBackColor = System.Drawing.Color.LightGray;
            this.checkBoxDO3.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.checkBoxDO3.Font = new System.Drawing.Font("Arial Narrow", 6.5F, System.Drawing.FontStyle.Bold);
            this.checkBoxDO3.ForeColor = System.Drawing.SystemColors.InfoText;
            this.checkBoxDO3.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.checkBoxDO3.Location = new System.Drawing.Point(3, 75);
            this.checkBoxDO3.Name = "checkBoxDO3";
            this.checkBoxDO3.Size = new System.Drawing.Size(30, 30);
            this.checkBoxDO3.TabIndex = 31;
            this.checkBoxDO3.TabStop = false;
            this.checkBoxDO3.Text = "R3";
            this.checkBoxDO3.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.checkBoxDO3.UseVisualStyleBackColor = false;
            this.checkBoxDO3.MouseHover += new System.EventHandler(this.checkBoxDO1_MouseHover);
            // 
            // checkBoxDO2
            // 
            this.checkBoxDO2.Appearance = System.Windows.Forms.Appearance.Button;
            this.checkBoxDO2.AutoCheck = false;
            this.checkBoxDO2.BackColor = System.Drawing.Color.Transparent;
            this.checkBoxDO2.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("checkBoxDO2.BackgroundImage")));
            this.checkBoxDO2.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.checkBoxDO2.FlatAppearance.BorderColor = System.Drawing.Color.LightGray;
            this.checkBoxDO2.FlatAppearance.BorderSize = 0;
            this.checkBoxDO2.FlatAppearance.CheckedBackColor = System.Drawing.Color.LightGray;
            this.checkBoxDO2.FlatAppearance.MouseDownBackColor = System.Drawing.Color.LightGray;
            this.checkBoxDO2.FlatAppearance.MouseOverBackColor = System.Drawing.Color.LightGray;
            this.checkBoxDO2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.checkBoxDO2.Font = new System.Drawing.Font("Arial Narrow", 6.5F, System.Drawing.FontStyle.Bold);
            this.checkBoxDO2.ForeColor = System.Drawing.SystemColors.InfoText;
            this.checkBoxDO2.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.checkBoxDO2.Location = new System.Drawing.Point(3, 39);
            this.checkBoxDO2.Name = "checkBoxDO2";
            this.checkBoxDO2.Size = new System.Drawing.Size(30, 30);
            this.checkBoxDO2.TabIndex = 30;
            this.checkBoxDO2.TabStop = false;
            this.checkBoxDO2.Text = "R2";
            this.checkBoxDO2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.checkBoxDO2.UseVisualStyleBackColor = false;
            this.checkBoxDO2.MouseHover += new System.EventHandler(this.checkBoxDO1_MouseHover);
            // 
            // checkBoxDO1
            // 
            this.checkBoxDO1.Appearance = System.Windows.Forms.Appearance.Button;
            this.checkBoxDO1.AutoCheck = false;
            this.checkBoxDO1.BackColor = System.Drawing.Color.Transparent;
            this.checkBoxDO1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("checkBoxDO1.BackgroundImage")));
            this.checkBoxDO1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.checkBoxDO1.FlatAppearance.BorderColor = System.Drawing.Color.LightGray;
            this.checkBoxDO1.FlatAppearance.BorderSize = 0;
            this.checkBoxDO1.FlatAppearance.CheckedBackColor = System.Drawing.Color.LightGray;
            this.checkBoxDO1.FlatAppearance.MouseDownBackColor = System.Drawing.Color.LightGray;
            this.checkBoxDO1.FlatAppearance.MouseOverBackColor = System.Drawing.Color.LightGray;
            this.checkBoxDO1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.checkBoxDO1.Font = new System.Drawing.Font("Arial Narrow", 6.5F, System.Drawing.FontStyle.Bold);
            this.checkBoxDO1.ForeColor = System.Drawing.SystemColors.InfoText;
            this.checkBoxDO1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.checkBoxDO1.Location = new System.Drawing.Point(3, 3);
            this.checkBoxDO1.Name = "checkBoxDO1";
            this.checkBoxDO1.Size = new System.Drawing.Size(30, 30);
            this.checkBoxDO1.TabIndex = 29;
            this.checkBoxDO1.TabStop = false;
            this.checkBoxDO1.Text = "R1";
            this.checkBoxDO1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.checkBoxDO1.UseVisualStyleBackColor = false;
            this.checkBoxDO1.MouseHover += new System.EventHandler(this.checkBoxDO1_MouseHover);
            // 
            // lbLed1
            // 
            this.lbLed1.BackColor = System.Drawing.Color.Transparent;
            this.lbLed1.BlinkInterval = 500;
            this.lbLed1.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.lbLed1.Label = "";
            this.lbLed1.LabelPosition = LBSoft.IndustrialCtrls.Leds.LBLed.LedLabelPosition.Bottom;
            this.lbLed1.LedColor = System.Drawing.Color.DodgerBlue;
            this.lbLed1.LedSize = new System.Drawing.SizeF(20F, 20F);
            this.lbLed1.Location = new System.Drawing.Point(702, 20);
            this.lbLed1.Name = "lbLed1";
            this.lbLed1.Renderer = null;
            this.lbLed1.Size = new System.Drawing.Size(56, 24);
            this.lbLed1.State = LBSoft.IndustrialCtrls.Leds.LBLed.LedState.Off;
            this.lbLed1.Style = LBSoft.IndustrialCtrls.Leds.LBLed.LedStyle.Circular;
            this.lbLed1.TabIndex = 43;
            this.lbLed1.Visible = false;
            // 
            // labelSettingsDI8
            // 
            this.labelSettingsDI8.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            this.labelSettingsDI8.Location = new System.Drawing.Point(39, 288);
            this.labelSettingsDI8.Name = "labelSettingsDI8";
            this.labelSettingsDI8.Size = new System.Drawing.Size(388, 35);
            this.labelSettingsDI8.TabIndex = 36;
            this.labelSettingsDI8.Text = "DI8";
            this.labelSettingsDI8.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelSettingsDI7
            // 
            this.labelSettingsDI7.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            this.labelSettingsDI7.Location = new System.Drawing.Point(39, 252);
            this.labelSettingsDI7.Name = "labelSettingsDI7";
            this.labelSettingsDI7.Size = new System.Drawing.Size(388, 35);
            this.labelSettingsDI7.TabIndex = 35;
            this.labelSettingsDI7.Text = "DI7";
            this.labelSettingsDI7.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelSettingsDI6
            // 
            this.labelSettingsDI6.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            this.labelSettingsDI6.Location = new System.Drawing.Point(39, 216);
            this.labelSettingsDI6.Name = "labelSettingsDI6";
            this.labelSettingsDI6.Size = new System.Drawing.Size(388, 35);
            this.labelSettingsDI6.TabIndex = 34;
            this.labelSettingsDI6.Text = "DI6";
            this.labelSettingsDI6.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelSettingsDI5
            // 
            this.labelSettingsDI5.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            this.labelSettingsDI5.Location = new System.Drawing.Point(39, 180);
            this.labelSettingsDI5.Name = "labelSettingsDI5";
            this.labelSettingsDI5.Size = new System.Drawing.Size(388, 35);
            this.labelSettingsDI5.TabIndex = 33;
            this.labelSettingsDI5.Text = "DI5";
            this.labelSettingsDI5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelSettingsDI4
            // 
            this.labelSettingsDI4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            this.labelSettingsDI4.Location = new System.Drawing.Point(39, 144);
            this.labelSettingsDI4.Name = "labelSettingsDI4";
            this.labelSettingsDI4.Size = new System.Drawing.Size(388, 35);
            this.labelSettingsDI4.TabIndex = 32;
            this.labelSettingsDI4.Text = "DI4";
            this.labelSettingsDI4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelSettingsDI3
            // 
            this.labelSettingsDI3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            this.labelSettingsDI3.Location = new System.Drawing.Point(39, 108);
            this.labelSettingsDI3.Name = "labelSettingsDI3";
            this.labelSettingsDI3.Size = new System.Drawing.Size(388, 35);
            this.labelSettingsDI3.TabIndex = 31;
            this.labelSettingsDI3.Text = "DI3";
            this.labelSettingsDI3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelSettingsDI2
            // 
            this.labelSettingsDI2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            this.labelSettingsDI2.Location = new System.Drawing.Point(39, 72);
            this.labelSettingsDI2.Name = "labelSettingsDI2";
            this.labelSettingsDI2.Size = new System.Drawing.Size(388, 35);
            this.labelSettingsDI2.TabIndex = 30;
            this.labelSettingsDI2.Text = "DI2";
            this.labelSettingsDI2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelSettingsDI1
            // 
            this.labelSettingsDI1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            this.labelSettingsDI1.Location = new System.Drawing.Point(39, 36);
            this.labelSettingsDI1.Name = "labelSettingsDI1";
            this.labelSettingsDI1.Size = new System.Drawing.Size(388, 35);
            this.labelSettingsDI1.TabIndex = 29;
            this.labelSettingsDI1.Text = "DI1";
            this.labelSettingsDI1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelSettingsEN
            // 
            this.labelSettingsEN.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            this.labelSettingsEN.Location = new System.Drawing.Point(39, 0);
            this.labelSettingsEN.Name = "labelSettingsEN";
            this.labelSettingsEN.Size = new System.Drawing.Size(388, 35);
            this.labelSettingsEN.TabIndex = 28;
            this.labelSettingsEN.Text = "EN";
            this.labelSettingsEN.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelSettingsDO2
            // 
            this.labelSettingsDO2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            this.labelSettingsDO2.Location = new System.Drawing.Point(39, 324);
            this.labelSettingsDO2.Name = "labelSettingsDO2";
            this.labelSettingsDO2.Size = new System.Drawing.Size(388, 35);
            this.labelSettingsDO2.TabIndex = 48;
            this.labelSettingsDO2.Text = "DO2";
            this.labelSettingsDO2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelSettingsDO1
            // 
            this.labelSettingsDO1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            this.labelSettingsDO1.Location = new System.Drawing.Point(39, 288);
            this.labelSettingsDO1.Name = "labelSettingsDO1";
            this.labelSettingsDO1.Size = new System.Drawing.Size(388, 35);
            this.labelSettingsDO1.TabIndex = 47;
            this.labelSettingsDO1.Text = "DO1";
            this.labelSettingsDO1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelSettingsR8
            // 
            this.labelSettingsR8.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            this.labelSettingsR8.Location = new System.Drawing.Point(39, 252);
            this.labelSettingsR8.Name = "labelSettingsR8";
            this.labelSettingsR8.Size = new System.Drawing.Size(388, 35);
            this.labelSettingsR8.TabIndex = 46;
            this.labelSettingsR8.Text = "R8";
            this.labelSettingsR8.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelSettingsR7
            // 
            this.labelSettingsR7.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            this.labelSettingsR7.Location = new System.Drawing.Point(39, 216);
            this.labelSettingsR7.Name = "labelSettingsR7";
            this.labelSettingsR7.Size = new System.Drawing.Size(388, 35);
            this.labelSettingsR7.TabIndex = 45;
            this.labelSettingsR7.Text = "R7";
            this.labelSettingsR7.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelSettingsR6
            // 
            this.labelSettingsR6.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            this.labelSettingsR6.Location = new System.Drawing.Point(39, 180);
            this.labelSettingsR6.Name = "labelSettingsR6";
            this.labelSettingsR6.Size = new System.Drawing.Size(388, 35);
            this.labelSettingsR6.TabIndex = 44;
            this.labelSettingsR6.Text = "R6";
            this.labelSettingsR6.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelSettingsR5
            // 
            this.labelSettingsR5.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            this.labelSettingsR5.Location = new System.Drawing.Point(39, 144);
            this.labelSettingsR5.Name = "labelSettingsR5";
            this.labelSettingsR5.Size = new System.Drawing.Size(388, 35);
            this.labelSettingsR5.TabIndex = 43;
            this.labelSettingsR5.Text = "R5";
            this.labelSettingsR5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelSettingsR4
            // 
            this.labelSettingsR4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            this.labelSettingsR4.Location = new System.Drawing.Point(39, 108);
            this.labelSettingsR4.Name = "labelSettingsR4";
            this.labelSettingsR4.Size = new System.Drawing.Size(388, 35);
            this.labelSettingsR4.TabIndex = 42;
            this.labelSettingsR4.Text = "R4";
            this.labelSettingsR4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelSettingsR3
            // 
            this.labelSettingsR3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            this.labelSettingsR3.Location = new System.Drawing.Point(39, 72);
            this.labelSettingsR3.Name = "labelSettingsR3";
            this.labelSettingsR3.Size = new System.Drawing.Size(388, 35);
            this.labelSettingsR3.TabIndex = 41;
            this.labelSettingsR3.Text = "R3";
            this.labelSettingsR3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelSettingsR2
            // 
            this.labelSettingsR2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            this.labelSettingsR2.Location = new System.Drawing.Point(39, 36);
            this.labelSettingsR2.Name = "labelSettingsR2";
            this.labelSettingsR2.Size = new System.Drawing.Size(388, 35);
            this.labelSettingsR2.TabIndex = 40;
            this.labelSettingsR2.Text = "R2";
            this.labelSettingsR2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelSettingsR1
            // 
            this.labelSettingsR1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            this.labelSettingsR1.Location = new System.Drawing.Point(39, 0);
            this.labelSettingsR1.Name = "labelSettingsR1";
            this.labelSettingsR1.Size = new System.Drawing.Size(388, 35);
            this.labelSettingsR1.TabIndex = 39;
            this.labelSettingsR1.Text = "R1";
            this.labelSettingsR1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // checkBoxDO10
            // 
            this.checkBoxDO10.Appearance = System.Windows.Forms.Appearance.Button;
            this.checkBoxDO10.AutoCheck = false;
            this.checkBoxDO10.BackColor = System.Drawing.Color.Transparent;
            this.checkBoxDO10.BackgroundImage = global::DRASATOR.DTMPumpDrive2Views.Properties.Resources.Button_Blank_Gray_icon;
            this.checkBoxDO10.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.checkBoxDO10.FlatAppearance.BorderColor = System.Drawing.Color.LightGray;
            this.checkBoxDO10.FlatAppearance.BorderSize = 0;
            this.checkBoxDO10.FlatAppearance.CheckedBackColor = System.Drawing.Color.LightGray;
            this.checkBoxDO10.FlatAppearance.MouseDownBackColor = System.Drawing.Color.LightGray;
            this.checkBoxDO10.FlatAppearance.MouseOverBackColor = System.Drawing.Color.LightGray;
            this.checkBoxDO10.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.checkBoxDO10.Font = new System.Drawing.Font("Arial Narrow", 6.5F, System.Drawing.FontStyle.Bold);
            this.checkBoxDO10.ForeColor = System.Drawing.SystemColors.InfoText;
            this.checkBoxDO10.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.checkBoxDO10.Location = new System.Drawing.Point(3, 327);
            this.checkBoxDO10.Name = "checkBoxDO10";
            this.checkBoxDO10.Size = new System.Drawing.Size(30, 30);
            this.checkBoxDO10.TabIndex = 38;
            this.checkBoxDO10.TabStop = false;
            this.checkBoxDO10.Text = "DO2";
            this.checkBoxDO10.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.checkBoxDO10.UseVisualStyleBackColor = false;
            this.checkBoxDO10.MouseHover += new System.EventHandler(this.checkBoxDO1_MouseHover);
            // 
            // checkBoxDO9
            // 
            this.checkBoxDO9.Appearance = System.Windows.Forms.Appearance.Button;
            this.checkBoxDO9.AutoCheck = false;
            this.checkBoxDO9.BackColor = System.Drawing.Color.Transparent;
            this.checkBoxDO9.BackgroundImage = global::DRASATOR.DTMPumpDrive2Views.Properties.Resources.Button_Blank_Gray_icon;
            this.checkBoxDO9.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.checkBoxDO9.FlatAppearance.BorderColor = System.Drawing.Color.LightGray;
            this.checkBoxDO9.FlatAppearance.BorderSize = 0;
            this.checkBoxDO9.FlatAppearance.CheckedBackColor = System.Drawing.Color.LightGray;
            this.checkBoxDO9.FlatAppearance.MouseDownBackColor = System.Drawing.Color.LightGray;
            this.checkBoxDO9.FlatAppearance.MouseOverBackColor = System.Drawing.Color.LightGray;
            this.checkBoxDO9.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.checkBoxDO9.Font = new System.Drawing.Font("Arial Narrow", 6.5F, System.Drawing.FontStyle.Bold);
            this.checkBoxDO9.ForeColor = System.Drawing.SystemColors.InfoText;
            this.checkBoxDO9.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.checkBoxDO9.Location = new System.Drawing.Point(3, 291);
            this.checkBoxDO9.Name = "checkBoxDO9";
            this.checkBoxDO9.Size = new System.Drawing.Size(30, 30);
            this.checkBoxDO9.TabIndex = 37;
            this.checkBoxDO9.TabStop = false;
            this.checkBoxDO9.Text = "DO1";
            this.checkBoxDO9.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.checkBoxDO9.UseVisualStyleBackColor = false;
            this.checkBoxDO9.MouseHover += new System.EventHandler(this.checkBoxDO1_MouseHover);
            // 
            // comboBoxDeviceInstances
            // 
            this.comboBoxDeviceInstances.BackColor = System.Drawing.Color.LightGray;
            this.comboBoxDeviceInstances.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxDeviceInstances.Font = new System.Drawing.Font("Microsoft Sans Serif", 16F);
            this.comboBoxDeviceInstances.FormattingEnabled = true;
            this.comboBoxDeviceInstances.Location = new System.Drawing.Point(18, 10);
            this.comboBoxDeviceInstances.Name = "comboBoxDeviceInstances";
            this.comboBoxDeviceInstances.Size = new System.Drawing.Size(515, 33);
            this.comboBoxDeviceInstances.TabIndex = 47;
            this.comboBoxDeviceInstances.SelectionChangeCommitted += new System.EventHandler(this.comboBoxDeviceInstances_SelectionChangeCommitted);
            // 
            // tabControlDigitalInputs
            // 
            this.tabControlDigitalInputs.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControlDigitalInputs.Controls.Add(this.tabPageDigitalInputs);
            this.tabControlDigitalInputs.Controls.Add(this.tabPageDigitalOutputs);
            this.tabControlDigitalInputs.Controls.Add(this.tabPageAnalogInputs);
            this.tabControlDigitalInputs.Controls.Add(this.tabPageAnalogOutputs);
            this.tabControlDigitalInputs.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            this.tabControlDigitalInputs.Location = new System.Drawing.Point(18, 60);
            this.tabControlDigitalInputs.Name = "tabControlDigitalInputs";
            this.tabControlDigitalInputs.SelectedIndex = 0;
            this.tabControlDigitalInputs.Size = new System.Drawing.Size(923, 430);
            this.tabControlDigitalInputs.TabIndex = 48;
            // 
            // tabPageDigitalInputs
            // 
            this.tabPageDigitalInputs.AutoScroll = true;
            this.tabPageDigitalInputs.BackColor = System.Drawing.Color.LightGray;
            this.tabPageDigitalInputs.Controls.Add(this.tableLayoutPanelDigitalInputs);
            this.tabPageDigitalInputs.Location = new System.Drawing.Point(4, 22);
            this.tabPageDigitalInputs.Name = "tabPageDigitalInputs";
            this.tabPageDigitalInputs.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageDigitalInputs.Size = new System.Drawing.Size(915, 404);
            this.tabPageDigitalInputs.TabIndex = 0;
            this.tabPageDigitalInputs.Text = "Digital Inputs";
            // 
            // tableLayoutPanelDigitalInputs
            // 
            this.tableLayoutPanelDigitalInputs.AutoSize = true;
            this.tableLayoutPanelDigitalInputs.ColumnCount = 2;
            this.tableLayoutPanelDigitalInputs.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanelDigitalInputs.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanelDigitalInputs.Controls.Add(this.labelSettingsDI8, 1, 8);
            this.tableLayoutPanelDigitalInputs.Controls.Add(this.checkBoxEN, 0, 0);
            this.tableLayoutPanelDigitalInputs.Controls.Add(this.labelSettingsDI7, 1, 7);
            this.tableLayoutPanelDigitalInputs.Controls.Add(this.checkBoxDI1, 0, 1);
            this.tableLayoutPanelDigitalInputs.Controls.Add(this.labelSettingsDI6, 1, 6);
            this.tableLayoutPanelDigitalInputs.Controls.Add(this.checkBoxDI2, 0, 2);
            this.tableLayoutPanelDigitalInputs.Controls.Add(this.labelSettingsDI5, 1, 5);
            this.tableLayoutPanelDigitalInputs.Controls.Add(this.checkBoxDI3, 0, 3);
            this.tableLayoutPanelDigitalInputs.Controls.Add(this.labelSettingsDI4, 1, 4);
            this.tableLayoutPanelDigitalInputs.Controls.Add(this.checkBoxDI4, 0, 4);
            this.tableLayoutPanelDigitalInputs.Controls.Add(this.labelSettingsDI3, 1, 3);
            this.tableLayoutPanelDigitalInputs.Controls.Add(this.checkBoxDI5, 0, 5);
            this.tableLayoutPanelDigitalInputs.Controls.Add(this.labelSettingsDI2, 1, 2);
            this.tableLayoutPanelDigitalInputs.Controls.Add(this.checkBoxDI6, 0, 6);
            this.tableLayoutPanelDigitalInputs.Controls.Add(this.labelSettingsDI1, 1, 1);
            this.tableLayoutPanelDigitalInputs.Controls.Add(this.checkBoxDI7, 0, 7);
            this.tableLayoutPanelDigitalInputs.Controls.Add(this.labelSettingsEN, 1, 0);
            this.tableLayoutPanelDigitalInputs.Controls.Add(this.checkBoxDI8, 0, 8);
            this.tableLayoutPanelDigitalInputs.Location = new System.Drawing.Point(20, 20);
            this.tableLayoutPanelDigitalInputs.Name = "tableLayoutPanelDigitalInputs";
            this.tableLayoutPanelDigitalInputs.RowCount = 9;
            this.tableLayoutPanelDigitalInputs.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanelDigitalInputs.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanelDigitalInputs.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanelDigitalInputs.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanelDigitalInputs.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanelDigitalInputs.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanelDigitalInputs.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanelDigitalInputs.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanelDigitalInputs.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanelDigitalInputs.Size = new System.Drawing.Size(589, 347);
            this.tableLayoutPanelDigitalInputs.TabIndex = 0;
            // 
            // tabPageDigitalOutputs
            // 
            this.tabPageDigitalOutputs.AutoScroll = true;
            this.tabPageDigitalOutputs.BackColor = System.Drawing.Color.LightGray;
            this.tabPageDigitalOutputs.Controls.Add(this.tableLayoutPanelDigitalOutputs);
            this.tabPageDigitalOutputs.Location = new System.Drawing.Point(4, 22);
            this.tabPageDigitalOutputs.Name = "tabPageDigitalOutputs";
            this.tabPageDigitalOutputs.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageDigitalOutputs.Size = new System.Drawing.Size(915, 404);
            this.tabPageDigitalOutputs.TabIndex = 1;
            this.tabPageDigitalOutputs.Text = "Digital Outputs";
            // 
            // tableLayoutPanelDigitalOutputs
            // 
            this.tableLayoutPanelDigitalOutputs.ColumnCount = 2;
            this.tableLayoutPanelDigitalOutputs.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanelDigitalOutputs.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanelDigitalOutputs.Controls.Add(this.labelSettingsDO2, 1, 9);
            this.tableLayoutPanelDigitalOutputs.Controls.Add(this.checkBoxDO1, 0, 0);
            this.tableLayoutPanelDigitalOutputs.Controls.Add(this.labelSettingsDO1, 1, 8);
            this.tableLayoutPanelDigitalOutputs.Controls.Add(this.labelSettingsR1, 1, 0);
            this.tableLayoutPanelDigitalOutputs.Controls.Add(this.labelSettingsR8, 1, 7);
            this.tableLayoutPanelDigitalOutputs.Controls.Add(this.checkBoxDO2, 0, 1);
            this.tableLayoutPanelDigitalOutputs.Controls.Add(this.labelSettingsR7, 1, 6);
            this.tableLayoutPanelDigitalOutputs.Controls.Add(this.checkBoxDO3, 0, 2);
            this.tableLayoutPanelDigitalOutputs.Controls.Add(this.labelSettingsR6, 1, 5);
            this.tableLayoutPanelDigitalOutputs.Controls.Add(this.checkBoxDO4, 0, 3);
            this.tableLayoutPanelDigitalOutputs.Controls.Add(this.labelSettingsR5, 1, 4);
            this.tableLayoutPanelDigitalOutputs.Controls.Add(this.checkBoxDO5, 0, 4);
            this.tableLayoutPanelDigitalOutputs.Controls.Add(this.labelSettingsR4, 1, 3);
            this.tableLayoutPanelDigitalOutputs.Controls.Add(this.checkBoxDO6, 0, 5);
            this.tableLayoutPanelDigitalOutputs.Controls.Add(this.labelSettingsR3, 1, 2);
            this.tableLayoutPanelDigitalOutputs.Controls.Add(this.checkBoxDO7, 0, 6);
            this.tableLayoutPanelDigitalOutputs.Controls.Add(this.labelSettingsR2, 1, 1);
            this.tableLayoutPanelDigitalOutputs.Controls.Add(this.checkBoxDO8, 0, 7);
            this.tableLayoutPanelDigitalOutputs.Controls.Add(this.checkBoxDO10, 0, 9);
            this.tableLayoutPanelDigitalOutputs.Controls.Add(this.checkBoxDO9, 0, 8);
            this.tableLayoutPanelDigitalOutputs.Location = new System.Drawing.Point(20, 20);
            this.tableLayoutPanelDigitalOutputs.Name = "tableLayoutPanelDigitalOutputs";
            this.tableLayoutPanelDigitalOutputs.RowCount = 10;
            this.tableLayoutPanelDigitalOutputs.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanelDigitalOutputs.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanelDigitalOutputs.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanelDigitalOutputs.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanelDigitalOutputs.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanelDigitalOutputs.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanelDigitalOutputs.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanelDigitalOutputs.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanelDigitalOutputs.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanelDigitalOutputs.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanelDigitalOutputs.Size = new System.Drawing.Size(574, 364);
            this.tableLayoutPanelDigitalOutputs.TabIndex = 0;
            // 
            // tabPageAnalogInputs
            // 
            this.tabPageAnalogInputs.BackColor = System.Drawing.Color.LightGray;
            this.tabPageAnalogInputs.Controls.Add(this.listViewIO);
            this.tabPageAnalogInputs.Controls.Add(this.tableLayoutPanelAnalogInputs);
            this.tabPageAnalogInputs.Location = new System.Drawing.Point(4, 22);
            this.tabPageAnalogInputs.Name = "tabPageAnalogInputs";
            this.tabPageAnalogInputs.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageAnalogInputs.Size = new System.Drawing.Size(915, 404);
            this.tabPageAnalogInputs.TabIndex = 2;
            this.tabPageAnalogInputs.Text = "Analog Inputs";
            // 
            // listViewIO
            // 
            this.listViewIO.Alignment = System.Windows.Forms.ListViewAlignment.Left;
            this.listViewIO.BackColor = System.Drawing.Color.White;
            this.listViewIO.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderMenuNumber,
            this.columnHeaderLabel,
            this.columnHeaderValue,
            this.columnHeaderUnit});
            this.listViewIO.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.listViewIO.GridLines = true;
            this.listViewIO.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.listViewIO.Items.AddRange(new System.Windows.Forms.ListViewItem[] {
            listViewItem1});
            this.listViewIO.Location = new System.Drawing.Point(22, 435);
            this.listViewIO.Name = "listViewIO";
            this.listViewIO.Size = new System.Drawing.Size(670, 108);
            this.listViewIO.TabIndex = 47;
            this.listViewIO.UseCompatibleStateImageBehavior = false;
            this.listViewIO.View = System.Windows.Forms.View.Details;
            this.listViewIO.Visible = false;
            // 
            // columnHeaderMenuNumber
            // 
            this.columnHeaderMenuNumber.Text = "Menu";
            this.columnHeaderMenuNumber.Width = 124;
            // 
            // columnHeaderLabel
            // 
            this.columnHeaderLabel.Text = "Name";
            this.columnHeaderLabel.Width = 346;
            // 
            // columnHeaderValue
            // 
            this.columnHeaderValue.Text = "Value";
            this.columnHeaderValue.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.columnHeaderValue.Width = 120;
            // 
            // columnHeaderUnit
            // 
            this.columnHeaderUnit.Text = "Unit";
            this.columnHeaderUnit.Width = 67;
            // 
            // tableLayoutPanelAnalogInputs
            // 
            this.tableLayoutPanelAnalogInputs.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanelAnalogInputs.AutoScroll = true;
            this.tableLayoutPanelAnalogInputs.BackColor = System.Drawing.Color.LightGray;
            this.tableLayoutPanelAnalogInputs.ColumnCount = 2;
            this.tableLayoutPanelAnalogInputs.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanelAnalogInputs.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanelAnalogInputs.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            this.tableLayoutPanelAnalogInputs.Location = new System.Drawing.Point(20, 20);
            this.tableLayoutPanelAnalogInputs.Name = "tableLayoutPanelAnalogInputs";
            this.tableLayoutPanelAnalogInputs.RowCount = 3;
            this.tableLayoutPanelAnalogInputs.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanelAnalogInputs.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanelAnalogInputs.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanelAnalogInputs.Size = new System.Drawing.Size(889, 378);
            this.tableLayoutPanelAnalogInputs.TabIndex = 0;
            // 
            // tabPageAnalogOutputs
            // 
            this.tabPageAnalogOutputs.AutoScroll = true;
            this.tabPageAnalogOutputs.BackColor = System.Drawing.Color.LightGray;
            this.tabPageAnalogOutputs.Controls.Add(this.tableLayoutPanelAnalogOutputs);
            this.tabPageAnalogOutputs.Location = new System.Drawing.Point(4, 22);
            this.tabPageAnalogOutputs.Name = "tabPageAnalogOutputs";
            this.tabPageAnalogOutputs.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageAnalogOutputs.Size = new System.Drawing.Size(915, 404);
            this.tabPageAnalogOutputs.TabIndex = 3;
            this.tabPageAnalogOutputs.Text = "Analog Outputs";
            // 
            // tableLayoutPanelAnalogOutputs
            // 
            this.tableLayoutPanelAnalogOutputs.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanelAnalogOutputs.AutoScroll = true;
            this.tableLayoutPanelAnalogOutputs.ColumnCount = 2;
            this.tableLayoutPanelAnalogOutputs.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanelAnalogOutputs.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanelAnalogOutputs.Location = new System.Drawing.Point(20, 20);
            this.tableLayoutPanelAnalogOutputs.Name = "tableLayoutPanelAnalogOutputs";
            this.tableLayoutPanelAnalogOutputs.RowCount = 3;
            this.tableLayoutPanelAnalogOutputs.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanelAnalogOutputs.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanelAnalogOutputs.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanelAnalogOutputs.Size = new System.Drawing.Size(886, 381);
            this.tableLayoutPanelAnalogOutputs.TabIndex = 1;
            this.tableLayoutPanelAnalogOutputs.Paint += new System.Windows.Forms.PaintEventHandler(this.tableLayoutPanelAnalogOutputs_Paint);
            // 
            // timerCyclicUpdate
            // 
            this.timerCyclicUpdate.Interval = 300;
            this.timerCyclicUpdate.Tick += new System.EventHandler(this.timerCyclicUpdate_Tick);
            // 
            // buttonStartUpload
            // 
            this.buttonStartUpload.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(173)))), ((int)(((byte)(178)))), ((int)(((byte)(181)))));
            this.buttonStartUpload.FlatAppearance.BorderSize = 2;
            this.buttonStartUpload.Location = new System.Drawing.Point(550, 10);
            this.buttonStartUpload.Name = "buttonStartUpload";
            this.buttonStartUpload.Size = new System.Drawing.Size(95, 34);
            this.buttonStartUpload.TabIndex = 49;
            this.buttonStartUpload.Text = "Start";
            this.buttonStartUpload.UseVisualStyleBackColor = true;
            this.buttonStartUpload.Click += new System.EventHandler(this.buttonStartUpload_Click);
            // 
            // DTMIOView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.BackColor = System.Drawing.Color.LightGray;
            this.Controls.Add(this.buttonStartUpload);
            this.Controls.Add(this.tabControlDigitalInputs);
            this.Controls.Add(this.comboBoxDeviceInstances);
            this.Controls.Add(this.lbLed1);
            this.DoubleBuffered = true;
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            this.Name = "DTMIOView";
            this.Size = new System.Drawing.Size(957, 507);
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.DTMIOView_KeyUp);
            this.tabControlDigitalInputs.ResumeLayout(false);
            this.tabPageDigitalInputs.ResumeLayout(false);
            this.tabPageDigitalInputs.PerformLayout();
            this.tableLayoutPanelDigitalInputs.ResumeLayout(false);
            this.tabPageDigitalOutputs.ResumeLayout(false);
            this.tableLayoutPanelDigitalOutputs.ResumeLayout(false);
            this.tabPageAnalogInputs.ResumeLayout(false);
            this.tabPageAnalogOutputs.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        /// <summary>
        /// This container is created in InitializeComponent and disposed in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.CheckBox checkBoxDI8;
        private System.Windows.Forms.CheckBox checkBoxEN;
        private System.Windows.Forms.CheckBox checkBoxDI7;
        private System.Windows.Forms.CheckBox checkBoxDI6;
        private System.Windows.Forms.CheckBox checkBoxDI5;
        private System.Windows.Forms.CheckBox checkBoxDI4;
        private System.Windows.Forms.CheckBox checkBoxDI3;
        private System.Windows.Forms.CheckBox checkBoxDI2;
        private System.Windows.Forms.CheckBox checkBoxDI1;
        private System.Windows.Forms.CheckBox checkBoxDO8;
        private System.Windows.Forms.CheckBox checkBoxDO7;
        private System.Windows.Forms.CheckBox checkBoxDO6;
        private System.Windows.Forms.CheckBox checkBoxDO5;
        private System.Windows.Forms.CheckBox checkBoxDO4;
        private System.Windows.Forms.CheckBox checkBoxDO3;
        private System.Windows.Forms.CheckBox checkBoxDO2;
        private System.Windows.Forms.CheckBox checkBoxDO1;
        /// <summary>
        /// The LED stays hidden (Visible = false in the designer) even though the handlers switch
        /// it on and off.
        /// </summary>
        private LBSoft.IndustrialCtrls.Leds.LBLed lbLed1;
        private System.Windows.Forms.CheckBox checkBoxDO10;
        private System.Windows.Forms.CheckBox checkBoxDO9;
        /// <summary>
        /// Each item is a device description object added in InitDtm2.
        /// </summary>
        private System.Windows.Forms.ComboBox comboBoxDeviceInstances;
        private System.Windows.Forms.Label labelSettingsDI8;
        private System.Windows.Forms.Label labelSettingsDI7;
        private System.Windows.Forms.Label labelSettingsDI6;
        private System.Windows.Forms.Label labelSettingsDI5;
        private System.Windows.Forms.Label labelSettingsDI4;
        private System.Windows.Forms.Label labelSettingsDI3;
        private System.Windows.Forms.Label labelSettingsDI2;
        private System.Windows.Forms.Label labelSettingsDI1;
        private System.Windows.Forms.Label labelSettingsEN;
        private System.Windows.Forms.Label labelSettingsR4;
        private System.Windows.Forms.Label labelSettingsR3;
        private System.Windows.Forms.Label labelSettingsR2;
        private System.Windows.Forms.Label labelSettingsR1;
        private System.Windows.Forms.Label labelSettingsR5;
        private System.Windows.Forms.Label labelSettingsDO2;
        private System.Windows.Forms.Label labelSettingsDO1;
        private System.Windows.Forms.Label labelSettingsR8;
        private System.Windows.Forms.Label labelSettingsR7;
        private System.Windows.Forms.Label labelSettingsR6;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanelDigitalInputs;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanelAnalogInputs;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanelDigitalOutputs;
        /// <summary>
        /// Despite its name this tab control holds all four tab pages.
        /// </summary>
        public System.Windows.Forms.TabControl tabControlDigitalInputs;
        public System.Windows.Forms.TabPage tabPageDigitalOutputs;
        public System.Windows.Forms.TabPage tabPageDigitalInputs;
        public System.Windows.Forms.TabPage tabPageAnalogInputs;
        public System.Windows.Forms.TabPage tabPageAnalogOutputs;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanelAnalogOutputs;
        /// <summary>
        /// The list view is hidden in the designer and emptied in InitDtm2.
        /// </summary>
        private System.Windows.Forms.ListView listViewIO;
        private System.Windows.Forms.ColumnHeader columnHeaderMenuNumber;
        private System.Windows.Forms.ColumnHeader columnHeaderLabel;
        private System.Windows.Forms.ColumnHeader columnHeaderValue;
        private System.Windows.Forms.ColumnHeader columnHeaderUnit;
        /// <summary>
        /// The Interval of 300 ms set in InitializeComponent sets the delay between a finished
        /// upload and its refresh.
        /// </summary>
        public System.Windows.Forms.Timer timerCyclicUpdate;
        private System.Windows.Forms.ToolTip toolTipIOView;
        private System.Windows.Forms.Button buttonStartUpload;

        /// <summary>
        /// These are the delegate signatures for the Invoke calls in StartTimerIOUpdate, UpdateIO
        /// and timerCyclicUpdate_Tick.
        /// </summary>
        public delegate void SimpleVoidFunction();
        /// <summary>
        /// This matches the EventHandler signature, so timerCyclicUpdate_Tick can pass itself to
        /// Invoke.
        /// </summary>
        public delegate void timer_Tick(object sender, EventArgs e);
    }
}
