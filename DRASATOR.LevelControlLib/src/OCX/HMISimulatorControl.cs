/*
 * Presents a Windows Forms view of a device's operator panel and drives it from a simulator
 * reached through HMIWrapper.Instance. The panel has four clickable keys, three traffic-light
 * lamps, a critical-level lamp, two pump lamps and a text display. Offline, the simulator is
 * initialised with a binary and a library from the newest firmware archive and started at once;
 * online, all parameters are first uploaded from the device and pushed into the simulator, and
 * only then is it started. The simulator calls back with changed parameters, display text and
 * failure queries; changed parameters go into the instance data set and, online, are queued for
 * download. Online, a repeating timer polls the device for lamp states and numeral-value
 * parameters, and the GUID string fields tell the one shared completion handler which upload or
 * download has finished.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Resources;
using System.Runtime.InteropServices;
using System.Threading;
using System.Timers;
using System.Windows.Forms;
using DRASATOR.LevelControlLib.OCX.HMISimulator.HMIWrapper;
using System.Reflection;
using System.IO;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.FDT;

namespace DRASATOR.LevelControlLib.OCX
{
    /// <summary>
    /// The business object behind it (DTM as DTMBO) supplies the kernel, the parameter managers and
    /// the firmware settings used throughout.
    /// </summary>
    public class HMISimulatorControl : DTMPO
    {
        /// <summary>
        /// Resolves the embedded bitmaps by name, for example "HMIView.bmp", for panel backgrounds
        /// and lamp images.
        /// </summary>
        private ResourceManager mBitmapResourceManager;
        private Panel mPanelHMIView;
        private Panel mPanelESC;
        private Panel mPanelUP;
        private Panel mPanelDOWN;
        private Panel mPanelOK;
        private Panel mPanelLedRed;
        private Panel mPanelLedYellow;
        private Panel mPanelLedGreen;
        private Panel mPanelCriticalLevelStatus;
        private Panel mPanelPump1Status;
        private Panel mPanelPump2Status;
        /// <summary>
        /// Text display of the simulated panel; its text is replaced whenever the simulator reports
        /// new display content.
        /// </summary>
        private Label mHMIDisplay;
        //reference values for the display position
        private const int mRefPointXOfButtonPanels = 140;
        /// <summary>
        /// Top edge of the ESC and OK keys; ESC starts at x 140 and the other keys follow to its
        /// right.
        /// </summary>
        private const int mRefPointYOfButtonPanels = 261;
        /// <summary>
        /// Left edge and top of the red lamp; yellow and green sit below it in the same column.
        /// </summary>
        private const int mRefPointXOfErrorLedPanels = 86;
        private const int mRefPointYOfErrorLedPanels = 150;
        /// <summary>
        /// Vertical step between lamps: red at y 150, yellow at 177, green at 204.
        /// </summary>
        private const int mDisplacementYOfLedPanels = 27;
        /// <summary>
        /// The critical-level lamp sits at (285, 362).
        /// </summary>
        private const int mRefPointXPumpStatus1Panel = 285;
        private const int mRefPointYPumpStatus1Panel = 362;
        /// <summary>
        /// Pump 1's lamp sits at (194, 488); pump 2 reuses the critical-level x with this y, giving
        /// (285, 488).
        /// </summary>
        private const int mRefPointXPumpStatus2Panel = 194;
        private const int mRefPointYPumpStatus2Panel = 488;
        /// <summary>
        /// Top-left corner of the display label, which is 208 by 104 pixels.
        /// </summary>
        private const int mRefPointXDisplayLabel = 160;
        private const int mRefPointYDisplayLabel = 137;

        #region members
        private DTMBO mBo;
        private Parameter.Manager mManager;
        private Parameter.OnlineManager mOnlineManager;
        private ParameterDataSet mInstanceDataSet;
        /// <summary>
        /// Its only work is posting StartHMISimulator to the UI thread; it is started from the Load
        /// handler and aborted on release.
        /// </summary>
        private Thread HMISimulatorThread;
        /// <summary>
        /// Scratch holder for the bitmap chosen by the lamp setters; if it is still null after a
        /// setter's switch, the setter changes no image.
        /// </summary>
        private Bitmap mResourceBitmap;
        /// <summary>
        /// Debounces keyboard input: set after a key is sent on release and cleared by the next
        /// KeyDown of Escape, Return, Up or Down. One press therefore sends at most one key.
        /// </summary>
        private bool mKeyIsSend;
        /// <summary>
        /// Online polling timer at 8000 ms; SimulationLoop does its work only on every second tick.
        /// </summary>
        private System.Timers.Timer mTimerSimulationLoop;
        /// <summary>
        /// Blink timers toggle a pump lamp's visibility every 600 ms, so a full hidden-and-shown
        /// cycle takes 1200 ms.
        /// </summary>
        private System.Timers.Timer mTimerBlinkStatePump1;
        private System.Timers.Timer mTimerBlinkStatePump2;
        /// <summary>
        /// Parameters flagged NumeralValue in the instance data set, collected once in OnInit;
        /// these are the ones the polling loop refreshes.
        /// </summary>
        private ArrayList mNumeralValueParameters;
        /// <summary>
        /// Download queue of parameters the simulator changed while online; it holds each parameter
        /// once and is emptied each time a download begins.
        /// </summary>
        private ArrayList mDownLoadParameter;
        /// <summary>
        /// Alternates between 0 and 1 on every polling tick; work runs when it is 0.
        /// </summary>
        private int mTimerTick;
        /// <summary>
        /// Blink phase per pump: 0 means the next tick hides the lamp, 1 means it shows it.
        /// </summary>
        private int mPump1BlinkStateTimerTick;
        private int mPump2BlinkStateTimerTick;
        /// <summary>
        /// Each GUID field is empty while its operation is idle and holds the id of the running
        /// upload or download otherwise. OnOnlineManager_UploadFinished compares it with the
        /// finished operation's Uuid and clears it.
        /// </summary>
        private string mUploadAllParameterGuid = string.Empty;
        private string mUploadNumValParameterGuid = string.Empty;
        private string mDownloadParameterGuid = string.Empty;
        /// <summary>
        /// Failures listed as active by the last error-free device response. Instance_GetFailures
        /// answers the simulator from this list, which starts empty.
        /// </summary>
        private List<Ixmetia.ProtocolContract.Failure> mActiveFailures = new List<Ixmetia.ProtocolContract.Failure>();
        /// <summary>
        /// Full paths of the simulator binary and library, resolved in OnInit and passed to
        /// HMIWrapper.Instance.Init.
        /// </summary>
        private string mBinFile = string.Empty;
        private string mDllFile = string.Empty;
        #endregion

        /// <summary>
        /// Creates the control, the simulator thread and the timers
        /// </summary>
        public HMISimulatorControl()
        {
            // InitializeComponent runs first so the Load, KeyUp and KeyDown handlers are attached
            // before the control is shown.
            InitializeComponent();
            mBitmapResourceManager = new ResourceManager("DRASATOR.LevelControlLib.OCX.HMISimulator.SimulatorBitmaps", Assembly.GetExecutingAssembly());
            // The thread is only created here; OnHMISimulator_Load starts it.
            HMISimulatorThread = new Thread(new ThreadStart(StartHMISimulator));

            // A System.Timers.Timer is created disabled and raises Elapsed on a thread-pool
            // thread. That is why every Elapsed handler below uses BeginInvoke before it touches a
            // control.
            mTimerSimulationLoop = new System.Timers.Timer();
            mTimerSimulationLoop.Elapsed += new System.Timers.ElapsedEventHandler(this.OnTimerSimulationLoop_Elapsed);
            // Combined with the 0/1 alternation in SimulationLoop, device polling happens once
            // every 16 seconds.
            mTimerSimulationLoop.Interval = 8000;

            mTimerBlinkStatePump1 = new System.Timers.Timer();
            mTimerBlinkStatePump1.Elapsed += new System.Timers.ElapsedEventHandler(this.OnTimerBlinkStatePump1_Elapsed);
            mTimerBlinkStatePump1.Interval = 600;

            mTimerBlinkStatePump2 = new System.Timers.Timer();
            mTimerBlinkStatePump2.Elapsed += new System.Timers.ElapsedEventHandler(this.OnTimerBlinkStatePump2_Elapsed);
            mTimerBlinkStatePump2.Interval = 600;
        }
        /// <summary>
        /// Binds the control to its DTM: it resolves the managers and data set, subscribes to
        /// completion and state events, builds and places the panels, collects the numeral-value
        /// parameters and resolves the firmware files.
        /// </summary>
        protected override void OnInit(int functionId)
        {
            // The DTM must be a DTMBO; these casts use 'as', so any other type turns into a
            // NullReferenceException on the following line.
            mBo = DTM as DTMBO;
            Ixmetia.DTMKit.DeviceDescription.Parameters parameters = mBo.Kernel.Parameters as Ixmetia.DTMKit.DeviceDescription.Parameters;
            mManager = parameters.Manager as LevelControlLib.Parameter.Manager;
            mInstanceDataSet = mManager.InstanceDataSet;
            mOnlineManager = parameters.OnlineManager as LevelControlLib.Parameter.OnlineManager;
            //register event handler
            mOnlineManager.UpDownloadFinishedEvent += new Ixmetia.DTMKit.DeviceDescription.OnlineManager.UpDownloadFinishedDelegate(OnOnlineManager_UploadFinished);
            // Kernel state changes start or stop polling and reset the lamps in
            // On_DTMStateChanged.
            mBo.Kernel.DTMStateChanged += new Ixmetia.DTMKit.Engine.DTMStateChangedDelegate(On_DTMStateChanged);

            // The panels must exist before InitPanelImages sizes and places them.
            GreatePanels();
            InitPanelImages();
            mNumeralValueParameters = GetAllNumeralValueParameters();
            mDownLoadParameter = new ArrayList();
            // The bin path is resolved before the dll path; if the bin lookup throws, the
            // exception leaves OnInit and mDllFile stays empty.
            mBinFile = GetLatestSimulationBinFile();
            mDllFile = GetLatestSimulationDllFile();
        }
        /// <summary>
        /// Stops the start thread, the timers and the simulator, then detaches every handler this
        /// control attached to its timers, panels, kernel, online manager and the simulator
        /// wrapper.
        /// </summary>
        protected override void OnPrepareToRelease()
        {
            HMISimulatorThread.Abort();
            mTimerSimulationLoop.Stop();
            mTimerBlinkStatePump1.Stop();
            mTimerBlinkStatePump2.Stop();
            // The simulator is closed before its callbacks are unhooked below.
            HMIWrapper.Instance.Close();

            // Removing a handler with a new delegate instance works because delegates are equal
            // when they wrap the same method on the same target.
            mTimerSimulationLoop.Elapsed -= new System.Timers.ElapsedEventHandler(this.OnTimerSimulationLoop_Elapsed);
            mTimerBlinkStatePump1.Elapsed -= new System.Timers.ElapsedEventHandler(this.OnTimerBlinkStatePump1_Elapsed);
            mTimerBlinkStatePump2.Elapsed -= new System.Timers.ElapsedEventHandler(this.OnTimerBlinkStatePump2_Elapsed);
            mOnlineManager.UpDownloadFinishedEvent -= new Ixmetia.DTMKit.DeviceDescription.OnlineManager.UpDownloadFinishedDelegate(OnOnlineManager_UploadFinished);
            mBo.Kernel.DTMStateChanged -= new Ixmetia.DTMKit.Engine.DTMStateChangedDelegate(On_DTMStateChanged);
            mPanelHMIView.MouseDown -= new System.Windows.Forms.MouseEventHandler(this.OnPanelHMIView_MouseDown);
            mPanelESC.Click -= new System.EventHandler(this.OnPanelESC_Click);
            mPanelUP.Click -= new System.EventHandler(this.OnPanelUP_Click);
            mPanelDOWN.Click -= new System.EventHandler(this.OnPanelDOWN_Click);
            mPanelOK.Click -= new System.EventHandler(this.OnPanelOK_Click);
            this.Load -= new System.EventHandler(this.OnHMISimulator_Load);
            this.KeyUp -= new System.Windows.Forms.KeyEventHandler(this.OnHMISimulator_KeyUp);
            this.KeyDown -= new System.Windows.Forms.KeyEventHandler(this.OnHMISimulator_KeyDown);

            // These handlers were attached either in StartHMISimulator (offline) or in
            // UpdateAllParameters (online).
            HMIWrapper.Instance.ParameterChanged -= new CallBackParameterChanged(Instance_ParameterChanged);
            HMIWrapper.Instance.DislayTextChanged -= new CallBackGetDisplayText(Instance_DislayTextChanged);
            HMIWrapper.Instance.GetFailures -= new CallBackGetFailures(Instance_GetFailures);
            HMIWrapper.Instance.AckFailures -= new CallBackAckFailures(Instance_AckFailures);
        }

        public override void PrepareToReleaseDTM2()
        {
            // The public release entry runs the same teardown as OnPrepareToRelease.
            OnPrepareToRelease();
        }

        /// <summary>
        /// Infrastructure method
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The components container is released only on explicit disposal, before the base
            // class disposes.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Creates the view panel with its key panels, lamp panels and display label, attaches the
        /// mouse and click handlers, and nests every child inside the view panel, which is then
        /// added to the control. Sizes, positions and images are assigned later in InitPanelImages.
        /// </summary>
        private void GreatePanels()
        {
            mPanelHMIView = new Panel();
            mPanelHMIView.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnPanelHMIView_MouseDown);

            mPanelESC = new Panel();
            mPanelESC.Cursor = Cursors.Hand;
            mPanelESC.Click += new System.EventHandler(this.OnPanelESC_Click);

            mPanelUP = new Panel();
            mPanelUP.Cursor = Cursors.Hand;
            mPanelUP.Click += new System.EventHandler(this.OnPanelUP_Click);

            mPanelDOWN = new Panel();
            mPanelDOWN.Cursor = Cursors.Hand;
            mPanelDOWN.Click += new System.EventHandler(this.OnPanelDOWN_Click);

            mPanelOK = new Panel();
            mPanelOK.Cursor = Cursors.Hand;
            mPanelOK.Click += new System.EventHandler(this.OnPanelOK_Click);

            mPanelLedRed = new Panel();
            mPanelLedYellow = new Panel();
            mPanelLedGreen = new Panel();

            mPanelCriticalLevelStatus = new Panel();
            mPanelPump1Status = new Panel();
            mPanelPump2Status = new Panel();

            mHMIDisplay = new Label();

            // Layout is suspended while the children are added, so the control lays itself out
            // once at the end.
            this.mPanelHMIView.SuspendLayout();
            this.SuspendLayout();

            this.mPanelHMIView.Controls.Add(this.mPanelOK);
            this.mPanelHMIView.Controls.Add(this.mPanelDOWN);
            this.mPanelHMIView.Controls.Add(this.mPanelUP);
            this.mPanelHMIView.Controls.Add(this.mPanelESC);
            this.mPanelHMIView.Controls.Add(this.mPanelLedRed);
            this.mPanelHMIView.Controls.Add(this.mPanelLedYellow);
            this.mPanelHMIView.Controls.Add(this.mPanelLedGreen);
            this.mPanelHMIView.Controls.Add(this.mPanelCriticalLevelStatus);
            this.mPanelHMIView.Controls.Add(this.mPanelPump1Status);
            this.mPanelHMIView.Controls.Add(this.mPanelPump2Status);
            this.mPanelHMIView.Controls.Add(this.mHMIDisplay);
            this.Controls.Add(this.mPanelHMIView);

            this.mPanelHMIView.ResumeLayout(false);
            this.mPanelHMIView.PerformLayout();
            this.ResumeLayout(false);
        }
        private void InitPanelImages()
        {
            // Running x offset for the key row: each key starts where the previous key's bitmap
            // ends.
            int DisplacementX = 0;
            Bitmap bmp = GetResourceImage("HMIView.bmp");
            mPanelHMIView.Size = bmp.Size;
            mPanelHMIView.Location = new Point(0, 0);
            mPanelHMIView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            mPanelHMIView.BackgroundImage = bmp;

            bmp = GetResourceImage("ESC.bmp");
            mPanelESC.Size = bmp.Size;
            mPanelESC.Location = new Point(mRefPointXOfButtonPanels, mRefPointYOfButtonPanels);
            mPanelESC.BackgroundImage = bmp;
            // Example: if ESC.bmp is 40 pixels wide, UP starts at x 180; if UP is also 40 wide,
            // DOWN starts at x 220.
            DisplacementX += bmp.Width;

            bmp = GetResourceImage("UP.bmp");
            mPanelUP.Size = bmp.Size;
            // UP and DOWN use y 260, one pixel above the 261 used by ESC and OK.
            mPanelUP.Location = new Point(mRefPointXOfButtonPanels + DisplacementX, 260);
            mPanelUP.BackgroundImage = bmp;
            DisplacementX += bmp.Width;

            bmp = GetResourceImage("DOWN.bmp");
            mPanelDOWN.Size = bmp.Size;
            mPanelDOWN.Location = new Point(mRefPointXOfButtonPanels + DisplacementX, 260);
            mPanelDOWN.BackgroundImage = bmp;
            DisplacementX += bmp.Width;

            bmp = GetResourceImage("OK.bmp");
            mPanelOK.Size = bmp.Size;
            mPanelOK.Location = new Point(mRefPointXOfButtonPanels + DisplacementX, mRefPointYOfButtonPanels);
            mPanelOK.BackgroundImage = bmp;

            bmp = GetResourceImage("LedRed.bmp");
            mPanelLedRed.Size = bmp.Size;
            // Lamps start hidden; the lamp setters reveal them from device responses.
            mPanelLedRed.Visible = false;
            mPanelLedRed.Location = new Point(mRefPointXOfErrorLedPanels, mRefPointYOfErrorLedPanels);
            mPanelLedRed.BackgroundImage = bmp;

            bmp = GetResourceImage("LedYellow.bmp");
            mPanelLedYellow.Size = bmp.Size;
            mPanelLedYellow.Visible = false;
            mPanelLedYellow.Location = new Point(mRefPointXOfErrorLedPanels, mRefPointYOfErrorLedPanels + mDisplacementYOfLedPanels);
            mPanelLedYellow.BackgroundImage = bmp;

            bmp = GetResourceImage("LedGreen.bmp");
            mPanelLedGreen.Size = bmp.Size;
            mPanelLedGreen.Visible = false;
            mPanelLedGreen.Location = new Point(mRefPointXOfErrorLedPanels, mRefPointYOfErrorLedPanels + (mDisplacementYOfLedPanels * 2));
            mPanelLedGreen.BackgroundImage = bmp;

            bmp = GetResourceImage("PumpStatus1Green.bmp");
            // Only the size comes from this bitmap; SetCriticalLevelLedStatus assigns the image.
            mPanelCriticalLevelStatus.Size = bmp.Size;
            mPanelCriticalLevelStatus.Visible = false;
            mPanelCriticalLevelStatus.Location = new Point(mRefPointXPumpStatus1Panel, mRefPointYPumpStatus1Panel);

            // Both pump panels take their size from this bitmap; SetPump1LedStatus and
            // SetPump2LedStatus assign their images later.
            bmp = GetResourceImage("PumpStatus2Green.bmp");
            mPanelPump1Status.Size = bmp.Size;
            mPanelPump1Status.Visible = false;
            mPanelPump1Status.Location = new Point(mRefPointXPumpStatus2Panel, mRefPointYPumpStatus2Panel);

            mPanelPump2Status.Size = bmp.Size;
            mPanelPump2Status.Visible = false;
            mPanelPump2Status.Location = new Point(mRefPointXPumpStatus1Panel, mRefPointYPumpStatus2Panel);

            mHMIDisplay.BackColor = SystemColors.ControlText;
            mHMIDisplay.ForeColor = System.Drawing.Color.Red;
            // Uses a 42-point font in a label of 208 by 104 pixels, with the text vertically
            // centred and left-aligned.
            mHMIDisplay.Font = new System.Drawing.Font("DS-Digital", 42F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            mHMIDisplay.Location = new System.Drawing.Point(mRefPointXDisplayLabel, mRefPointYDisplayLabel);
            mHMIDisplay.Size = new System.Drawing.Size(208, 104);
            mHMIDisplay.TextAlign = ContentAlignment.MiddleLeft;
        }
        /// <summary>
        /// Get a resource image from the resource manager
        /// </summary>
        private Bitmap GetResourceImage(string bitmapName)
        {
            // A missing resource, or one that is not a Bitmap, makes 'as' yield null, and that
            // case is reported below.
            Bitmap bmp = mBitmapResourceManager.GetObject(bitmapName) as Bitmap;

            if (bmp != null)
                return bmp;
            else
            {
                // The error goes to the kernel and null is returned instead of throwing.
                mBo.Kernel.OnError("Error on function: 'GetResourceImage'.\nBitmap: " + bitmapName + " not found!");
                return null;
            }
        }
        /// <summary>
        /// Gets all numeral value parameters from the instanceensdataset
        /// </summary>
        private ArrayList GetAllNumeralValueParameters()
        {
            Ixmetia.DTMKit.DeviceDescription.Parameter parameter = null;
            ArrayList allNumeralValueParameters = new ArrayList();

            try
            {
                // The loop walks ParameterList in order, so the result keeps the data set's order.
                for (int index = 0; index < mInstanceDataSet.ParameterList.Length; index++)
                {
                    parameter = mInstanceDataSet.ParameterList[index];

                    if (parameter.NumeralValue)
                        allNumeralValueParameters.Add(parameter);
                }
                return allNumeralValueParameters;
            }
            catch (Exception e)
            {
                // Any exception is reported through the kernel and yields null instead of a list.
                mBo.Kernel.OnError("Function: 'GetAllNumeralValueParameters' failed.", e);
                return null;
            }
        }
        /// <summary>
        /// Return the latest simulation bin file name with path
        /// </summary>
        private string GetLatestSimulationBinFile()
        {
            // Builds a firmware archive manager from the DTM settings (firmware path, unpacked
            // directory and archive prefix), takes the newest archive and asks it for the
            // configured simulator binary.
            DTMBO dtmSettings = DTM as DTMBO;
            DRASATOR.DTMLib.Firmware.FirmwareZipfileManager firmwareZipfileManager = new DRASATOR.DTMLib.Firmware.FirmwareZipfileManager(dtmSettings.Settings.FirmwarePath.FullName, dtmSettings.Settings.DtmFileSettings.UnpackedFirmwareDirectory.FullName, dtmSettings.Settings.FirmwareZipfilePrefix);
            DRASATOR.DTMLib.Firmware.FirmwareZipfile zipFile = firmwareZipfileManager.LatestFirmwareZipfile;
            string returnString;
            System.IO.FileInfo firmwareFile;

            if (zipFile != null)
            {
                try
                {
                    firmwareFile = zipFile.GetFile(dtmSettings.Settings.DtmFileSettings.HMISimulatorBinFile);
                    returnString = firmwareFile.FullName;
                }
                catch (Exception)
                {
                    // Any failure in GetFile is replaced by an exception with a localised message;
                    // the original exception is not passed on.
                    throw new Exception(Ixmetia.DTMKit.Localisation.Manager.GetResString(Config.DefaultResource + "ERR_TEXT_DEVICEDESCRIPTION_NO_BINFILE"));
                }
            }
            else
            {
                // Having no archive at all is reported with its own localised message.
                throw new Exception(Ixmetia.DTMKit.Localisation.Manager.GetResString(Config.DefaultResource + "ERR_TEXT_DEVICEDESCRIPTION_NO_ZIPFILE"));
            }
            return returnString;
        }
        /// <summary>
        /// Performs the same lookup as GetLatestSimulationBinFile, but for the configured simulator
        /// library and with its own localised message when that file cannot be taken from the
        /// archive.
        /// </summary>
        private string GetLatestSimulationDllFile()
        {
            DTMBO dtmSettings = DTM as DTMBO;
            DRASATOR.DTMLib.Firmware.FirmwareZipfileManager firmwareZipfileManager = new DRASATOR.DTMLib.Firmware.FirmwareZipfileManager(dtmSettings.Settings.FirmwarePath.FullName, dtmSettings.Settings.DtmFileSettings.UnpackedFirmwareDirectory.FullName, dtmSettings.Settings.FirmwareZipfilePrefix);
            DRASATOR.DTMLib.Firmware.FirmwareZipfile zipFile = firmwareZipfileManager.LatestFirmwareZipfile;
            string returnString;
            System.IO.FileInfo firmwareFile;

            if (zipFile != null)
            {
                try
                {
                    firmwareFile = zipFile.GetFile(dtmSettings.Settings.DtmFileSettings.HMISimulatorDllFile);
                    returnString = firmwareFile.FullName;
                }
                catch (Exception)
                {
                    throw new Exception(Ixmetia.DTMKit.Localisation.Manager.GetResString(Config.DefaultResource + "ERR_TEXT_DEVICEDESCRIPTION_NO_SIMUDLLFILE"));
                }
            }
            else
            {
                throw new Exception(Ixmetia.DTMKit.Localisation.Manager.GetResString(Config.DefaultResource + "ERR_TEXT_DEVICEDESCRIPTION_NO_ZIPFILE"));
            }
            return returnString;
        }
        /// <summary>
        /// Sends the simulator high-level command to the device through the online manager. The
        /// answer arrives asynchronously in OnGetHMISimulatorDelegateHandler, which applies the
        /// lamp states and the active failures.
        /// </summary>
        private void ExecuteDeviceFunctions()
        {
            try
            {
                // The DTM must implement IHighLevelCommandFactory; otherwise the cast throws
                // InvalidCastException, which the catch below handles.
                Ixmetia.ProtocolContract.HMISimulator highLevelCommand = ((Ixmetia.ProtocolContract.IHighLevelCommandFactory)DTM).CreateHighLevelCommand<Ixmetia.ProtocolContract.HMISimulator>();
                mOnlineManager.ExecuteHighLevelCommand<Ixmetia.ProtocolContract.HMISimulator>(highLevelCommand, null, "execute hmisimulator",
                    new Action<Ixmetia.ProtocolContract.HMISimulator>(OnGetHMISimulatorDelegateHandler));
            }
            catch (Exception pException)
            {
                // Only the exception's message reaches the kernel here.
                mBo.Kernel.OnError(pException.Message);
            }
        }
        /// <summary>
        /// Upload all parameters with progress window
        /// </summary>
        private void UploadAllParameters()
        {
            //when last upload is not finished - do not run concurrent upload parallel
            if (mUploadAllParameterGuid.Length > 0)
                return;
            log4net.LogManager.GetLogger(LOGGER_INSTANCE).Info("UploadAllParameters started...");
            // Setting the GUID before the upload call marks the upload as running, so a second
            // call made meanwhile returns at the guard above. Its completion initialises the
            // simulator in OnOnlineManager_UploadFinished.
            mUploadAllParameterGuid = Guid.NewGuid().ToString();
            mOnlineManager.UploadWithProgressWindow(mUploadAllParameterGuid, mManager.Views.AllParameters, mInstanceDataSet, true, false);
        }
        /// <summary>
        /// Copies every numeric parameter value from the instance data set into the simulator, then
        /// starts the simulator, hooks its callbacks and, if online, starts polling.
        /// OnOnlineManager_UploadFinished calls it only after a successful Init.
        /// </summary>
        private void UpdateAllParameters()
        {
            Ixmetia.DTMKit.DeviceDescription.Parameter parameter = null;
            ParameterValue parameterValue = null;

            try
            {
                log4net.LogManager.GetLogger(LOGGER_INSTANCE).Info("UpdateAllParameters started...");
                for (int index = 0; index < mInstanceDataSet.ParameterList.Length; index++)
                {
                    parameter = mInstanceDataSet.ParameterList[index];

                    // Only ParameterNumber entries are pushed; other parameter types are skipped.
                    if (parameter is ParameterNumber)
                    {
                        parameterValue = mInstanceDataSet.Read(parameter);

                        try
                        {
                            // Function parameters are not sent. Convert.ToUInt32 throws for
                            // negative or too-large values, for example -1; the catch below
                            // handles that parameter alone and the loop goes on.
                            if (!parameter.IsFunction)
                                HMIWrapper.Instance.SetParameterById(Convert.ToUInt32(parameter.SlotAddress), Convert.ToUInt32(parameterValue.Value), parameter.ID);
                        }
                        catch (Exception e)
                        {
                            log4net.LogManager.GetLogger(LOGGER_INSTANCE).Error("SetParameterById for Parameter " + parameter.ID + " and it's Value: " + parameterValue.Value + " failed", e);
                            mBo.Kernel.OnError("Function: 'SetParameterById' for parameter '" + parameter.ID + "' failed.", e);
                        }
                    }
                }
                log4net.LogManager.GetLogger(LOGGER_INSTANCE).Info("UpdateAllParameters finished");
                // The simulator starts only after all uploaded values have been set.
                HMIWrapper.Instance.Start();
                HMIWrapper.Instance.ParameterChanged += new CallBackParameterChanged(Instance_ParameterChanged);
                HMIWrapper.Instance.DislayTextChanged += new CallBackGetDisplayText(Instance_DislayTextChanged);
                HMIWrapper.Instance.GetFailures += new CallBackGetFailures(Instance_GetFailures);
                HMIWrapper.Instance.AckFailures += new CallBackAckFailures(Instance_AckFailures);

                //if online start the simulation loop
                if (mBo.Kernel.State == DTMState.Online)
                {
                    mTimerSimulationLoop.Start();
                }
            }
            catch (Exception e)
            {
                log4net.LogManager.GetLogger(LOGGER_INSTANCE).Error("UpdateAllParameters exception: ", e);
                mBo.Kernel.OnError("Function: 'SetAllParameters' for parameter '" + parameter.ID + "' failed.", e);
            }
        }
        /// <summary>
        /// Upload custom parameters (non customer authorization has to be set)
        /// </summary>
        public void UploadNumeralValueParameters(ArrayList uploadParametersList)
        {
            //when last upload is not finished - do not run concurrent upload parallel
            if (mUploadNumValParameterGuid.Length > 0)
                return;
            log4net.LogManager.GetLogger(LOGGER_INSTANCE).Info("UploadNumeralValueParameters started...");
            mUploadNumValParameterGuid = Guid.NewGuid().ToString();
            // Completion calls UpdateNumValParameters, which pushes the values of
            // mNumeralValueParameters rather than those of the list passed in here.
            mOnlineManager.Upload(mUploadNumValParameterGuid, uploadParametersList, mInstanceDataSet, true);
        }
        /// <summary>
        /// Update all custom parameters to HMI-Simulator 
        /// (Do not need to set NonCustomerAuthorization in PARAMETERDEFINITION='radm_password')
        /// </summary>
        private void UpdateNumValParameters()
        {
            Ixmetia.DTMKit.DeviceDescription.Parameter parameter = null;
            ParameterValue parameterValue = null;

            try
            {
                log4net.LogManager.GetLogger(LOGGER_INSTANCE).Info("UpdateNumValParameters started...");
                // Unlike UpdateAllParameters, one failure ends this loop: the outer catch reports
                // it and the remaining parameters are not sent in this pass.
                for (int index = 0; index < mNumeralValueParameters.Count; index++)
                {
                    parameter = mNumeralValueParameters[index] as Ixmetia.DTMKit.DeviceDescription.Parameter;
                    parameterValue = mInstanceDataSet.Read(parameter);
                    // Function parameters are skipped; every other numeral-value parameter
                    // receives its current data-set value.
                    if (!parameter.IsFunction)
                        HMIWrapper.Instance.SetParameterById(Convert.ToUInt32(parameter.SlotAddress), Convert.ToUInt32(parameterValue.Value), parameter.ID);
                }
            }
            catch (Exception e)
            {
                log4net.LogManager.GetLogger(LOGGER_INSTANCE).Error("UpdateNumValParameters exception: ", e);
                mBo.Kernel.OnError("Function: 'SetCustomParameters' for parameter '" + parameter.ID + "' failed.", e);
            }
        }
        /// <summary>
        /// Download a DTM parameter to the device
        /// </summary>
        private void DownloadParameterToDevice()
        {
            // Returns while a download is running; its completion handler sends whatever has been
            // queued in the meantime.
            if (mDownloadParameterGuid.Length > 0)
                return;
            log4net.LogManager.GetLogger(LOGGER_INSTANCE).Info("DownloadParameterToDevice started...");
            mDownloadParameterGuid = Guid.NewGuid().ToString();
            // The data set is downloaded only with the parameters in mDownLoadParameter.
            // Completion restarts the simulation loop, which was stopped in
            // Instance_ParameterChanged, once no further parameters are queued.
            ArrayList downloadParameters = new ArrayList(mDownLoadParameter);
            // The queue is copied and then cleared, so parameters that arrive during this download
            // collect in an empty queue and go out in the next round.
            mDownLoadParameter.Clear();
            mOnlineManager.Download(mDownloadParameterGuid, downloadParameters, mInstanceDataSet, true, true, true, false);
        }
        private void ExecuteAcknowledgeSingleFailure(uint failureId)
        {
            // Acknowledges one failure id on the device by passing a single-item list to
            // AcknowledgeSelectedAlerts.
            ArrayList selectedFailures = new ArrayList { failureId };
            mOnlineManager.AcknowledgeSelectedAlerts(null, 247, selectedFailures);
        }
        /// <summary>
        /// A pump lamp blinks every 600 ms while its blink state is Blink. Any other state stops the
        /// timer and leaves the lamp in whichever phase it was last in.
        /// </summary>
        private void UpdatePump1BlinkState(Ixmetia.ProtocolContract.HMISimulator.State blinkState)
        {
            if (blinkState == Ixmetia.ProtocolContract.HMISimulator.State.Blink)
            {
                mTimerBlinkStatePump1.Start();
            }
            else
                mTimerBlinkStatePump1.Stop();
        }
        private void UpdatePump2BlinkState(Ixmetia.ProtocolContract.HMISimulator.State blinkState)
        {
            // Pump 2's lamp and timer follow the same rule as in UpdatePump1BlinkState.
            if (blinkState == Ixmetia.ProtocolContract.HMISimulator.State.Blink)
            {
                mTimerBlinkStatePump2.Start();
            }
            else
                mTimerBlinkStatePump2.Stop();
        }

        /// <summary>
        /// Set the traffic lights to default
        /// </summary>
        private void SetTrafficLightToDefault()
        {
            // Hides all three lamps; the traffic-light setter also calls it before showing a new
            // colour, so at most one lamp is visible at a time.
            mPanelLedRed.Visible = mPanelLedYellow.Visible = mPanelLedGreen.Visible = false;
        }
        /// <summary>
        /// Main app
        /// </summary>
        private void StartHMISimulator()
        {
            try
            {
                // The method runs on HMISimulatorThread but reposts itself to the UI thread, so
                // everything below runs there.
                if (this.InvokeRequired)
                {
                    this.BeginInvoke(new ThreadStart(StartHMISimulator));
                    return;
                }

                // The mode is chosen once, by the kernel state at load time. A later state change
                // does not rerun this method; On_DTMStateChanged only starts or stops polling.
                if (mBo.Kernel.State == DTMState.Online)
                {
                    // Online, lamp states are requested and the full upload begins; simulator Init
                    // waits for that upload to complete.
                    ExecuteDeviceFunctions();
                    UploadAllParameters();
                }
                else
                {
                    // Offline, the simulator is initialised directly from the firmware files. A
                    // non-OK code leaves it stopped, with no callbacks and no error report.
                    UInt16 initCode = HMIWrapper.Instance.Init(mBinFile, mDllFile);
                    if (initCode == (UInt16)HMIInitErrorEnum.I_RET_OK)
                    {
                        HMIWrapper.Instance.Start();
                        HMIWrapper.Instance.ParameterChanged += new CallBackParameterChanged(Instance_ParameterChanged);
                        HMIWrapper.Instance.DislayTextChanged += new CallBackGetDisplayText(Instance_DislayTextChanged);
                        HMIWrapper.Instance.GetFailures += new CallBackGetFailures(Instance_GetFailures);
                        HMIWrapper.Instance.AckFailures += new CallBackAckFailures(Instance_AckFailures);
                    }
                }

            }
            catch (Exception e)
            {
                mBo.Kernel.OnError("Function: 'StartHMISimulation' failed.", e);
            }
        }
        /// <summary>
        /// This write-only property hides all three traffic-light lamps and then shows the one that
        /// matches the value. An unknown value is reported through the kernel and leaves all three
        /// hidden.
        /// </summary>
        private Ixmetia.ProtocolContract.HMISimulator.TrafficLight SetTrafficLightLedStatus
        {
            set
            {
                SetTrafficLightToDefault();

                switch (value)
                {
                    case Ixmetia.ProtocolContract.HMISimulator.TrafficLight.Red:
                        mPanelLedRed.Visible = true;
                        break;

                    case Ixmetia.ProtocolContract.HMISimulator.TrafficLight.Yellow:
                        mPanelLedYellow.Visible = true;
                        break;

                    case Ixmetia.ProtocolContract.HMISimulator.TrafficLight.Green:
                        mPanelLedGreen.Visible = true;
                        break;

                    default:
                        mBo.Kernel.OnError("Unknown state for the trafficlight led");
                        break;
                }
            }
        }
        /// <summary>
        /// This write-only property drives the critical-level lamp. StaticOn shows the green image
        /// and Blink shows the red image, which does not blink because no timer is involved. Any
        /// other state reports an error and leaves the lamp hidden.
        /// </summary>
        private Ixmetia.ProtocolContract.HMISimulator.State SetCriticalLevelLedStatus
        {
            set
            {
                mResourceBitmap = null;
                // The lamp is hidden first, so it reappears only when a bitmap was found below.
                mPanelCriticalLevelStatus.Visible = false;

                switch (value)
                {
                    case Ixmetia.ProtocolContract.HMISimulator.State.StaticOn:
                        mResourceBitmap = GetResourceImage("PumpStatus1Green.bmp");
                        break;

                    case Ixmetia.ProtocolContract.HMISimulator.State.Blink:
                        mResourceBitmap = GetResourceImage("PumpStatus1Red.bmp");
                        break;

                    default:
                        mBo.Kernel.OnError("Unknown state for the criticallevel led");
                        break;
                }

                if (mResourceBitmap != null)
                {
                    mPanelCriticalLevelStatus.BackgroundImage = mResourceBitmap;
                    mPanelCriticalLevelStatus.Visible = true;
                }
            }
        }
        /// <summary>
        /// Red, Yellow and Green pick the image and make the panel visible; Off hides the panel and
        /// keeps its last image. An unknown value, or a bitmap that cannot be found, leaves the
        /// panel as it was.
        /// </summary>
        private Ixmetia.ProtocolContract.HMISimulator.PumpLED SetPump1LedStatus
        {
            set
            {
                mResourceBitmap = null;

                switch (value)
                {
                    case Ixmetia.ProtocolContract.HMISimulator.PumpLED.Red:
                        mResourceBitmap = GetResourceImage("PumpStatus2Red.bmp");
                        break;

                    case Ixmetia.ProtocolContract.HMISimulator.PumpLED.Yellow:
                        mResourceBitmap = GetResourceImage("PumpStatus2Yellow.bmp");
                        break;

                    case Ixmetia.ProtocolContract.HMISimulator.PumpLED.Green:
                        mResourceBitmap = GetResourceImage("PumpStatus2Green.bmp");
                        break;

                    case Ixmetia.ProtocolContract.HMISimulator.PumpLED.Off:
                        mPanelPump1Status.Visible = false;
                        break;

                    default:
                        mBo.Kernel.OnError("Unknown state for the pump1 led");
                        break;
                }

                if (mResourceBitmap != null)
                {
                    mPanelPump1Status.BackgroundImage = mResourceBitmap;

                    // If pump 1's blink timer is running, its next tick may hide the panel again.
                    if (!mPanelPump1Status.Visible)
                        mPanelPump1Status.Visible = true;
                }
            }
        }
        /// <summary>
        /// Applies the same mapping as SetPump1LedStatus to the pump 2 panel.
        /// </summary>
        private Ixmetia.ProtocolContract.HMISimulator.PumpLED SetPump2LedStatus
        {
            set
            {
                mResourceBitmap = null;

                switch (value)
                {
                    case Ixmetia.ProtocolContract.HMISimulator.PumpLED.Red:
                        mResourceBitmap = GetResourceImage("PumpStatus2Red.bmp");
                        break;

                    case Ixmetia.ProtocolContract.HMISimulator.PumpLED.Yellow:
                        mResourceBitmap = GetResourceImage("PumpStatus2Yellow.bmp");
                        break;

                    case Ixmetia.ProtocolContract.HMISimulator.PumpLED.Green:
                        mResourceBitmap = GetResourceImage("PumpStatus2Green.bmp");
                        break;

                    case Ixmetia.ProtocolContract.HMISimulator.PumpLED.Off:
                        mPanelPump2Status.Visible = false;
                        break;

                    default:
                        mBo.Kernel.OnError("Unknown state for the pump2 led");
                        break;
                }

                if (mResourceBitmap != null)
                {
                    mPanelPump2Status.BackgroundImage = mResourceBitmap;

                    if (!mPanelPump2Status.Visible)
                        mPanelPump2Status.Visible = true;
                }
            }
        }

        /// <summary>
        /// Simulationthread startet on load
        /// </summary>
        private void OnHMISimulator_Load(object sender, EventArgs e)
        {
            // Thread.Start may be called only once per Thread object, and this handler is the only
            // place that calls it.
            HMISimulatorThread.Start();
        }
        /// <summary>
        /// When the tool leaves Online, polling and blinking stop and every status lamp is
        /// hidden, so no device state from before remains on display.
        /// </summary>
        private void On_DTMStateChanged(DTMState newState)
        {
            if (newState == DTMState.Online)
            {
                // Only the polling timer restarts; the lamps reappear once the next device
                // response is applied. Example: if polling stopped while mTimerTick was 1, the
                // first tick after the restart only resets it, so the first poll comes after 16 s
                // instead of 8 s.
                mTimerSimulationLoop.Start();
            }
            else
            {
                mTimerSimulationLoop.Stop();
                mTimerBlinkStatePump1.Stop();
                mTimerBlinkStatePump2.Stop();
                SetTrafficLightToDefault();
                mPanelCriticalLevelStatus.Visible = false;
                mPanelPump1Status.Visible = false;
                mPanelPump2Status.Visible = false;
            }
        }
        /// <summary>
        /// Applies a device response on the UI thread: it replaces the active-failure list and sets
        /// the traffic light, both pump lamps with their blink timers, and the critical-level lamp.
        /// A response that contains any errors is ignored entirely, and the previous lamps and
        /// failures stay.
        /// </summary>
        private void OnGetHMISimulatorDelegateHandler(Ixmetia.ProtocolContract.HMISimulator hmiSimulatorCommand)
        {
            if (hmiSimulatorCommand.Errors.Count == 0)
            {
                if (this.InvokeRequired)
                {
                    this.BeginInvoke(new Action<Ixmetia.ProtocolContract.HMISimulator>(OnGetHMISimulatorDelegateHandler), new object[] { hmiSimulatorCommand });
                    return;
                }
                try
                {
                    mActiveFailures.Clear();
                    // Clear acts on the list held before this assignment; the field then takes the
                    // response's own list.
                    mActiveFailures = hmiSimulatorCommand.ActiveFailures;

                    SetTrafficLightLedStatus = hmiSimulatorCommand.TrafficLightColor;
                    // Each pump colour is set before its blink state, so a blinking lamp toggles
                    // the image just chosen.
                    SetPump1LedStatus = hmiSimulatorCommand.Pump1LEDColor;
                    UpdatePump1BlinkState(hmiSimulatorCommand.Pump1BlinkState);
                    SetPump2LedStatus = hmiSimulatorCommand.Pump2LEDColor;
                    UpdatePump2BlinkState(hmiSimulatorCommand.Pump2BlinkState);
                    SetCriticalLevelLedStatus = hmiSimulatorCommand.CriticalLevelState;
                }
                catch (Exception e)
                {
                    mBo.Kernel.OnError("OnResponseFunctionGetDisplayContent - Method error", e);
                }
            }
        }
        /// <summary>
        /// Method is called when upload has finished
        /// </summary>
        private void OnOnlineManager_UploadFinished(object sender, UpDownloadFinishedEventArgs e)
        {
            // The handler inspects only e.Uuid and compares it with each running transfer's GUID,
            // so every started transfer is matched to its own follow-up step.
            if (mUploadAllParameterGuid.Equals(e.Uuid))
            {
                // The GUID is cleared first, so a new full upload can start again.
                mUploadAllParameterGuid = "";
                log4net.LogManager.GetLogger(LOGGER_INSTANCE).Info("UploadAllParameters finished");
                // On the online path, Init happens only here, after the upload has filled the data
                // set. A non-OK code skips UpdateAllParameters, so the simulator stays stopped and
                // polling does not start.
                UInt16 initCode = HMIWrapper.Instance.Init(mBinFile, mDllFile);
                if (initCode == (UInt16)HMIInitErrorEnum.I_RET_OK)
                {
                    UpdateAllParameters();
                }
            }

            if (mUploadNumValParameterGuid.Equals(e.Uuid))
            {
                mUploadNumValParameterGuid = "";
                log4net.LogManager.GetLogger(LOGGER_INSTANCE).Info("UploadNumeralValueParameters finished");
                UpdateNumValParameters();
            }

            if (mDownloadParameterGuid.Equals(e.Uuid))
            {
                // The GUID is cleared before the queue check, so the DownloadParameterToDevice
                // call below is not blocked by its own guard.
                mDownloadParameterGuid = "";
                // Example: A changes and download 1 starts; B changes meanwhile and is queued;
                // when download 1 finishes, download 2 sends B; when download 2 finishes, the
                // queue is empty and polling resumes.
                if (mDownLoadParameter.Count != 0)
                    DownloadParameterToDevice();
                else
                    mTimerSimulationLoop.Start();
                log4net.LogManager.GetLogger(LOGGER_INSTANCE).Info("DownloadParameterToDevice finished");
            }
        }
        /// <summary>
        /// Callback function for the HMISimulator DislayText changes - the display contents the raw HMI_Simulator.display string
        /// </summary>
        public delegate UInt16 DisplayTextChangedDelegate(string displayText);
        /// <summary>
        /// The simulator calls this with the raw display string. On a non-UI thread the call is
        /// posted to the UI thread and CBERR_FAILED goes back to the simulator for that call; the
        /// posted call sets the text later, and its CBERR_OK result is discarded.
        /// </summary>
        private UInt16 Instance_DislayTextChanged(string displayText)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new DisplayTextChangedDelegate(Instance_DislayTextChanged), displayText);
                return ((UInt16)HMICallbackErrorEnum.CBERR_FAILED);
            }

            log4net.LogManager.GetLogger(LOGGER_INSTANCE).Info("DislayTextChanged-Callback will be executed...");
            // Formatting an empty string in front of the text adds one leading space, so "12.5"
            // becomes " 12.5".
            mHMIDisplay.Text = string.Format("{0} {1}", string.Empty, displayText);

            log4net.LogManager.GetLogger(LOGGER_INSTANCE).Info("DislayTextChanged-Callback execution result: OK");
            return ((UInt16)HMICallbackErrorEnum.CBERR_OK);
        }
        /// <summary>
        /// Callback function for the Parameterchanges
        /// </summary>
        private UInt16 Instance_ParameterChanged(UInt32 id, UInt32 value)
        {
            // Online, polling stays off until OnOnlineManager_UploadFinished finds the download
            // queue empty; offline, it stays off until the next change to Online.
            mTimerSimulationLoop.Stop();
            Ixmetia.DTMKit.DeviceDescription.Parameter parameter = null;
            ParameterValue parameterValue = null;
            try
            {
                log4net.LogManager.GetLogger(LOGGER_INSTANCE).Info("ParameterChanged-Callback will be executed...");
                // The simulator's id is resolved through the parameter manager; a failure here or
                // later is reported and returns CBERR_FAILED.
                parameter = mManager.GetParameter(id);

                parameterValue = mInstanceDataSet.Read(parameter);
                parameterValue.SetValue(value, false, false, false);
                parameterValue.Modified = true;

                //if online send the parameter also to the device
                if (mBo.Kernel.State == DTMState.Online)
                {
                    // Changed parameters are queued. If a download is still pending,
                    // DownloadParameterToDevice returns immediately, and the queued parameters
                    // are sent when that pending download finishes.
                    if (!mDownLoadParameter.Contains(parameter))
                    {
                        // Contains keeps one queue entry per parameter, so several changes of the
                        // same parameter before a download add only one entry.
                        mDownLoadParameter.Add(parameter);
                    }
                    DownloadParameterToDevice();
                }
                log4net.LogManager.GetLogger(LOGGER_INSTANCE).Info("ParameterChanged-Callback execution result: OK");

                return ((UInt16)HMICallbackErrorEnum.CBERR_OK);
            }
            catch (Exception e)
            {
                mBo.Kernel.OnError("Function: 'Instance_ParameterChanged' for parameter '" + id + "' failed.", e);
                log4net.LogManager.GetLogger(LOGGER_INSTANCE).Error("ParameterChanged-Callback execution exception: ", e);
                return ((UInt16)HMICallbackErrorEnum.CBERR_FAILED);
            }
        }
        /// <summary>
        /// Callback function to get failure information (status)
        /// </summary>
        private UInt16 Instance_GetFailures(ref HMIFailureStruct _failure, UInt32 _id)
        {
            // Answers the simulator's query for one failure id: the ref struct receives that id,
            // with FAILURE_OCCURRED if the id is in mActiveFailures and FAILURE_NOTPENDING
            // otherwise. Example: with active ids 5 and 12, id 12 gives OCCURRED and id 7 gives
            // NOTPENDING.
            HMIFailureStatusEnum failureStatus = HMIFailureStatusEnum.FAILURE_NOTPENDING;

            try
            {
                log4net.LogManager.GetLogger(LOGGER_INSTANCE).Info("GetFailure-Callback for failureId: " + _id + " will be executed...");
                if (mActiveFailures != null && mActiveFailures.Count > 0)
                {
                    if (mActiveFailures.Any(acktiveFailure => _id == acktiveFailure.Id))
                        failureStatus = HMIFailureStatusEnum.FAILURE_OCCURRED;
                }
                _failure.failureStatus = failureStatus;
                _failure.failureId = _id;
                log4net.LogManager.GetLogger(LOGGER_INSTANCE).Info("GetFailure-Callback for failureId: " + _id + " .Execution result: OK");

                return ((UInt16)HMICallbackErrorEnum.CBERR_OK);
            }
            catch (Exception e)
            {
                mBo.Kernel.OnError("Callback: 'Instance_GetFailures' for failureId '" + _id + "' failed.", e);
                log4net.LogManager.GetLogger(LOGGER_INSTANCE).Error("GetFailures-Callback execution exception: ", e);
                return ((UInt16)HMICallbackErrorEnum.CBERR_FAILED);
            }
        }
        /// <summary>
        /// Callback function to acknowledge single failures
        /// </summary>
        private UInt16 Instance_AckFailures(UInt32 id)
        {
            // The acknowledgement is forwarded to the device, and the method returns SRV_OK
            // without checking the result.
            this.ExecuteAcknowledgeSingleFailure(id);
            return ((UInt16)HMIServiceErrorEnum.SRV_OK);
        }
        private void OnPanelESC_Click(object sender, EventArgs e)
        {
            SendKey(HMIKeys.IKEY_ESC);
        }
        private void OnPanelUP_Click(object sender, EventArgs e)
        {
            SendKey(HMIKeys.IKEY_UP);
        }
        private void OnPanelDOWN_Click(object sender, EventArgs e)
        {
            SendKey(HMIKeys.IKEY_DOWN);
        }
        private void OnPanelOK_Click(object sender, EventArgs e)
        {
            SendKey(HMIKeys.IKEY_OK);
        }
        /// <summary>
        /// Panel clicks and keyboard keys both end here. After the key is forwarded, focus returns
        /// to the control so its KeyDown and KeyUp handlers keep receiving keyboard input.
        /// </summary>
        private void SendKey(HMIKeys key)
        {
            HMIWrapper.Instance.KeyPressed(key);
            this.Focus();
        }
        private void OnHMISimulator_KeyUp(object sender, KeyEventArgs e)
        {
            // Keys are mapped on release: Escape to ESC, Return to OK, and Up and Down to
            // themselves; any other key sends nothing.
            Keys key = e.KeyCode;
            HMIKeys hmiKey = HMIKeys.IKEY_NO;

            switch (key)
            {
                case Keys.Escape:
                    // Releasing Escape or Return while the other is held sends
                    // IKEY_TOGGLE_SIMULATOR_KBD instead of the single key.
                    if (IsKeyDown(Keys.Return))
                        hmiKey = HMIKeys.IKEY_TOGGLE_SIMULATOR_KBD;
                    else
                        hmiKey = HMIKeys.IKEY_ESC;
                    break;

                case Keys.Up:
                    hmiKey = HMIKeys.IKEY_UP;
                    break;

                case Keys.Down:
                    hmiKey = HMIKeys.IKEY_DOWN;
                    break;

                case Keys.Return:
                    if (IsKeyDown(Keys.Escape))
                        hmiKey = HMIKeys.IKEY_TOGGLE_SIMULATOR_KBD;
                    else
                        hmiKey = HMIKeys.IKEY_OK;
                    break;

            }

            // Example: press Escape, press Return, release Escape. Return is still down, so the
            // toggle key is sent and mKeyIsSend becomes true; releasing Return then sends nothing
            // unless a KeyDown of a mapped key came in between.
            if (hmiKey != HMIKeys.IKEY_NO && !mKeyIsSend)
            {
                SendKey(hmiKey);
                mKeyIsSend = true;
            }
        }
        private void OnHMISimulator_KeyDown(object sender, KeyEventArgs e)
        {
            Keys key = e.KeyCode;

            // Re-arms sending for the four mapped keys only; any other key leaves mKeyIsSend
            // unchanged.
            switch (key)
            {
                case Keys.Escape:
                case Keys.Return:
                    mKeyIsSend = false;
                    break;
                case Keys.Up:
                case Keys.Down:
                    mKeyIsSend = false;
                    break;
            }
        }
        private void OnPanelHMIView_MouseDown(object sender, MouseEventArgs e)
        {
            // Pressing one mouse button while the other is already held sends
            // IKEY_TOGGLE_SIMULATOR_KBD; a single button sends nothing. Control.MouseButtons gives
            // the buttons held at this moment.
            System.Windows.Forms.MouseButtons button = e.Button;
            HMIKeys hmiKey = HMIKeys.IKEY_NO;

            switch (button)
            {
                case MouseButtons.Left:
                    if ((Control.MouseButtons & MouseButtons.Right) == MouseButtons.Right)
                        hmiKey = HMIKeys.IKEY_TOGGLE_SIMULATOR_KBD;
                    break;

                case MouseButtons.Right:
                    if ((Control.MouseButtons & MouseButtons.Left) == MouseButtons.Left)
                        hmiKey = HMIKeys.IKEY_TOGGLE_SIMULATOR_KBD;
                    break;
            }

            if (hmiKey != HMIKeys.IKEY_NO)
                SendKey(hmiKey);
        }
        private static KeyStates GetKeyState(Keys key)
        {
            // Converts the Win32 key state into KeyStates flags; both flags can be set at once.
            KeyStates state = KeyStates.None;

            // The int argument selects the extern overload, not this method.
            short retVal = GetKeyState((int)key);

            //If the high-order bit is 1, the key is down
            //otherwise, it is up.
            if ((retVal & 0x8000) == 0x8000)
                state |= KeyStates.Down;

            //If the low-order bit is 1, the key is toggled.
            if ((retVal & 1) == 1)
                state |= KeyStates.Toggled;

            return state;
        }

        /// <summary>
        /// ExactSpelling binds to the export named exactly GetKeyState, without appending an A or W
        /// suffix.
        /// </summary>
        [DllImport("user32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto, ExactSpelling = true)]
        private static extern short GetKeyState(int keyCode);
        public static bool IsKeyDown(Keys key)
        {
            // True while the key is held; the keyboard handler uses this to detect Escape and
            // Return pressed together.
            return KeyStates.Down == (GetKeyState(key) & KeyStates.Down);
        }
        public static bool IsKeyToggled(Keys key)
        {
            return KeyStates.Toggled == (GetKeyState(key) & KeyStates.Toggled);
        }
        /// <summary>
        /// Logger name used for every log4net call in this control.
        /// </summary>
        private static string LOGGER_INSTANCE = "HMIDLL";

        /// <summary>
        /// The values 1 and 2 are separate bits, so a key can be Down and Toggled at once (value
        /// 3).
        /// </summary>
        private enum KeyStates
        {
            None = 0,
            Down = 1,
            Toggled = 2
        }

        private void OnTimerSimulationLoop_Elapsed(Object sender, ElapsedEventArgs e)
        {
            // Called on a thread-pool thread; BeginInvoke posts SimulationLoop to the UI thread
            // and returns at once.
            this.BeginInvoke(new ExecuteTimerDelegate(SimulationLoop));
        }
        public delegate void ExecuteTimerDelegate();
        /// <summary>
        /// Does its device work on every second tick. When mTimerTick is 0 it uploads the
        /// numeral-value parameters, requests lamp states and sets mTimerTick to 1; the next tick
        /// only sets it back to 0. Starting from 0 with 8000 ms ticks, work runs at 8 s, 24 s, 40 s
        /// and so on.
        /// </summary>
        private void SimulationLoop()
        {
            if (mTimerTick == 0)
            {
                // The upload is skipped without notice while the previous numeral-value upload is
                // still running.
                UploadNumeralValueParameters(mNumeralValueParameters);
                ExecuteDeviceFunctions();
                mTimerTick = 1;
            }
            else
            {
                mTimerTick = 0;
            }
        }
        private void OnTimerBlinkStatePump1_Elapsed(Object sender, ElapsedEventArgs e)
        {
            this.BeginInvoke(new ExecuteTimerDelegate(BlinkStatePump1Loop));
        }
        private void BlinkStatePump1Loop()
        {
            // On each 600 ms tick the lamp switches between hidden and shown, and the phase
            // counter records which step comes next.
            if (mPump1BlinkStateTimerTick == 0)
            {
                mPanelPump1Status.Visible = false;
                mPump1BlinkStateTimerTick = 1;
            }
            else
            {
                mPanelPump1Status.Visible = true;
                mPump1BlinkStateTimerTick = 0;
            }
        }
        private void OnTimerBlinkStatePump2_Elapsed(Object sender, ElapsedEventArgs e)
        {
            this.BeginInvoke(new ExecuteTimerDelegate(BlinkStatePump2Loop));
        }
        /// <summary>
        /// Toggles pump 2's lamp the same way, with its own phase counter.
        /// </summary>
        private void BlinkStatePump2Loop()
        {
            if (mPump2BlinkStateTimerTick == 0)
            {
                mPanelPump2Status.Visible = false;
                mPump2BlinkStateTimerTick = 1;
            }
            else
            {
                mPanelPump2Status.Visible = true;
                mPump2BlinkStateTimerTick = 0;
            }
        }
        /// <summary>
        /// Designer-style setup: the control starts at 134 by 144 pixels with AutoScroll on, so a
        /// child panel larger than that can be scrolled. It also hooks Load, KeyUp and KeyDown,
        /// which OnPrepareToRelease detaches.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // HMISimulator
            // 
            this.AutoScroll = true;
            this.Name = "HMISimulator";
            this.Size = new System.Drawing.Size(134, 144);
            this.Load += new System.EventHandler(this.OnHMISimulator_Load);
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.OnHMISimulator_KeyUp);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnHMISimulator_KeyDown);
            this.ResumeLayout(false);
        }

    }
}
