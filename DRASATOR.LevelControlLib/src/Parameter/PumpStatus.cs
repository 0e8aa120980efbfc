/*
 * Keeps the level-control pump status that the cyclic updater fills: live data for the current and
 * previous cycle, the active failures, and one PumpInfo per pump. After RegisterHighLevelCommands,
 * responses to ReadLiveData, GetFailures and PumpStatus2 are parsed into these properties, and
 * only error-free responses are taken. The instance also listens to the online manager's
 * up/download-finished event and raises UpdateRequestFinishedEvent while the kernel is online.
 * Backup, restore and copy move list and live data references between instances, while GetCopy
 * builds new live data and pump row objects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DRASATOR.DTMLib;
using DRASATOR.DTMLib.Communication.CyclicUpdateManager;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.ProtocolContract;
using DRASATOR.DTMLib.Parameter;

namespace DRASATOR.LevelControlLib.Parameter
{
  #region Class PumpStatus

  public class PumpStatus : DRASATOR.DTMLib.Parameter.PumpStatus
  {
    #region Member variables

    /// <summary>
    /// Taken from the kernel's parameter configuration in the constructor; its finished event
    /// drives UpdateRequestFinishedEvent.
    /// </summary>
    private OnlineManager mOnlineManager;
    private DRASATOR.DTMLib.DTMBO mBo;
    private string mUploaduuid;
    private ArrayList mPumpParams;
    private ParameterDataSet mDataSet;
    /// <summary>
    /// Set by BackupPumpStatus; RestorePumpStatus takes its lists and live data objects.
    /// </summary>
    private PumpStatus mBackupPumpStatus;
    private PumpStatus mPumpStatus;

    #endregion

    #region Events

    public override event UpdateRequestFinished UpdateRequestFinishedEvent;

    #endregion

    /// <summary>
    /// Subscribes to the online manager at once, so every instance starts attached, including those
    /// created by GetCopy.
    /// </summary>
    public PumpStatus(DRASATOR.DTMLib.DTMBO bo)
    {
      mBo = bo;
      mOnlineManager = (mBo.Kernel.Configuration.Parameters as Ixmetia.DTMKit.DeviceDescription.Parameters).OnlineManager as OnlineManager;
      mOnlineManager.UpDownloadFinishedEvent += UploadPumpStatusFinishedEvent;

      
      LiveDataCurrent = new ReadLiveData();
      LiveDataPrevious = new ReadLiveData();
      ActiveFailures = new List<Failure>();
      PumpInformations = new List<PumpInfo>();
      PumpInformationsBackup = new List<PumpInfo>();
    }

    /// <summary>
    /// Finds the data set entry whose ID equals the given parameter's ID and reads its value. It
    /// returns null for a null parameter or when no ID matches.
    /// </summary>
    private Ixmetia.DTMKit.DeviceDescription.ParameterValue GetParameterValue(Ixmetia.DTMKit.DeviceDescription.Parameter param)
    {
      Ixmetia.DTMKit.DeviceDescription.ParameterValue value = null;
      
      if (param != null)
      {
        foreach (Ixmetia.DTMKit.DeviceDescription.Parameter parameter in mDataSet.ParameterList)
        {
          if (string.Compare(parameter.ID, param.ID) == 0)
          {
            value = mDataSet.Read(parameter);
            break;
          }
        }
      }
      return value;
    }
    
    /// <summary>
    /// Only events with a non-empty Uuid are forwarded. The handler is detached while
    /// UpdateRequestFinishedEvent runs and attached again afterwards, so it is not subscribed while
    /// the subscribers run.
    /// </summary>
    public void UploadPumpStatusFinishedEvent(object sender, Ixmetia.DTMKit.DeviceDescription.UpDownloadFinishedEventArgs e)
    {
      if (String.IsNullOrEmpty(e.Uuid) == false)
      {
        mOnlineManager.UpDownloadFinishedEvent -= UploadPumpStatusFinishedEvent;

        if ((mOnlineManager.Kernel.State == Ixmetia.DTMKit.FDT.DTMState.Online) && (UpdateRequestFinishedEvent != null))
        {
          UpdateRequestFinishedEvent(this);
        }
        mOnlineManager.UpDownloadFinishedEvent += UploadPumpStatusFinishedEvent;
      }
    }

    /// <summary>
    /// The previous snapshot takes the old current values first, and only then does current take
    /// the response. In the other order both would end up equal. A response with errors leaves both
    /// unchanged.
    /// </summary>
    private void OnResponseLifeDataCommand(Command command)
    {
      ReadLiveData readLiveData = command as ReadLiveData;
      if (readLiveData != null && readLiveData.Errors.Count == 0)
      {
        CopyLiveData(LiveDataPrevious, LiveDataCurrent);

        CopyLiveData(LiveDataCurrent, readLiveData);
      }
    }

    /// <summary>
    /// Copies only the pump frequency and the three pulse counters into the existing target object;
    /// nothing happens if either side is null.
    /// </summary>
    private static void CopyLiveData(ReadLiveData target, ReadLiveData source)
    {
      if (source != null && target != null)
      {
        target.FrequencyPump = source.FrequencyPump;
        target.WsdChannel0Pulses = source.WsdChannel0Pulses;
        target.WsdChannel1Pulses = source.WsdChannel1Pulses;
        target.WsdChannel2Pulses = source.WsdChannel2Pulses;
      }
    }

    /// <summary>
    /// Takes the command's failure list itself, not a copy of it.
    /// </summary>
    private void OnResponseActiveFailuresCommand(Command command)
    {
      GetFailures activeFailures = command as GetFailures;
      if (activeFailures != null && activeFailures.Errors.Count == 0)
      {
        ActiveFailures = activeFailures.ActiveFailures;
      }
    }
    
    /// <summary>
    /// Rebuilds the pump rows on each error-free response, one row per entry in entry order. The
    /// list object is cleared and refilled, not replaced.
    /// </summary>
    private void OnResponsePumpStatusCommand(Command command)
    {
      PumpStatus2 pumpStatus = command as PumpStatus2;
      if (pumpStatus != null && pumpStatus.Errors.Count == 0 && PumpInformations != null)
      {
        PumpInformations.Clear();  
        foreach (var pumpEntry in pumpStatus.PumpEntries)
        {
          // The format uses the total hours, then the minutes and seconds parts of the TimeSpan. For
          // example, 3725 s gives "01:02:05".
          TimeSpan ts = TimeSpan.FromSeconds(pumpEntry.OperationSeconds);
          PumpInfo tmpPump = new PumpInfo
          {
            Load = pumpEntry.Load,
            RunningHours = $"{(long)ts.TotalHours:00}:{ts.Minutes:00}:{ts.Seconds:00}",
            NumberOfStarts = pumpEntry.Starts,
            Offline = false,
            ManualOff = false,
            ManualOn = false,
            Error = false
          };
          // Offline, manual on and manual off each set their own flag, and both fault states set
          // Error. Any other state leaves all four flags false.
          switch (pumpEntry.State)
          {
            case (int) PumpStatus2.PumpState.PMP_STATE_OFFLINE:
              tmpPump.Offline = true;
              break;
            case (int) PumpStatus2.PumpState.PMP_STATE_MANU_ON:
              tmpPump.ManualOn = true;
              break;
            case (int) PumpStatus2.PumpState.PMP_STATE_MANU_OFF:
              tmpPump.ManualOff = true;
              break;
            case (int) PumpStatus2.PumpState.PMP_STATE_FAULT:
            case (int) PumpStatus2.PumpState.PMP_STATE_EXTF:
              tmpPump.Error = true;
              break;
          }
          PumpInformations.Add(tmpPump);
        }
      }
    } 

    #region IPumpStatus properties

    public List<PumpInfo> PumpInformations { get; private set; }

    public List<PumpInfo> PumpInformationsBackup { get; private set; }

    public ReadLiveData LiveDataCurrent { get; private set; }

    public ReadLiveData LiveDataPrevious { get; private set; }

    public List<Failure> ActiveFailures { get; private set; }
    #endregion


    
    public PumpStatus GetPumpStatus => mPumpStatus;
    
    #region IPumpStatus Functions
    
    /// <summary>
    /// The backup is taken with GetCopy, so live data and pump rows are copies and later changes to
    /// this instance are not seen in the backup.
    /// </summary>
    public override void BackupPumpStatus()
    {
      mBackupPumpStatus = GetCopy() as PumpStatus;
    }

    /// <summary>
    /// Takes the other instance's list and live data references, so both then share the same
    /// objects; an argument of another type changes nothing.
    /// </summary>
    public override void Copy(DRASATOR.DTMLib.Parameter.PumpStatus ps)
    {
      PumpStatus tmpPumpStatus = ps as PumpStatus;
      if (tmpPumpStatus != null)
      {
        this.ActiveFailures = tmpPumpStatus.ActiveFailures;
        this.LiveDataCurrent = tmpPumpStatus.LiveDataCurrent;
        this.PumpInformations = tmpPumpStatus.PumpInformations;
        this.LiveDataPrevious = tmpPumpStatus.LiveDataPrevious;
      }
    }

    /// <summary>
    /// Requires an earlier BackupPumpStatus. The backup's objects are taken as references, so later
    /// in-place updates, such as the live data copy or the pump row rebuild, act on the backup's
    /// objects as well.
    /// </summary>
    public override void RestorePumpStatus()
    {
      this.ActiveFailures = mBackupPumpStatus.ActiveFailures;
      this.LiveDataCurrent = mBackupPumpStatus.LiveDataCurrent;
      this.LiveDataPrevious = mBackupPumpStatus.LiveDataPrevious;
      this.PumpInformations = mBackupPumpStatus.PumpInformations;
    }

    /// <summary>
    /// Live data values and pump rows are copied into new objects, but the failure list is shared
    /// with this instance. The copied rows are built in PumpInformationsBackup, which is a new list on
    /// each call and then handed to the copy.
    /// </summary>
    public override DRASATOR.DTMLib.Parameter.PumpStatus GetCopy()
    {
      PumpStatus tmpStatus = new PumpStatus(mBo);
      // A copy holds data only and follows no upload, so it does not stay subscribed to the online
      // manager.
      tmpStatus.PrepareToReleaseDTM2();
      // The failure list is shared by reference; when it is null, the copy keeps the empty list
      // from its constructor.
      if (ActiveFailures != null)
      {
        tmpStatus.ActiveFailures = ActiveFailures;
      }

      // The values go into the ReadLiveData object made by the copy's constructor; when this side
      // is null, the copy keeps a new empty object.
      if (LiveDataCurrent != null)
      {
        CopyLiveData(tmpStatus.LiveDataCurrent, LiveDataCurrent);
      }

      if (PumpInformations != null)
      {
        PumpInformationsBackup = new List<PumpInfo>();
        foreach (PumpInfo pumpInfo in PumpInformations)
        {
          PumpInfo pumpInfoBackup = new PumpInfo();
          pumpInfoBackup.Error = pumpInfo.Error;
          pumpInfoBackup.Load = pumpInfo.Load;
          pumpInfoBackup.ManualOff = pumpInfo.ManualOff;
          pumpInfoBackup.ManualOn = pumpInfo.ManualOn;
          pumpInfoBackup.NumberOfFailures = pumpInfo.NumberOfFailures;
          pumpInfoBackup.NumberOfStarts = pumpInfo.NumberOfStarts;
          pumpInfoBackup.Offline = pumpInfo.Offline;
          pumpInfoBackup.Pumptype = pumpInfo.Pumptype;
          // Every PumpInfo field, Pumptype included, is copied, so each row of the copy matches
          // its source in value.
          pumpInfoBackup.RunningHours = pumpInfo.RunningHours;

          PumpInformationsBackup.Add(pumpInfoBackup);
        }

        tmpStatus.PumpInformations = PumpInformationsBackup;
      }

      if (LiveDataPrevious != null)
      {
        CopyLiveData(tmpStatus.LiveDataPrevious, LiveDataPrevious);
      }

      return tmpStatus;
    }

    /// <summary>
    /// Removes this instance's handler from the online manager's finished event; GetCopy calls it
    /// on each copy it creates.
    /// </summary>
    public void PrepareToReleaseDTM2()
    {
      if (mOnlineManager != null)
      {
        mOnlineManager.UpDownloadFinishedEvent -= UploadPumpStatusFinishedEvent;
      }
    }

    #endregion
    /// <summary>
    /// Register the response processing for the high level commands
    /// </summary>
    /// <param name="cyclicUpdater"></param>
    public void RegisterHighLevelCommands(ICyclicUpdater cyclicUpdater)
    {
      // Each registration is keyed by this instance's runtime type, which
      // UnregisterHighLevelCommands uses to remove them. The callbacks ignore the data set
      // argument.
      cyclicUpdater.RegisterViewForHighLevelCommand<ReadLiveData>(GetType(), (command, dataSet) => OnResponseLifeDataCommand(command));
      cyclicUpdater.RegisterViewForHighLevelCommand<GetFailures>(GetType(), (command, dataSet) => OnResponseActiveFailuresCommand(command));
      cyclicUpdater.RegisterViewForHighLevelCommand<PumpStatus2>(GetType(), (command, dataSet) => OnResponsePumpStatusCommand(command));
    }

    public void UnregisterHighLevelCommands(ICyclicUpdater cyclicUpdater)
    {
      // Unregisters by runtime type, the same key used in RegisterHighLevelCommands.
      cyclicUpdater.UnregisterView(GetType());
    }
  }

  #endregion
}
