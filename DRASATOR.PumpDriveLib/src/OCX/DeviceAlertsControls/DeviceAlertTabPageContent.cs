/*
 * Displays one sub-device's active alarms and warnings in two lists and acknowledges alarms
 * online. The constructor first resolves the managers from the kernel configuration, then looks up
 * the Alarm and Warning register parameters and reads their values from the edit data set, and
 * only after that builds the controls. UpdateTabPage turns each value's set bits into list rows.
 * The acknowledge buttons send requests through the online manager, and its callbacks update
 * progress, re-enable the buttons and raise AlarmsAcknowleged when a reply has no errors.
 */
using System;
using DRASATOR.DTMLib;
using Ixmetia.DTMKit;
using System.Resources;
using System.Collections;
using System.Windows.Forms;
using Ixmetia.DTMKit.Localisation;
using DRASATOR.PumpDriveLib.Parameter;
using System.Security.Permissions;
using Ixmetia.DTMKit.DeviceDescription;


using DRASATOR.DTMLib.DeviceTypes;
using DRASATOR.DTMLib.Parameter;
using DRASATOR.PumpDriveLib.Devices.Fieldbus;

namespace DRASATOR.PumpDriveLib.OCX.DeviceAlertsControls
{
  public partial class DeviceAlertTabPageContent : UserControl
 {
  private Ixmetia.DTMKit.Engine.Kernel mKernel = null;
  private DRASATORSubDevice mSubDevice = null;
  private DRASATOR.PumpDriveLib.Parameter.Manager mParamManager = null;
  private DRASATOR.DTMLib.Parameter.Manager mDRASATORManager = null;
  private ArrayList mAllAlertParameters = new ArrayList();
  private Ixmetia.DTMKit.DeviceDescription.ParameterDataSet mEditDataSet = null;
  private DRASATOR.PumpDriveLib.Parameter.OnlineManager mOnlineManager = null;

  private Ixmetia.DTMKit.DeviceDescription.Parameter pAlarms = null;
  private Ixmetia.DTMKit.DeviceDescription.Parameter pWarnings = null;

  private ParameterValue pAlarmsVal = null;
  private ParameterValue pWarningsVal = null;
  /// <summary>
  /// Counts the replies still awaited for the current selected-alarm acknowledgement; it is set on
  /// click and counted down in AcknowledgeSingleDelegateHandler.
  /// </summary>
  private int mCheckedAlarmsCounter = 0;

  /// <summary>
  /// Holds the Alarm and Warning parameters, in that order, once the constructor has run.
  /// </summary>
  public ArrayList AllAlertParameters { get { return mAllAlertParameters; } }

  public DeviceAlertTabPageContent(ParameterDataSet editDataSet, Ixmetia.DTMKit.DTMBObase bo, Ixmetia.DTMKit.Engine.Kernel kernel, DRASATORSubDevice subDev)
  {
   this.mKernel = kernel;
   this.mSubDevice = subDev;
   this.mEditDataSet = editDataSet;
   // InitParams needs the mParamManager that InitBasics sets, and neither method touches the
   // controls, so both can run before InitializeComponent.
   InitBasics();
   InitParams();
   InitializeComponent();
  }

  private void InitBasics()
  {
            mOnlineManager = (this.mKernel.Configuration.Parameters as DRASATOR.DTMLib.Parameters).DRASATOROnlineManager as DRASATOR.PumpDriveLib.Parameter.OnlineManager;
            mParamManager = (DRASATOR.PumpDriveLib.Parameter.Manager)((Ixmetia.DTMKit.DeviceDescription.Parameters)this.mKernel.Configuration.Parameters).Manager;
            mDRASATORManager = (this.mKernel.Configuration.Parameters as DRASATOR.PumpDriveLib.DTMHandler.Parameters).DRASATORManager;
  }

  private void InitParams()
  {
   // Both registers are looked up by this sub-device's number, so one control serves one
   // sub-device.
   this.pAlarms = mParamManager.GetParameter((uint)mSubDevice.NSubDev, Registers.Alarm);
   this.pWarnings = mParamManager.GetParameter((uint)mSubDevice.NSubDev, Registers.Warning);

   this.mAllAlertParameters.Add(pAlarms);
   this.mAllAlertParameters.Add(pWarnings);

   pAlarmsVal = mEditDataSet.Read(pAlarms);
   pWarningsVal = mEditDataSet.Read(pWarnings);
  }

  private enum FillTypeEnum { Alarm = 1, Warning, };

  private void Fill(FillTypeEnum mFillType, long response)
  {
   if (mFillType == FillTypeEnum.Alarm)
   {
    listView_Alerts.Items.Clear();
   }
   else if (mFillType == FillTypeEnum.Warning)
   {
    listView_Warnings.Items.Clear();
   }

   if (response != 0)
   {
    // Convert.ToString gives the binary digits without leading zeros, and padding to 32 makes
    // index 31 the least significant bit. For a response of 5 the string ends in 101, so indices
    // 31 and 29 are set.
    string bits = Convert.ToString(response, 2);
    bits = bits.PadLeft(32, '0');

    for (int i = 31; i > -1; i--)
    {
     if (bits[i] == '1')
     {
      DeviceView devView = (mDRASATORManager.Views[mSubDevice.TypeName] as DeviceView);
      // With MaxAlerts of 32, index 31 maps to errId 0 and index 29 to errId 2, so errId is the
      // bit's position counted from the least significant end.
      int errId = (DRASATOR.PumpDriveLib.Loader.BinFileSettings.MaxAlerts - 1) - i;

      ListViewItem lvItem = null;
      if (mFillType == FillTypeEnum.Alarm)
      {
       lvItem = new ListViewItem(devView.Alarms[errId].Text.Value);
       listView_Alerts.Items.Add(lvItem);
      }
      else if (mFillType == FillTypeEnum.Warning)
      {
       lvItem = new ListViewItem(devView.Warnings[errId].Text.Value);
       listView_Warnings.Items.Add(lvItem);
      }
      // The tag keeps errId so that the acknowledge click can turn a checked row back into a coil
      // address.
      lvItem.Tag = errId;
     }
    }

   }
  }

  /// <summary>
  /// Error occured
  /// </summary>
  private void ErrorOccured(string errorinfo)
  {
   this.mKernel.OnError(Ixmetia.DTMKit.Localisation.Manager.GetResString(DRASATOR.DTMLib.PumpDriveConfig.DefaultResource + "MSG_TEXT_DEVICEALERTS_COMMERROR", "\n", errorinfo));
  }

  public void SwitchButtonsOnOff(bool onoff)
  {
   if (this.InvokeRequired)
   {
    // Off the UI thread the call is queued and returns at once, and the queued re-run applies the
    // state.
    this.BeginInvoke(new OnRefreshButtonStateDelegate(SwitchButtonsOnOff), new object[] { onoff });
    return;
   }

   if (onoff == true)
   {
    // Enabling is conditional: acknowledge-all needs at least one alarm row, and
    // acknowledge-selected needs at least one checked row.
    bAck_all.Enabled = (listView_Alerts.Items.Count > 0);
    bAck_Selected.Enabled = (listView_Alerts.CheckedItems.Count > 0);
   }
   else
   {
    bAck_all.Enabled = onoff;
    bAck_Selected.Enabled = onoff;
   }


  }

  /// <summary>
  /// Update Tab Page
  /// </summary>
  public void UpdateTabPage()
  {
   long alarmsValue = Convert.ToInt64(pAlarmsVal.Value);
   long warningsValue = Convert.ToInt64(pWarningsVal.Value);

   Fill(FillTypeEnum.Alarm, alarmsValue);
   Fill(FillTypeEnum.Warning, warningsValue);
  }

  public event AlarmsAcknowlegedEventhandler AlarmsAcknowleged;

  protected virtual void OnAlarmsAcknowleged(AlarmsAcknowlegedEventArgs e)
  {
   // Copying the delegate to a local means an unsubscribe after the null test cannot leave a null
   // delegate to invoke.
   AlarmsAcknowlegedEventhandler handler = AlarmsAcknowleged;
   if (handler != null)
   {
    handler(this, e);
   }
  }

  private void bAck_Selected_Click(object sender, EventArgs e)
  {
   if (listView_Alerts.CheckedItems.Count > 0)
   {
    mCheckedAlarmsCounter = listView_Alerts.CheckedItems.Count;
    mKernel.Progress.Max = mCheckedAlarmsCounter;
    mKernel.Progress.OnProgress(0, "Starting");
    SwitchButtonsOnOff(false);

    int canID = -1;
    // The request goes to CanId when the address is an HMI of the pump drive, and to UserId
    // otherwise.
    if (mSubDevice.Address.IsHmiOfPumpDrive)
    {
     canID = mSubDevice.Address.CanId;
    }
    else
    {
     canID = mSubDevice.Address.UserId;
    }

    ArrayList coils = new ArrayList();
    foreach (ListViewItem item in listView_Alerts.CheckedItems)
    {
     // Alarm coils start at 32, so errId 3 becomes coil 35.
     coils.Add((CoilAddress)(32 + (int)item.Tag));
    }

    mOnlineManager.AcknowledgeSelectedAlerts(AcknowledgeSingleDelegateHandler, canID, coils);
   }
  }

  private void AcknowledgeSingleDelegateHandler(Ixmetia.ProtocolContract.AcknowledgeFailure acknowledgeSingle)
  {
   // Each reply counts down. With three checked rows, the first two replies report progress 0 and
   // 1 of 3, and the third finishes the progress and may raise the event.
   if (mCheckedAlarmsCounter <= 1)
   {
    mKernel.Progress.Done();
    // A reply with errors acknowledged nothing; the online manager has already reported them.
    if (acknowledgeSingle.Errors.Count == 0)
    {
     OnAlarmsAcknowleged(AlarmsAcknowlegedEventArgs.Empty);
    }
   }
   else
   {
    int currentval = mKernel.Progress.Max - mCheckedAlarmsCounter;
    mKernel.Progress.OnProgress(currentval, string.Format("Acknowledging Alarm {0} of {1}", currentval, mKernel.Progress.Max));
    mCheckedAlarmsCounter--;
   }
   SwitchButtonsOnOff(true);
  }

  private void bAck_all_Click(object sender, EventArgs e)
  {
   SwitchButtonsOnOff(false);

   int canID = -1;
   if (mSubDevice.Address.IsHmiOfPumpDrive)
   {
    canID = mSubDevice.Address.CanId;
   }
   else
   {
    canID = mSubDevice.Address.UserId;
   }
   mOnlineManager.AcknowledgeAllAlerts(AcknowledgeAllDelegateHandler, canID);
  }
  private void AcknowledgeAllDelegateHandler(Ixmetia.ProtocolContract.AcknowledgeFailure acknowledgeAll)
  {
   // The buttons come back whether or not the reply carried errors.
   SwitchButtonsOnOff(true);
   // A reply with errors acknowledged nothing; the online manager has already reported them.
   if (acknowledgeAll.Errors.Count == 0)
   {
    OnAlarmsAcknowleged(AlarmsAcknowlegedEventArgs.Empty);
   }
  }
                
  private void listView_Alerts_ItemCheck(object sender, ItemCheckEventArgs e)
  {
   // ItemCheck fires before the check state changes, so CheckedItems still contains the row being
   // unchecked. Checking any row always enables acknowledge-selected.
   bool state = (e.NewValue == CheckState.Checked) ? true : false;
   if ((state == false) && listView_Alerts.CheckedItems.Count > 1)
   {
    for (int i = 0; i < listView_Alerts.CheckedItems.Count; i++)
    {
     if (i != e.Index)
     {
      state = listView_Alerts.CheckedItems[0].Checked;
      if (state == true)
       break;
     }
    }
   }
   bAck_Selected.Enabled = state;
  }
 }
}
