using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using DRASATOR.DTMLib.Engine;
using DRASATOR.PumpDriveLib.Parameter;
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.DTMKit.Localisation;
using DRASATOR.DTMLib.DeviceTypes;
using DRASATOR.PumpDriveLib.Devices;
using DRASATOR.PumpDriveLib.Devices.Fieldbus;

namespace DRASATOR.PumpDriveLib.OCX
{
    /// <summary>
    /// This view shows one grid column per pump drive. Rows 1 to 6 hold digital inputs 1 to 6 and
    /// rows 7 and 8 hold digital outputs 1 and 2. The values are refreshed from a register upload
    /// every five seconds while the kernel is connected.
    /// </summary>
    public class DigitalInputsMonitorControl : DTMPO
    {
        private const int COL_INDEX_DIGITAL_DESCRIPTION = 0;
        private System.Windows.Forms.Label label1;
        private C1.Win.C1FlexGrid.C1FlexGrid c1FlexGridDigitalInputs;
        private Button btnClose;
        private DRASATORSubDevice[] mDriveSubdevices;
        private Kernel mKernel;
        private DRASATOR.PumpDriveLib.Parameter.OnlineManager mOnlineManager;
        private ArrayList mUploadParamList;
        /// <summary>
        /// An empty string means no upload is pending. Any other value is the id that the finished
        /// event must match before the grid is filled.
        /// </summary>
        private string mUploadUUid = ""; // if an upload is running, the var holds the uuid of the upload request
        private ParameterDataSet mEditDataSet; // Dataset to initialize the upload 
        private System.Windows.Forms.Timer mUploadTimer; // Timer to initated cyclic uploads

        /// <summary>
        /// Constructor
        /// </summary>
        public DigitalInputsMonitorControl()
        {
            InitializeComponent();
            // Add handler for init control size  
            Load += new EventHandler(LoadEventhandler);
        }

        /// <summary>
        /// Resizing on Load sizes the grid to its designer rows before OnInit adds the drive
        /// columns.
        /// </summary>
        private void LoadEventhandler(object sender, EventArgs e)
        {
            UpdateGridSize();
        }
        /// <summary>
        /// Gets all information of the device that are needed to perform this control.
        /// </summary>
        /// <param name="functionId">Id of the device function e.g. setup, commissioning...</param>
        protected override void OnInit(int functionId)
        {
            // If this control is integrated into another window resize some things
            if (IsEmbeddedControl)
            {
                btnClose.Visible = false;
            }
            // Get the manager of this dtm
            mKernel = DTM.Kernel as Kernel;
            // The cast with "as" yields null for a different manager type, and the event
            // subscription below would then throw.
            mOnlineManager = mKernel.DRASATORParameters.DRASATOROnlineManager as DRASATOR.PumpDriveLib.Parameter.OnlineManager;
            // Get all pump drives
            mDriveSubdevices = mKernel.GetAllSubDeviceForModuleType(DRASATOR.IDTMLib.DeviceInformation.ModuleType.Drive);
            Ixmetia.DTMKit.DeviceDescription.Manager manager = mKernel.DRASATORParameters.Manager;
            // Uploaded values are read back from this copy, so reading them does not go through
            // the instance data set directly.
            mEditDataSet = manager.InstanceDataSet.GetCopy(false, true);

            // Add an event handler for finished up- and downloads
            mOnlineManager.UpDownloadFinishedEvent += OnlineManager_UpDownloadFinishedEvent;

            // Initalize the digital Inputs/Outputs Flexgrid control
            InitFlexGridControl();
            // Initialize the parameter object
            InitUploadParameter(manager);
            // Initial upload with multiple subdevices
            Upload();
            // Start cyclic upload timer
            mUploadTimer = new System.Windows.Forms.Timer();
            // The interval is 5000 ms, so a poll runs every five seconds. A tick that arrives
            // while an upload is pending is dropped by Upload.
            mUploadTimer.Interval = 5000;
            mUploadTimer.Tick += UploadTimer_Tick;
            mUploadTimer.Start();
        }

        protected override void OnPrepareToRelease()
        {
            // Stopping the timer first keeps a tick from starting an upload while the handlers are
            // being removed.
            if (mUploadTimer.Enabled)
            {
                mUploadTimer.Stop();
            }
            // Unsubscribing keeps the online manager, which lives beyond this control, from
            // holding a reference to it and calling into a released control.
            mOnlineManager.UpDownloadFinishedEvent -= OnlineManager_UpDownloadFinishedEvent;
            mUploadTimer.Tick -= UploadTimer_Tick;
            btnClose.Click -= ButtonClose_Click;
            Load -= LoadEventhandler;
            base.OnPrepareToRelease();
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Releases the control
        /// </summary>
        public override void PrepareToReleaseDTM2()
        {
            OnPrepareToRelease();
        }

        /// <summary>
        /// Initalize Flexgrid control
        /// </summary>
        private void InitFlexGridControl()
        {
            // Populate parameter desription column with text 
            FillParameterDescriptionColumn();
            // For each pump drive add a column to digital inputs/outputs flexgrid
            AddColumn();
        }

        /// <summary>
        /// Fill Parameter description column with text
        /// </summary>
        public void FillParameterDescriptionColumn()
        {
            // Add desription text of digital input/output flexgrid
            for (int row = 1; row <= 6; row++)
            {
                // Rows 1 to 6 give "Digital IN 1" to "Digital IN 6". Row 0 is the caption row and
                // is left as it is.
                c1FlexGridDigitalInputs[row, 0] = "Digital IN " + row.ToString();
            }

            int outputNumber = 0;

            // Rows 7 and 8 are labelled "Digital OUT 1" and "Digital OUT 2". The designer sets the
            // grid to exactly 9 rows.
            for (int index = 7; index <= 8; index++)
            {
                outputNumber++;
                c1FlexGridDigitalInputs[index, 0] = "Digital OUT " + outputNumber.ToString();
            }
        }

        /// <summary>
        /// For each drive add a column to flexgrid
        /// </summary>
        private void AddColumn()
        {
            // Suspend the layout of the control to avoid multiple rearrangements
            this.SuspendLayout();
            // The first column is for the description, so the index has to start at one
            int columnIndex = 1;
            // Add a column per pumpdrive in flexgrid control
            foreach (DRASATORSubDevice deviceInfo in mDriveSubdevices)
            {
                // The caption shows the drive's UserId rather than its position, so columns stay
                // in the order of mDriveSubdevices.
                int userId = deviceInfo.Address.UserId;
                // One column is added per drive. Column 0 is the description column, so drive n
                // ends up in column n.
                c1FlexGridDigitalInputs.Cols.Count = c1FlexGridDigitalInputs.Cols.Count + 1;

                string lbl = string.Format("{0} {1}",
                    Ixmetia.DTMKit.Localisation.Manager.GetResString(DRASATOR.DTMLib.PumpDriveConfig.DefaultResource + "LBL_DIGITAL_INPUTS_COLUMN_NAME_PUMP"),
                    userId);
                c1FlexGridDigitalInputs.Cols[columnIndex].Caption = lbl;

                columnIndex++;
            }
            // Update control size 
            UpdateGridSize();
            // Continue with the layout
            this.ResumeLayout(true);
        }

        private void UpdateGridSize()
        {
            // Get new control size
            Size newClientSize = c1FlexGridDigitalInputs.ClientSize;
            // Calculate new needed height and width for the control and set it
            newClientSize.Height = c1FlexGridDigitalInputs.Rows[c1FlexGridDigitalInputs.Rows.Count - 1].Bottom;
            // The grid is shrunk or grown to the right edge of its last column and the bottom of
            // its last row, so it shows no empty area and needs no scrolling.
            newClientSize.Width = c1FlexGridDigitalInputs.Cols[c1FlexGridDigitalInputs.Cols.Count - 1].Right;
            c1FlexGridDigitalInputs.ClientSize = newClientSize;
        }


        /// <summary>
        /// Initialize the parameter to be uploaded
        /// </summary>
        /// <param name="paramManager"></param>
        private void InitUploadParameter(Ixmetia.DTMKit.DeviceDescription.Manager paramManager)
        {
            DRASATOR.PumpDriveLib.Parameter.Manager manager = (DRASATOR.PumpDriveLib.Parameter.Manager)paramManager;
            mUploadParamList = new ArrayList();
            foreach (DRASATORSubDevice driveInfo in mDriveSubdevices)
            {
                // The list order matches mDriveSubdevices, which lets the finished handler map
                // list position i to grid column i + 1.
                Ixmetia.DTMKit.DeviceDescription.Parameter uploadParam = manager.GetParameter((uint)driveInfo.NSubDev, Registers.DigitalInputs);
                // Add to list
                mUploadParamList.Add(uploadParam);
            }
        }

        /// <summary>
        /// Perform the upload
        /// </summary>
        private void Upload()
        {
            // Upload with multiple subdevices
            if (mKernel.State == Ixmetia.DTMKit.FDT.DTMState.Online)
            {
                // Block upload cycle if a last upload is not complete
                if (mUploadUUid != "") { return; }
                // Initialize the uuid
                mUploadUUid = System.Guid.NewGuid().ToString();
                // All drives are uploaded in one request under a single uuid, and the finished
                // event for that uuid fills every column at once.
                mOnlineManager.Upload(mUploadUUid, mUploadParamList, mEditDataSet, false, false);
            }
        }

        /// <summary>
        /// Fills the digital input/output grid with content
        /// </summary>
        /// <param name="registerValue"></param>
        /// <param name="columnIndexDrive"></param>
        private void FillGrid(int registerValue, int columnIndexDrive)
        {
            bool[] digitalBits = GetDigitalBitsArray(registerValue);

            FillDigitalInputs(digitalBits, columnIndexDrive);

            FillDigitalOutputs(digitalBits, columnIndexDrive);
        }

        private void FillDigitalOutputs(bool[] digitalBits, int columnIndexDrive)
        {
            if (digitalBits.Length >= 10)
            {
                // The array holding digital input states has ten bit's, the first eight bits represent the digital inputs.
                // The bit index to the digital outputs starts at bit eight and ends after bit nine
                c1FlexGridDigitalInputs[7, columnIndexDrive] = GetDigitalLevelString(digitalBits[8]);
                // Bits 8 and 9 of the register map to output rows 7 and 8.
                c1FlexGridDigitalInputs[8, columnIndexDrive] = GetDigitalLevelString(digitalBits[9]);
            }
        }

        private void FillDigitalInputs(bool[] digitalBits, int columnIndexDrive)
        {
            // Bits 0 to 5 map to rows 1 to 6. Bits 6 and 7 are not shown.
            for (int index = 0; index <= 5; index++)
            {
                bool digitalBit = digitalBits[index];
                c1FlexGridDigitalInputs[index + 1, columnIndexDrive] = GetDigitalLevelString(digitalBit);
            }
        }

        private string GetDigitalLevelString(bool digitalBit)
        {
            if (digitalBit)
            {
                return "High";
            }
            return "Low";
        }

        /// <summary>
        /// Converts the upload value (Integer) to bool[] 
        /// </summary>
        /// <param name="registerValue"></param>
        /// <returns></returns>
        private bool[] GetDigitalBitsArray(int registerValue)
        {
            // This returns the bits least significant first. For example, 5 becomes binary "101",
            // is padded to "0000000101", and is reversed, so bits[0] and bits[2] are true and all
            // others are false.
            ArrayList digitalBits = new ArrayList();

            // Convert the registerValue to binary value string and add '0' chars from the left if
            // value has to less characters until the fill character count has reached 10
            char[] characters = Convert.ToString(registerValue, 2).PadLeft(10, '0').ToCharArray();
            // The array is reversed so that the array index equals the bit position.
            Array.Reverse(characters);
            foreach (char item in characters)
            {
                if (item == '1')
                {
                    digitalBits.Add(true);
                }
                else
                {
                    digitalBits.Add(false);
                }

            }

            if (digitalBits.Count == 0)
            {
                return new bool[0];
            }
            return ((bool[])digitalBits.ToArray(typeof(bool)));
        }

        /// <summary>
        /// Event got fired if an up- or download has been finished
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnlineManager_UpDownloadFinishedEvent(object sender, UpDownloadFinishedEventArgs e)
        {
            // If an upload has been finished of multiple subdevices and the last upload is still active
            if (mUploadUUid.Equals(e.Uuid))
            {
                // Update Gui from thread which did not create it.
                if (InvokeRequired)
                {
                    // The handler is re-posted to the UI thread with the same arguments. The id
                    // check runs again there before the grid is touched.
                    BeginInvoke(new Ixmetia.DTMKit.DeviceDescription.OnlineManager.UpDownloadFinishedDelegate(OnlineManager_UpDownloadFinishedEvent), new Object[] { sender, e });
                    return;
                }

                try
                {

                    // The counter starts at 1 because column 0 holds the row descriptions.
                    int colIndexDrive = 1;
                    foreach (Ixmetia.DTMKit.DeviceDescription.Parameter parameterStatusWord in mUploadParamList)
                    {
                        // Go every parameter in list and return value
                        int statusWordValue = Convert.ToInt32(mEditDataSet.Read(parameterStatusWord).Value.ToString());
                        // Fill the flexgrid, start with column index one because the first col is for the description of the data
                        FillGrid(statusWordValue, colIndexDrive);
                        // Update drive indexer
                        colIndexDrive++;
                    }
                }
                catch (Exception errExc)
                {
                    DTM.Kernel.OnError("Invalid parameter value of parameter digital inputs", errExc);
                }
                // Mark the event of upload to multi drives as finished
                mUploadUUid = "";
            }
        }

        private void ButtonClose_Click(object sender, EventArgs e)
        {
            // Close the control window
            CloseRequest();
            // Stopping the timer here keeps polling from continuing after the close request.
            mUploadTimer.Stop();
        }
        /// <summary>
        /// The tick event of the upload timer, to initiate recurring uploads
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UploadTimer_Tick(object sender, EventArgs e)
        {
            Upload();
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DigitalInputsMonitorControl));
            this.btnClose = new System.Windows.Forms.Button();
            this.c1FlexGridDigitalInputs = new C1.Win.C1FlexGrid.C1FlexGrid();
            this.label1 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.c1FlexGridDigitalInputs)).BeginInit();
            this.SuspendLayout();
            // 
            // btnClose
            // 
            resources.ApplyResources(this.btnClose, "btnClose");
            this.btnClose.Name = "btnClose";
            this.btnClose.Click += new System.EventHandler(this.ButtonClose_Click);
            // 
            // c1FlexGridDigitalInputs
            // 
            this.c1FlexGridDigitalInputs.AllowEditing = false;
            this.c1FlexGridDigitalInputs.AllowSorting = C1.Win.C1FlexGrid.AllowSortingEnum.None;
            resources.ApplyResources(this.c1FlexGridDigitalInputs, "c1FlexGridDigitalInputs");
            this.c1FlexGridDigitalInputs.Name = "c1FlexGridDigitalInputs";
            this.c1FlexGridDigitalInputs.Rows.Count = 9;
            this.c1FlexGridDigitalInputs.Rows.DefaultSize = 17;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";

            
            // 
            // DigitalInputsMonitorControl
            // 
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.c1FlexGridDigitalInputs);

            this.MinimumSize = new System.Drawing.Size(315, 300);
            this.Name = "DigitalInputsMonitorControl";
            resources.ApplyResources(this, "$this");
            ((System.ComponentModel.ISupportInitialize)(this.c1FlexGridDigitalInputs)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private delegate void WaitForGuiThread(string uuid, bool isupload);
    }
}
