/*
 * Lists the sub-devices of the active channel's device table in a details list view, one row per
 * entry. OnInit takes the kernel and localization from the host, builds the UI and looks up the
 * active channel. Only when that channel has a DeviceTable does it subscribe to the I/O job
 * manager's device-information-completed and close-serial-driver events and fill the list. Each
 * completed event refills the list through the same connection and boot-mode check, closing the
 * serial driver empties it, and OnPrepareToRelease detaches both handlers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Resources;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using Ixmetia.DTMKit;
using Ixmetia.DTMKit.Engine;
using Ixmetia.Common.Localization;
using DRASATOR.DTMLib;
using DRASATOR.DTMLib.Drivers;
using DRASATOR.IDTMLib.DeviceInformation;
using DRASATOR.DTMLib.Communication;
using DRASATOR.CommDTM.Communication;
using DRASATOR.DTMLib.DeviceTypes;

namespace DRASATOR.CommDTM.PumpDrive.OCX
{
  /// <summary>
  /// The fixed Guid and ProgId identify this control to COM clients, and AutoDispatch exposes its
  /// public members through late-bound IDispatch.
  /// </summary>
  [Guid("A8AE033F-439D-4caf-B709-2D81A8F58FC1"),
  ProgId("DRASATOR.ShowMappingTableOCX2"), ComVisible( true )]
  [ClassInterface( ClassInterfaceType.AutoDispatch )]
  public class ShowMappingTableControl : DTMPO
  {
    #region variables
    private System.Windows.Forms.StatusBar statusBar_Bottom;
    private System.Windows.Forms.StatusBarPanel statusBarPanel_Status;

    private System.Windows.Forms.TabControl tabControl_Main;
    private System.Windows.Forms.TabPage tabPage_No1;
    private System.Windows.Forms.ListView listView_MappingTableNo1;
    private System.Windows.Forms.ColumnHeader columnHeader_CanIDs;
    private System.Windows.Forms.ColumnHeader columnHeader_UserIDs;

    /// <summary>
    /// Kept from the active channel so that the handlers attached in OnInit are removed from the
    /// same instance on release; it stays null when no channel is found.
    /// </summary>
    private IOJobManager mIOJobManager;

    private System.Windows.Forms.ColumnHeader columnHeader_Module;
    private System.Windows.Forms.ColumnHeader columnHeader_InsideHMI;
    private System.Windows.Forms.ColumnHeader columnHeader_SerialNumber;
    private System.Windows.Forms.ColumnHeader columnHeader_BinFileVersion;
    private ColumnHeader columnHeader_SoftwareVersion;
    private Kernel mKernel = null;
    private CommunicationChannel mChannel = null;
    private ResourceManagerSetter resourceManagerSetter1;
    /// <summary>
    /// Null when there is no channel or the channel's table is not a DeviceTable; prepareAndFill
    /// checks it again before reading.
    /// </summary>
    private DeviceTable mDeviceTable;
    #endregion variables

    /// <summary>
    /// At runtime the UI is built in OnInit instead, because InitializeComponent creates its
    /// resource manager from Localization, which is only set there.
    /// </summary>
    public ShowMappingTableControl()
    {
      if (this.DesignMode)
      {
        InitializeUI( );
      }
    }

    protected override void OnInit( int functionId )
    {
      base.OnInit( functionId );

      mKernel = base.DTM.Kernel;
      // Must be assigned before InitializeUI, which reads it to apply the localized resources.
      Localization = mKernel.Localization;

      InitializeUI( );

      mChannel = GetActiveChannel( );

      if (mChannel != null)
      {
        mIOJobManager = mChannel.IOJobManager;

        mDeviceTable = mChannel.DeviceTable as DeviceTable;

        // Handlers are attached only with a DeviceTable, so a channel without one shows the
        // no-mapping text and is never refreshed.
        if (mDeviceTable != null)
        {
          mIOJobManager.DeviceInformationCompleted += OnMappingTableCompleted;
          mIOJobManager.OnCloseSerialDriver += mSerialDriver_OnCloseSerialDriver;
          prepareAndFill();
        }
        else
        {
          statusBarPanel_Status.Text = Localization.GetResString(DTMLib.Config.DefaultResource + "LBL_SHOWMAPPINGTABLE_STATUS_NOMAPPING");
        }
      }
      else
      {
        statusBarPanel_Status.Text = Localization.GetResString(DTMLib.Config.DefaultResource + "LBL_SHOWMAPPINGTABLE_STATUS_NOMAPPING");
      }

    }
    /// <summary>
    /// Detaching before the base release stops the I/O job manager from calling into a released
    /// control.
    /// </summary>
    protected override void OnPrepareToRelease()
    {
      // Both the completion handler and the close-driver handler are detached here.
      if (mIOJobManager != null)
      {
        mIOJobManager.DeviceInformationCompleted -= OnMappingTableCompleted;
        mIOJobManager.OnCloseSerialDriver -= mSerialDriver_OnCloseSerialDriver;
      }

      base.OnPrepareToRelease();
    }

    private CommunicationChannel GetActiveChannel()
    {
      // This is a direct cast, so a configuration whose Channels is another type throws
      // InvalidCastException.
      DTMLib.Channels channels = (DTMLib.Channels) mKernel.Configuration.Channels;
      return channels.ChannelSelectionManager.GetActiveChannel();
    }

    private void prepareAndFill()
    {
      // Rows are shown only for a connected device with nothing in boot mode. With an HMI, neither
      // the HMI nor all drives may be in boot mode; without one, the device itself must not be.
      // For example, an HMI running normally while every drive is in bootloader mode gives the
      // no-mapping text.
      if (mDeviceTable != null && mDeviceTable.DeviceConnected && 
          ((mDeviceTable.HmiExists && !mDeviceTable.CheckIsHmiInBootmode() && !mDeviceTable.CheckAllDrivesInBootloadMode()) || 
           (!mDeviceTable.HmiExists && !mDeviceTable.CheckIsDeviceInBootmode())))
      {
        fillListView();
      }
      else
      {
        statusBarPanel_Status.Text = Localization.GetResString(DTMLib.Config.DefaultResource + "LBL_SHOWMAPPINGTABLE_STATUS_NOMAPPING");
      }
    }

    private void fillListView()
    {
      // Clearing first makes each refill replace the rows instead of appending a second copy after
      // every completed event.
      listView_MappingTableNo1.Items.Clear();

      foreach (DeviceTableEntrySubDevice deviceEntry in mDeviceTable.SubdeviceEntries)
      {
        // Sub-items follow the header order set in InitializeComponent, and empty strings keep the
        // later columns aligned when a value is missing.
        int CanId = deviceEntry.BusId;
        ListViewItem item = new ListViewItem(CanId.ToString());

        string strUserId = "";

        // A UserId of -1 means none is assigned and is shown as an empty cell.
        if (deviceEntry.UserId != -1)
        {
          strUserId = deviceEntry.UserId.ToString();
        }

        item.SubItems.Add(strUserId);

        string strModuleType = "";

        if (deviceEntry.ModuleType == ModuleType.Drive)
        {
          strModuleType = Localization.GetResString(DTMLib.Config.DefaultResource + "LBL_MODULETYPE_DRIVE");
        }
        else if (deviceEntry.ModuleType == ModuleType.Fieldbus)
        {
          strModuleType = Localization.GetResString(DTMLib.Config.DefaultResource + "LBL_MODULETYPE_FIELDBUS");
        }
        // The device type adds a suffix to the module text. For example, a Fieldbus entry of type
        // PumpDrivePROFI shows the fieldbus label followed by the PROFIBUS label in parentheses;
        // other types add nothing.
        switch (deviceEntry.DeviceType)
        {
          case DeviceTypesId.PumpDrivePROFI:
            strModuleType += " (" + Localization.GetResString(DTMLib.Config.DefaultResource + "LBL_MODULE_PROFIBUS") + ")";
            break;
          case DeviceTypesId.PumpDriveLON:
            strModuleType += " (" + Localization.GetResString(DTMLib.Config.DefaultResource + "LBL_MODULE_LON") + ")";
            break;
          case DeviceTypesId.DeviceBootMode:
            strModuleType += " (Boot Mode)";
            break;
        }

        item.SubItems.Add(strModuleType);

        string strInsideHMI = "";

        // Short-circuit evaluation runs the cast only for Drive entries, which are expected to be
        // DeviceTableEntryDrive.
        if (deviceEntry.ModuleType == ModuleType.Drive && ((DeviceTableEntryDrive)deviceEntry).InsideHmi)
        {
          strInsideHMI = "x";
        }

        item.SubItems.Add(strInsideHMI);

        string strSerialnumber = "";

        if (deviceEntry.SerialNumber != null)
        {
          strSerialnumber = deviceEntry.SerialNumber.Number;
        }

        item.SubItems.Add(strSerialnumber);

        string strSoftVersion = "";

        if (deviceEntry.SoftwareVersion != null && deviceEntry.SoftwareVersion.Length > 0)
        {
          strSoftVersion = deviceEntry.SoftwareVersion;
        }
        item.SubItems.Add(strSoftVersion);

        string strBinFileVersion = "";

        // A BinfileVersion of -1 means no version is known and is shown as an empty cell.
        if (deviceEntry.BinfileVersion != -1L)
        {
          strBinFileVersion = deviceEntry.BinfileVersion.ToString();
        }

        item.SubItems.Add(strBinFileVersion);

        listView_MappingTableNo1.Items.Add(item);
      }

      statusBarPanel_Status.Text = "Status: Ok";
    }

    /// <summary>
    /// Called when device information has been gathered; it repeats the connection and boot-mode
    /// check rather than filling unconditionally.
    /// </summary>
    private void OnMappingTableCompleted(IOJobManager ioJobManager)
    {
        prepareAndFill();
    }

    private void mSerialDriver_OnCloseSerialDriver(Object sender, EventArgs e)
    {
      listView_MappingTableNo1.Items.Clear();
      statusBarPanel_Status.Text = Localization.GetResString(DTMLib.Config.DefaultResource + "LBL_SHOWMAPPINGTABLE_STATUS_NOMAPPING");
    }

    // ------------------------ UI STUFF ------------------------
    private void InitializeUI()
    {
      InitializeComponent( );
      this.Width++;// --> to make layout switch
    }
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ShowMappingTableControl));
      this.statusBar_Bottom = new System.Windows.Forms.StatusBar();
      this.statusBarPanel_Status = new System.Windows.Forms.StatusBarPanel();
      this.tabControl_Main = new System.Windows.Forms.TabControl();
      this.tabPage_No1 = new System.Windows.Forms.TabPage();
      this.listView_MappingTableNo1 = new System.Windows.Forms.ListView();
      this.columnHeader_CanIDs = new System.Windows.Forms.ColumnHeader();
      this.columnHeader_UserIDs = new System.Windows.Forms.ColumnHeader();
      this.columnHeader_Module = new System.Windows.Forms.ColumnHeader();
      this.columnHeader_InsideHMI = new System.Windows.Forms.ColumnHeader();
      this.columnHeader_SerialNumber = new System.Windows.Forms.ColumnHeader();
      this.columnHeader_SoftwareVersion = new System.Windows.Forms.ColumnHeader();
      this.columnHeader_BinFileVersion = new System.Windows.Forms.ColumnHeader();
      this.resourceManagerSetter1 = new Ixmetia.Common.Localization.ResourceManagerSetter();
      resources = new LocalizationManagerResourceManager(Localization, typeof(ShowMappingTableControl));
      ((System.ComponentModel.ISupportInitialize)(this.statusBarPanel_Status)).BeginInit();
      this.tabControl_Main.SuspendLayout();
      this.tabPage_No1.SuspendLayout();
      this.SuspendLayout();
      // 
      // statusBar_Bottom
      // 
      resources.ApplyResources(this.statusBar_Bottom, "statusBar_Bottom");
      this.statusBar_Bottom.Name = "statusBar_Bottom";
      this.statusBar_Bottom.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
            this.statusBarPanel_Status});
      this.statusBar_Bottom.ShowPanels = true;
      // 
      // statusBarPanel_Status
      // 
      resources.ApplyResources(this.statusBarPanel_Status, "statusBarPanel_Status");
      // 
      // tabControl_Main
      // 
      this.tabControl_Main.Controls.Add(this.tabPage_No1);
      resources.ApplyResources(this.tabControl_Main, "tabControl_Main");
      this.tabControl_Main.Name = "tabControl_Main";
      this.tabControl_Main.SelectedIndex = 0;
      // 
      // tabPage_No1
      // 
      resources.ApplyResources(this.tabPage_No1, "tabPage_No1");
      this.tabPage_No1.Controls.Add(this.listView_MappingTableNo1);
      this.tabPage_No1.Name = "tabPage_No1";
      // 
      // listView_MappingTableNo1
      // 
      this.listView_MappingTableNo1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader_CanIDs,
            this.columnHeader_UserIDs,
            this.columnHeader_Module,
            this.columnHeader_InsideHMI,
            this.columnHeader_SerialNumber,
            this.columnHeader_SoftwareVersion,
            this.columnHeader_BinFileVersion});
      resources.ApplyResources(this.listView_MappingTableNo1, "listView_MappingTableNo1");
      this.listView_MappingTableNo1.GridLines = true;
      this.listView_MappingTableNo1.Name = "listView_MappingTableNo1";
      this.listView_MappingTableNo1.UseCompatibleStateImageBehavior = false;
      this.listView_MappingTableNo1.View = System.Windows.Forms.View.Details;
      // 
      // columnHeader_CanIDs
      // 
      resources.ApplyResources(this.columnHeader_CanIDs, "columnHeader_CanIDs");
      // 
      // columnHeader_UserIDs
      // 
      resources.ApplyResources(this.columnHeader_UserIDs, "columnHeader_UserIDs");
      // 
      // columnHeader_Module
      // 
      resources.ApplyResources(this.columnHeader_Module, "columnHeader_Module");
      // 
      // columnHeader_InsideHMI
      // 
      resources.ApplyResources(this.columnHeader_InsideHMI, "columnHeader_InsideHMI");
      // 
      // columnHeader_SerialNumber
      // 
      resources.ApplyResources(this.columnHeader_SerialNumber, "columnHeader_SerialNumber");
      // 
      // columnHeader_SoftwareVersion
      // 
      resources.ApplyResources(this.columnHeader_SoftwareVersion, "columnHeader_SoftwareVersion");
      // 
      // columnHeader_BinFileVersion
      // 
      resources.ApplyResources(this.columnHeader_BinFileVersion, "columnHeader_BinFileVersion");
      // 
      // resourceManagerSetter1
      // 
      this.resourceManagerSetter1.LocalizationManager = "Localization";
      // 
      // ShowMappingTableControl
      // 
      this.Controls.Add(this.tabControl_Main);
      this.Controls.Add(this.statusBar_Bottom);
      this.Name = "ShowMappingTableControl";
      resources.ApplyResources(this, "$this");
      ((System.ComponentModel.ISupportInitialize)(this.statusBarPanel_Status)).EndInit();
      this.tabControl_Main.ResumeLayout(false);
      this.tabPage_No1.ResumeLayout(false);
      this.ResumeLayout(false);

    }
  }
}
