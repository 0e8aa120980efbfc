/*
 * Builds an operator panel that sends one file to a device and starts that transfer through a
 * ServiceM updater. OnInit takes the active channel online and creates the updater only if that
 * succeeds. Control event handlers copy each operator choice into three shared objects:
 * mDeviceFileInfo, mFirmwareInformation and mProtocolTimings. The update button passes these,
 * together with mFirmwareTimings, to the updater. The outcome comes back through a callback that
 * shows a dialog, and OnPrepareToRelease takes the channel offline again. Most handlers catch
 * exceptions and report them through the kernel's OnError.
 */
using DRASATOR.CommDTM.OCX;
using DRASATOR.CommDTM.ServiceM.Firmware;
using System;

namespace DRASATOR.CommDTM.OCX
{
  using System;
  using System.Windows.Forms;
  using Ixmetia.DTMKit;
  using DTMLib;
  using Ixmetia.Common.Localization;
  using Label = System.Windows.Forms.Label;
  using System.Runtime.InteropServices;
  using DRASATOR.CommDTM.ServiceM.Firmware;
  
    using System.IO;
  using DTMLib.Firmware;
  using DTMLib.Firmware.ServiceM;
  using DRASATOR.CommDTM.DTM;
  using IDTMLib.Firmware;
  using DTMLib.Communication;
  using Ixmetia.DTMKit.XML;

  /// <summary>
  /// Operator panel that collects file, route, address range and timing choices and hands them to
  /// the ServiceM device file updater.
  /// </summary>
  [ComVisible(true)]
  [ClassInterface(ClassInterfaceType.AutoDispatch)]
  [Guid("0FE6C6B2-C396-4AF0-858E-7A1E37A6B938")]
  [ProgId("DRASATOR.CommDTM-DeviceFileUpdater")]
  public class DeviceFileUpdaterControl : DTMPO
  {
    private ChannelSelectionManager mChannelSelectionManager;
    /// <summary>
    /// Assigned only in OnInit, on the channel that was active at that moment, and never replaced
    /// afterwards in this panel.
    /// </summary>
    private IDeviceFileUpdater mDeviceFileUpdater;
    private IChannelCommDtm mChannel;
    private ILocalizationManager mLocalization;
    private System.ComponentModel.IContainer components;
    private Panel panel1;
    private Button cmdUpdateFile;
    private Button cmdClose;
    private Label label1;
    private TextBox txtFilename;
    private Button cmdSelectFile;
    private CheckBox cbIsSRecordFile;
    private GroupBox groupBox1;
    private RadioButton rbTunnel_DRASATORModbus_Pumpmeter;
    private RadioButton rbTunnel_ReelModbus_MotionControl;
    private RadioButton rbServiceM_File;
    private Label label2;
    private NumericUpDown nudFileNumber;
    private GroupBox groupBox2;
    private GroupBox groupBox3;
    private TextBox txtProcessorEndAddress;
    private TextBox txtProcessorBaseAddress;
    private Label label4;
    private Label label3;
    private Label label5;
    private TextBox txtMaxTimeoutOfAllRetries;
    private TextBox txtMaxNumberOfRetries;
    private TextBox txtNextRetryMinWaitTimeSec;
    private TextBox txtMinWaitTimeSec;
    private TextBox txtResponseTimeoutMSec;
    private Label lblMaxNumberOfRetries;
    private Label label8;
    private Label label7;
    private Label lblResponseTimeoutMSec;
    private CheckBox cbUpdateDeviceTable;
    private ResourceManagerSetter resourceManagerSetter1;

    /// <summary>
    /// Only a single existing file can be picked.
    /// </summary>
    private FileDialog mFileDialog = new OpenFileDialog()
    {
      CheckFileExists = true,
      CheckPathExists = true,
      Multiselect = false
    };

    /// <summary>
    /// File mapping stays off for every upload started from this panel.
    /// </summary>
    private DeviceFileInfo mDeviceFileInfo = new DeviceFileInfo()
    {
      IsFileMappingSupported = false
    };

    /// <summary>
    /// No control on this panel edits these timings, so the updater receives them as constructed.
    /// </summary>
    private FirmwareTimings mFirmwareTimings = new FirmwareTimings();
    private DTMFirmwareStandard mFirmwareInformation = new DTMFirmwareStandard(0L, false, true);

    /// <summary>
    /// These defaults must match the texts set in InitializeUI, because a Leave handler only
    /// overwrites a value after the operator edits that field.
    /// </summary>
    private ProtocolTimings mProtocolTimings = new ProtocolTimings()
    {
      MaxNumberOfRetries = 5,
      MaxTimeoutOfAllRetriesSec = 40,
      MinWaitTimeMSec = 0,
      NextRetryMinWaitTimeSec = 4,
      ResponseTimeoutMSec = 500
    };

    /// <summary>
    /// At design time the controls are built here. At run time construction waits for OnInit, which
    /// first assigns the localization that InitializeComponent reads.
    /// </summary>
    public DeviceFileUpdaterControl()
    {
     
      if (!this.DesignMode)
      {
        return;
      }
      this.InitializeUI();
    }

    /// <summary>
    /// The steps run in a fixed order: localization, then controls, then model defaults, then the
    /// channel going online, and last the updater, which needs the active channel.
    /// </summary>
    protected override void OnInit(int functionId)
    {
      base.OnInit(functionId);

      // Localization must be assigned before InitializeUI, since InitializeComponent builds its
      // resource manager from it.
      this.mLocalization = this.DTM.Kernel.Localization;
      this.InitializeUI();
      
      // Setting a control to the state it already has raises no CheckedChanged. rbServiceM_File is
      // already checked by InitializeComponent, so the model fields are also assigned directly
      // below.
      cbIsSRecordFile.Checked = false;
      rbServiceM_File.Checked = true;
      this.mDeviceFileInfo.FileType = DeviceFileType.ServicemV1;
      this.mDeviceFileInfo.FirmwareUpdateProtocol = FirmwareUpdateProtocol.ServiceM_File;
      this.mDeviceFileInfo.IsSRecordFile = false;
      this.mDeviceFileInfo.FileNumber = 1;
      this.mDeviceFileInfo.UpdateDeviceTable = false;
      // 134348800 is 0x8020000 and 135266303 is 0x80FFFFF, matching the default hex texts in
      // InitializeUI.
      this.mFirmwareInformation.ProcessorBaseAddress = 134348800L;
      this.mFirmwareInformation.ProcessorEndAddress = 135266303U;

      // The kernel's Channels is cast to the concrete DTMLib.Channels to reach its
      // ChannelSelectionManager, and any other implementation throws InvalidCastException here.
      DTMLib.Channels channels = (DTMLib.Channels)this.DTM.Kernel.Channels;
      this.mChannelSelectionManager = channels.ChannelSelectionManager;
      // The channel is forced offline first so the following call performs a fresh transition to
      // online.
      this.mChannelSelectionManager.OnlineStateChanged(false, true);

      // If going online fails, no updater is created and mDeviceFileUpdater stays null. A later
      // click on update then ends in the catch block of cmdUpdateFile_Click.
      if (!this.mChannelSelectionManager.OnlineStateChanged(true, true))
      {
        return;
      }

      // The active channel is cast to the concrete Communication.Channel type, so another channel
      // type throws InvalidCastException before any updater exists.
      this.mChannel = (DRASATOR.CommDTM.Communication.Channel)this.mChannelSelectionManager.GetActiveChannel();
      // The updater is built from a job manager bound to this channel and a job factory mapper,
      // and both share the kernel.
      this.mDeviceFileUpdater = new DeviceFileUpdaterServiceM(this.DTM.Kernel, new FirmwareJobManagerServiceM(this.mChannel, this.DTM.Kernel), new FirmwareJobFactoryMapperServiceM(this.DTM.Kernel));
    }

    /// <summary>
    /// Mirrors OnInit by taking the channel offline when the panel is released.
    /// </summary>
    protected override void OnPrepareToRelease()
    {
      // OnInit may not have run, and then there is no channel manager to take offline.
      if (this.mChannelSelectionManager == null)
      {
        return;
      }
      this.mChannelSelectionManager.OnlineStateChanged(false, true);
    }

    /// <summary>
    /// Cancelling the dialog leaves the earlier file and txtFilename unchanged. Text typed into
    /// txtFilename is not read back, so only a file chosen here reaches mDeviceFileInfo.
    /// </summary>
    private void cmdSelectFile_Click(object sender, EventArgs e)
    {
      if (this.mFileDialog.ShowDialog(this) != DialogResult.OK)
      {
        return;
      }
      this.txtFilename.Text = this.mFileDialog.FileName;
      FileInfo fileInfo = new FileInfo(this.txtFilename.Text);
      // Both the full path and the bare name are stored. The finish callback later reads
      // FilenamePath, so a file must be selected before updating.
      this.mDeviceFileInfo.FilenamePath = fileInfo;
      this.mDeviceFileInfo.Filename = fileInfo.Name;
    }

    private void cbIsSRecordFile_CheckedChanged(object sender, EventArgs e)
    {
      // FileType and IsSRecordFile are always set together from the same check box state.
      this.mDeviceFileInfo.FileType = this.GetFileType();
      this.mDeviceFileInfo.IsSRecordFile = this.cbIsSRecordFile.Checked;
    }

    /// <summary>
    /// A checked box gives SRecordFile and an unchecked one gives ServicemV1.
    /// </summary>
    private DeviceFileType GetFileType()
    {
      if (this.cbIsSRecordFile.Checked)
      {
        return DeviceFileType.SRecordFile;
      }
      else
      {
        return DeviceFileType.ServicemV1;
      }
    }

    /// <summary>
    /// Any exception from starting the update is reported through the kernel rather than thrown
    /// into the WinForms message loop.
    /// </summary>
    private void cmdUpdateFile_Click(object sender, EventArgs e)
    {
      try
      {
        this.mDeviceFileUpdater.UpdateDeviceFile(this.mDeviceFileInfo, this.mFirmwareInformation, this.mFirmwareTimings, this.mProtocolTimings, new Action<bool, DRASATOR.DTMLib.Firmware.ServiceM.DeviceFileInfo>(this.DeviceFileUpdaterFinishCallback));
      }
      catch (Exception ex)
      {
        this.DTM.Kernel.OnError(ex.ToString());
      }
    }

    /// <summary>
    /// The text comes from this panel's mDeviceFileInfo, for example "The update of the file
    /// 'fw.bin' succeeded" with the title "Update succeeded". Success shows an info dialog, and
    /// failure shows an information-type dialog with a single OK button.
    /// </summary>
    private void DeviceFileUpdaterFinishCallback(bool succeeded, DRASATOR.DTMLib.Firmware.ServiceM.DeviceFileInfo deviceFileInfo)
    {
      string outcome = succeeded ? "succeeded" : "failed";
      string message = string.Format("The update of the file '{0}' {1}", this.mDeviceFileInfo.FilenamePath.FullName, outcome);
      
      if (succeeded)
      {
        this.DTM.Kernel.OnQuanevelInfoDialog(message, "Update " + outcome);
      }
      else
      {
        this.DTM.Kernel.OnQuanevelDialog(message, "Update " + outcome, MessageTypesEnum.messageInformation, MessageButtonsEnum.buttonsOk, MessageDefaultEnum.buttonOk);
      }
    }

    /// <summary>
    /// Both radio handlers call this, so the protocol always follows whichever button ends up
    /// checked.
    /// </summary>
    private void UpdateFirmwareUpdateProtocol()
    {
      try
      {
        if (rbServiceM_File.Checked)
        {
          this.mDeviceFileInfo.FirmwareUpdateProtocol = FirmwareUpdateProtocol.ServiceM_File;
        }
        else
        {
          // Every route other than the ServiceM file route maps to the tunneled protocol.
          this.mDeviceFileInfo.FirmwareUpdateProtocol = FirmwareUpdateProtocol.Tunnel_ReelModbus_MotionControl;
        }
      }
      catch (Exception ex)
      {
        this.DTM.Kernel.OnError(ex.ToString());
      }
    }

    private void rbServiceM_File_CheckedChanged(object sender, EventArgs e)
    {
      // This handler runs on both check and uncheck of a radio button, which is harmless because
      // the protocol is recomputed from the current state.
      this.UpdateFirmwareUpdateProtocol();
    }

    /// <summary>
    /// Checking this button unchecks rbServiceM_File, so one click runs both handlers, and each
    /// computes the same result.
    /// </summary>
    private void rbTunnel_ReelModbus_MotionControl_CheckedChanged(object sender, EventArgs e)
    {
      this.UpdateFirmwareUpdateProtocol();
    }

    private void txtProcessorBaseAddress_Leave(object sender, EventArgs e)
    {
      try
      {
        // A blank field keeps the previous value instead of failing the parse.
        if (string.IsNullOrEmpty(this.txtProcessorBaseAddress.Text.Trim()))
          return;
        // The text is parsed as hex without a prefix. For example, "8020000" becomes 134348800.
        // Values above 0xFFFFFFFF raise an overflow that is reported through the kernel.
        this.mFirmwareInformation.ProcessorBaseAddress = Convert.ToUInt32(this.txtProcessorBaseAddress.Text, 16);
      }
      catch (Exception ex)
      {
        this.DTM.Kernel.OnError(ex.ToString());
      }
    }

    /// <summary>
    /// Parsed in the same hex format as the base address, so the default "80FFFFF" becomes
    /// 135266303. A blank field keeps the value set in OnInit or by an earlier edit.
    /// </summary>
    private void txtProcessorEndAddress_Leave(object sender, EventArgs e)
    {
      try
      {
        if (string.IsNullOrEmpty(this.txtProcessorEndAddress.Text.Trim()))
          return;
        this.mFirmwareInformation.ProcessorEndAddress = Convert.ToUInt32(this.txtProcessorEndAddress.Text, 16);
      }
      catch (Exception ex)
      {
        this.DTM.Kernel.OnError(ex.ToString());
      }
    }

    /// <summary>
    /// Leave fires when focus moves away. Clicking the update button takes focus first, so a value
    /// typed just before that click is stored before the update starts.
    /// </summary>
    private void txtMaxTimeoutOfAllRetries_Leave(object sender, EventArgs e)
    {
      try
      {
        if (string.IsNullOrEmpty(this.txtMaxTimeoutOfAllRetries.Text.Trim()))
          return;
        // These timing fields are parsed as decimal integers. Non-numeric text is reported and the
        // old value is kept.
        this.mProtocolTimings.MaxTimeoutOfAllRetriesSec = Convert.ToInt32(this.txtMaxTimeoutOfAllRetries.Text);
      }
      catch (Exception ex)
      {
        this.DTM.Kernel.OnError(ex.ToString());
      }
    }

    /// <summary>
    /// Negative numbers such as "-5" parse and are stored as they are, because no range check
    /// happens here.
    /// </summary>
    private void txtResponseTimeoutMSec_Leave(object sender, EventArgs e)
    {
      try
      {
        if (string.IsNullOrEmpty(this.txtResponseTimeoutMSec.Text.Trim()))
          return;
        this.mProtocolTimings.ResponseTimeoutMSec = Convert.ToInt32(this.txtResponseTimeoutMSec.Text);
      }
      catch (Exception ex)
      {
        this.DTM.Kernel.OnError(ex.ToString());
      }
    }

    /// <summary>
    /// The parsed number is stored into MinWaitTimeMSec with no scaling, and the default "0"
    /// matches the initial 0.
    /// </summary>
    private void txtMinWaitTimeSec_Leave(object sender, EventArgs e)
    {
      try
      {
        if (string.IsNullOrEmpty(this.txtMinWaitTimeSec.Text.Trim()))
          return;
        this.mProtocolTimings.MinWaitTimeMSec = Convert.ToInt32(this.txtMinWaitTimeSec.Text);
      }
      catch (Exception ex)
      {
        this.DTM.Kernel.OnError(ex.ToString());
      }
    }

    private void txtNextRetryMinWaitTimeSec_Leave(object sender, EventArgs e)
    {
      try
      {
        if (string.IsNullOrEmpty(this.txtNextRetryMinWaitTimeSec.Text.Trim()))
          return;
        this.mProtocolTimings.NextRetryMinWaitTimeSec = Convert.ToInt32(this.txtNextRetryMinWaitTimeSec.Text);
      }
      catch (Exception ex)
      {
        this.DTM.Kernel.OnError(ex.ToString());
      }
    }

    /// <summary>
    /// An empty or whitespace-only field leaves the default of 5 retries in place.
    /// </summary>
    private void txtMaxNumberOfRetries_Leave(object sender, EventArgs e)
    {
      try
      {
        if (string.IsNullOrEmpty(this.txtMaxNumberOfRetries.Text.Trim()))
          return;
        this.mProtocolTimings.MaxNumberOfRetries = Convert.ToInt32(this.txtMaxNumberOfRetries.Text);
      }
      catch (Exception ex)
      {
        this.DTM.Kernel.OnError(ex.ToString());
      }
    }

    /// <summary>
    /// This handler does not take the channel offline; that happens only in OnPrepareToRelease.
    /// </summary>
    private void cmdClose_Click(object sender, EventArgs e)
    {
      this.CloseRequest();
    }

    private void nudFileNumber_ValueChanged(object sender, EventArgs e)
    {
      try
      {
        // Convert.ToInt16 raises an overflow if the control's range permits values beyond short,
        // and that overflow is reported through the kernel.
        this.mDeviceFileInfo.FileNumber = Convert.ToInt16(this.nudFileNumber.Value);
      }
      catch (Exception ex)
      {
        this.DTM.Kernel.OnError(ex.ToString());
      }
    }

    /// <summary>
    /// Copies the check box into UpdateDeviceTable, which OnInit starts at false.
    /// </summary>
    private void cbUpdateDeviceTable_CheckedChanged(object sender, EventArgs e)
    {
      try
      {
        this.mDeviceFileInfo.UpdateDeviceTable = this.cbUpdateDeviceTable.Checked;
      }
      catch (Exception ex)
      {
        this.DTM.Kernel.OnError(ex.ToString());
      }
    }

    /// <summary>
    /// Control defaults are written after InitializeComponent, so they override any values applied
    /// from resources.
    /// </summary>
    private void InitializeUI()
    {
      this.InitializeComponent();
            // Setting this value raises ValueChanged, which writes the file number into
            // mDeviceFileInfo.
            this.nudFileNumber.Value = Decimal.One;
            // Setting Text raises no Leave event, so these texts do not write the model. The
            // matching values come from the field initializers and OnInit instead.
            this.txtProcessorBaseAddress.Text = "8020000";
            this.txtProcessorEndAddress.Text = "80FFFFF";

            this.txtMaxTimeoutOfAllRetries.Text = "40";
            this.txtResponseTimeoutMSec.Text = "500";
            this.txtMinWaitTimeSec.Text = "0";
            this.txtNextRetryMinWaitTimeSec.Text = "4";
            this.txtMaxNumberOfRetries.Text = "5";
    }
        /// <summary>
        /// Designer components are disposed only on an explicit dispose, and the base class handles
        /// the rest.
        /// </summary>
        protected override void Dispose(bool disposing)
    {
      if (disposing && this.components != null)
        this.components.Dispose();
      base.Dispose(disposing);
    }

    /// <summary>
    /// Creates and lays out the controls and wires their event handlers. The first
    /// ComponentResourceManager is replaced by one backed by mLocalization, so texts and layout
    /// come through localization. rbServiceM_File is checked before its handler is attached, so no
    /// CheckedChanged runs during construction.
    /// </summary>
    private void InitializeComponent()
    {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DeviceFileUpdaterControl));
            this.panel1 = new System.Windows.Forms.Panel();
            this.cmdUpdateFile = new System.Windows.Forms.Button();
            this.cmdClose = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.txtFilename = new System.Windows.Forms.TextBox();
            this.cmdSelectFile = new System.Windows.Forms.Button();
            this.cbIsSRecordFile = new System.Windows.Forms.CheckBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.rbTunnel_DRASATORModbus_Pumpmeter = new System.Windows.Forms.RadioButton();
            this.rbTunnel_ReelModbus_MotionControl = new System.Windows.Forms.RadioButton();
            this.rbServiceM_File = new System.Windows.Forms.RadioButton();
            this.label2 = new System.Windows.Forms.Label();
            this.nudFileNumber = new System.Windows.Forms.NumericUpDown();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.txtMaxNumberOfRetries = new System.Windows.Forms.TextBox();
            this.txtNextRetryMinWaitTimeSec = new System.Windows.Forms.TextBox();
            this.txtMinWaitTimeSec = new System.Windows.Forms.TextBox();
            this.txtResponseTimeoutMSec = new System.Windows.Forms.TextBox();
            this.lblMaxNumberOfRetries = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.lblResponseTimeoutMSec = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.txtMaxTimeoutOfAllRetries = new System.Windows.Forms.TextBox();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.txtProcessorEndAddress = new System.Windows.Forms.TextBox();
            this.txtProcessorBaseAddress = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.cbUpdateDeviceTable = new System.Windows.Forms.CheckBox();
            this.resourceManagerSetter1 = new Ixmetia.Common.Localization.ResourceManagerSetter();
            resources = new Ixmetia.Common.Localization.LocalizationManagerResourceManager(this.mLocalization, typeof(DeviceFileUpdaterControl));
            this.panel1.SuspendLayout();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudFileNumber)).BeginInit();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.cmdUpdateFile);
            this.panel1.Controls.Add(this.cmdClose);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // cmdUpdateFile
            // 
            resources.ApplyResources(this.cmdUpdateFile, "cmdUpdateFile");
            this.cmdUpdateFile.Name = "cmdUpdateFile";
            this.cmdUpdateFile.UseVisualStyleBackColor = true;
            this.cmdUpdateFile.Click += new System.EventHandler(this.cmdUpdateFile_Click);
            // 
            // cmdClose
            // 
            resources.ApplyResources(this.cmdClose, "cmdClose");
            this.cmdClose.Name = "cmdClose";
            this.cmdClose.UseVisualStyleBackColor = true;
            this.cmdClose.Click += new System.EventHandler(this.cmdClose_Click);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // txtFilename
            // 
            resources.ApplyResources(this.txtFilename, "txtFilename");
            this.txtFilename.Name = "txtFilename";
            // 
            // cmdSelectFile
            // 
            resources.ApplyResources(this.cmdSelectFile, "cmdSelectFile");
            this.cmdSelectFile.Name = "cmdSelectFile";
            this.cmdSelectFile.UseVisualStyleBackColor = true;
            this.cmdSelectFile.Click += new System.EventHandler(this.cmdSelectFile_Click);
            // 
            // cbIsSRecordFile
            // 
            resources.ApplyResources(this.cbIsSRecordFile, "cbIsSRecordFile");
            this.cbIsSRecordFile.Name = "cbIsSRecordFile";
            this.cbIsSRecordFile.UseVisualStyleBackColor = true;
            this.cbIsSRecordFile.CheckedChanged += new System.EventHandler(this.cbIsSRecordFile_CheckedChanged);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.rbTunnel_DRASATORModbus_Pumpmeter);
            this.groupBox1.Controls.Add(this.rbTunnel_ReelModbus_MotionControl);
            this.groupBox1.Controls.Add(this.rbServiceM_File);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // rbTunnel_DRASATORModbus_Pumpmeter
            // 
            resources.ApplyResources(this.rbTunnel_DRASATORModbus_Pumpmeter, "rbTunnel_DRASATORModbus_Pumpmeter");
            this.rbTunnel_DRASATORModbus_Pumpmeter.Name = "rbTunnel_DRASATORModbus_Pumpmeter";
            this.rbTunnel_DRASATORModbus_Pumpmeter.UseVisualStyleBackColor = true;
            // 
            // rbTunnel_ReelModbus_MotionControl
            // 
            resources.ApplyResources(this.rbTunnel_ReelModbus_MotionControl, "rbTunnel_ReelModbus_MotionControl");
            this.rbTunnel_ReelModbus_MotionControl.Name = "rbTunnel_ReelModbus_MotionControl";
            this.rbTunnel_ReelModbus_MotionControl.UseVisualStyleBackColor = true;
            this.rbTunnel_ReelModbus_MotionControl.CheckedChanged += new System.EventHandler(this.rbTunnel_ReelModbus_MotionControl_CheckedChanged);
            // 
            // rbServiceM_File
            // 
            resources.ApplyResources(this.rbServiceM_File, "rbServiceM_File");
            this.rbServiceM_File.Checked = true;
            this.rbServiceM_File.Name = "rbServiceM_File";
            this.rbServiceM_File.TabStop = true;
            this.rbServiceM_File.UseVisualStyleBackColor = true;
            this.rbServiceM_File.CheckedChanged += new System.EventHandler(this.rbServiceM_File_CheckedChanged);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // nudFileNumber
            // 
            resources.ApplyResources(this.nudFileNumber, "nudFileNumber");
            this.nudFileNumber.Name = "nudFileNumber";
            this.nudFileNumber.ValueChanged += new System.EventHandler(this.nudFileNumber_ValueChanged);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.txtMaxNumberOfRetries);
            this.groupBox2.Controls.Add(this.txtNextRetryMinWaitTimeSec);
            this.groupBox2.Controls.Add(this.txtMinWaitTimeSec);
            this.groupBox2.Controls.Add(this.txtResponseTimeoutMSec);
            this.groupBox2.Controls.Add(this.lblMaxNumberOfRetries);
            this.groupBox2.Controls.Add(this.label8);
            this.groupBox2.Controls.Add(this.label7);
            this.groupBox2.Controls.Add(this.lblResponseTimeoutMSec);
            this.groupBox2.Controls.Add(this.label5);
            this.groupBox2.Controls.Add(this.txtMaxTimeoutOfAllRetries);
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // txtMaxNumberOfRetries
            // 
            resources.ApplyResources(this.txtMaxNumberOfRetries, "txtMaxNumberOfRetries");
            this.txtMaxNumberOfRetries.Name = "txtMaxNumberOfRetries";
            this.txtMaxNumberOfRetries.Leave += new System.EventHandler(this.txtMaxNumberOfRetries_Leave);
            // 
            // txtNextRetryMinWaitTimeSec
            // 
            resources.ApplyResources(this.txtNextRetryMinWaitTimeSec, "txtNextRetryMinWaitTimeSec");
            this.txtNextRetryMinWaitTimeSec.Name = "txtNextRetryMinWaitTimeSec";
            this.txtNextRetryMinWaitTimeSec.Leave += new System.EventHandler(this.txtNextRetryMinWaitTimeSec_Leave);
            // 
            // txtMinWaitTimeSec
            // 
            resources.ApplyResources(this.txtMinWaitTimeSec, "txtMinWaitTimeSec");
            this.txtMinWaitTimeSec.Name = "txtMinWaitTimeSec";
            this.txtMinWaitTimeSec.Leave += new System.EventHandler(this.txtMinWaitTimeSec_Leave);
            // 
            // txtResponseTimeoutMSec
            // 
            resources.ApplyResources(this.txtResponseTimeoutMSec, "txtResponseTimeoutMSec");
            this.txtResponseTimeoutMSec.Name = "txtResponseTimeoutMSec";
            this.txtResponseTimeoutMSec.Leave += new System.EventHandler(this.txtResponseTimeoutMSec_Leave);
            // 
            // lblMaxNumberOfRetries
            // 
            resources.ApplyResources(this.lblMaxNumberOfRetries, "lblMaxNumberOfRetries");
            this.lblMaxNumberOfRetries.Name = "lblMaxNumberOfRetries";
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // lblResponseTimeoutMSec
            // 
            resources.ApplyResources(this.lblResponseTimeoutMSec, "lblResponseTimeoutMSec");
            this.lblResponseTimeoutMSec.Name = "lblResponseTimeoutMSec";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // txtMaxTimeoutOfAllRetries
            // 
            resources.ApplyResources(this.txtMaxTimeoutOfAllRetries, "txtMaxTimeoutOfAllRetries");
            this.txtMaxTimeoutOfAllRetries.Name = "txtMaxTimeoutOfAllRetries";
            this.txtMaxTimeoutOfAllRetries.Leave += new System.EventHandler(this.txtMaxTimeoutOfAllRetries_Leave);
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.txtProcessorEndAddress);
            this.groupBox3.Controls.Add(this.txtProcessorBaseAddress);
            this.groupBox3.Controls.Add(this.label4);
            this.groupBox3.Controls.Add(this.label3);
            resources.ApplyResources(this.groupBox3, "groupBox3");
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.TabStop = false;
            // 
            // txtProcessorEndAddress
            // 
            resources.ApplyResources(this.txtProcessorEndAddress, "txtProcessorEndAddress");
            this.txtProcessorEndAddress.Name = "txtProcessorEndAddress";
            this.txtProcessorEndAddress.Leave += new System.EventHandler(this.txtProcessorEndAddress_Leave);
            // 
            // txtProcessorBaseAddress
            // 
            resources.ApplyResources(this.txtProcessorBaseAddress, "txtProcessorBaseAddress");
            this.txtProcessorBaseAddress.Name = "txtProcessorBaseAddress";
            this.txtProcessorBaseAddress.Leave += new System.EventHandler(this.txtProcessorBaseAddress_Leave);
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // cbUpdateDeviceTable
            // 
            resources.ApplyResources(this.cbUpdateDeviceTable, "cbUpdateDeviceTable");
            this.cbUpdateDeviceTable.Name = "cbUpdateDeviceTable";
            this.cbUpdateDeviceTable.UseVisualStyleBackColor = true;
            this.cbUpdateDeviceTable.CheckedChanged += new System.EventHandler(this.cbUpdateDeviceTable_CheckedChanged);
            // 
            // DeviceFileUpdaterControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.cbUpdateDeviceTable);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.nudFileNumber);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.cbIsSRecordFile);
            this.Controls.Add(this.cmdSelectFile);
            this.Controls.Add(this.txtFilename);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.panel1);
            this.Name = "DeviceFileUpdaterControl";
            this.panel1.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudFileNumber)).EndInit();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

    }
  }
}
