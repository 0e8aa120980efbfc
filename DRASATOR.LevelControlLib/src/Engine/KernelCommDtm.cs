/*
 * Kernel for the communication DTM. User rights follow the device family of the active channel:
 * OnConfig subscribes to channel changes and OnPrepareToRelease unsubscribes. Beta builds refuse
 * to initialize unless beta rights exist for LevelControl or PumpDrive. Online-state events are
 * raised as communication comes up and is released. A configuration manager is created lazily
 * unless the firmware updater has supplied one, and the class also holds plain settings that the
 * updater sets.
 */
using System.Diagnostics;
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.Configuration;
using Ixmetia.DTMKit.Engine;
using Ixmetia.DTMKit.FDT;
using DRASATOR.BusinessModel;
using DRASATOR.DTMLib;
using DRASATOR.DTMLib.DeviceTypes;
using DRASATOR.DTMLib.TopologyScan;
using DRASATOR.ExtensionPlugIn.ComInterfaces;
using DRASATOR.LevelControlLib.Configuration;
using System;
using Ixmetia.Common.Localization;

namespace DRASATOR.LevelControlLib.Engine
{
  /// <summary>
  /// CommDTM-spezifische Implementierung des Kernels.
  /// </summary>
  public class KernelCommDtm : DRASATOR.DTMLib.Engine.Kernel
  {
    /// <summary>
    /// Captured in OnConfig and kept so the handler can be detached in OnPrepareToRelease.
    /// </summary>
    private ChannelSelectionManager mChannelsSelectionManager;
    /// <summary>
    /// When set, the ConfigurationManager property returns this manager in preference to the lazily
    /// created one.
    /// </summary>
    private IConfigurationManager mConfigurationManagerFirmwareManager;
    private IConfigurationManager mConfigurationManager;
    private bool mOverwriteBootloaderFromFirmwareUpdaterExe;
    private bool mIsRunningInFirmwareUpdaterExe = false;
    /// <summary>
    /// Stays -1 until the firmware updater sets it.
    /// </summary>
    private int mDeviceIDFromFirmwareUpdaterExe = -1;
    private string mDtmConfigfilePath = "";

    public KernelCommDtm(DTMBObase bo, KernelConfiguration configuration, DTMInformation information,
                         DRASATORDevice drasatorType, bool isBetaVersion, ILocalizationManager localization)
      : base(bo, configuration, information, drasatorType, isBetaVersion, localization)
    { }


    public override string Tag
    {
      get
      {
        // If BO is not an IAutomaticScan, or the port reads "not found", the tag falls back to the
        // device address.
        IAutomaticScan automaticScan = BO as IAutomaticScan;
        string comPort = automaticScan?.COMPort;
        if (comPort != null && comPort != "not found")
          return comPort;
        else
          return GetDeviceAddress();
      }
    }

    #region Overridden Functions
    protected override string GetFilepathManufacturerIcon()
    {
      return ConfigurationManagerBase.DTMConfigurationCommDTM.DRASATORLogoIconFile;
    }

    protected override ParameterSettings GetParameterSettings()
    {
      // The comm DTM has no parameter settings, so this is null.
      return null;
    }

    /// <summary>
    /// Configures this DTM instance.
    /// </summary>
    protected override bool OnConfig(string xmldoc)
    {
      var channels = Channels as DRASATOR.DTMLib.Channels;
      if (channels != null && channels.ChannelSelectionManager != null)
      {
        mChannelsSelectionManager = channels.ChannelSelectionManager;

        //unregister if it was already registered
        mChannelsSelectionManager.ActiveChannelChanged -= ActiveChannelChangedEventhandler;
        mChannelsSelectionManager.ActiveChannelChanged += ActiveChannelChangedEventhandler;

        // Rights are applied here for the channel that is already active, because the handler
        // fires only on later changes.
        int activeChannelIndex = mChannelsSelectionManager.GetActiveChannelIndex();
        DeviceFamily deviceFamily = GetDeviceFamily(activeChannelIndex);
        // NoFamily leaves the current user rights unchanged.
        if (deviceFamily != DeviceFamily.NoFamily)
        {
          SetUserRights(deviceFamily);
        }
      }
      return true;
    }

    protected override bool OnInitNew(DTMDeviceType _devtyp)
    {
      if (mDtmHasBetaVersion && !mDongleUserRights.CheckBetaVersion(DeviceFamily.LevelControl) && !mDongleUserRights.CheckBetaVersion(DeviceFamily.PumpDrive))
        {
        // Beta Version wird nur freigeschaltet, wenn Beta freigeschaltet ist für 
        //BL (BL-DTM) oder für PD (HitterDTM)
        ShowMessageBetaVersionRightsNeeded();
        // Returning false stops initialization after the message has been shown.
        return false;
      }
      return true;
    }

    protected override bool OnSetCommunicationAfterStateOnline()
    {
      // The online event is raised and the state is set before the base step runs.
      this.IDtmEvents.OnOnlineStateChanged(Systemtag, true);
      SetDTMStateExternal(DTMState.Online);
      return base.OnSetCommunicationAfterStateOnline();
    }

    protected override bool OnBeforePrepareToReleaseCommunication()
    {
      // Marks the DTM as going offline before the release starts.
      this.SetDTMStateExternal(DTMState.GoingOffline);
      return true;
    }

    protected override void OnAfterReleaseCommunication()
    {
      // Logs the process id, window title, thread id and thread name, so the log shows which
      // thread raises the offline event.
      string currentProcessInfo = $"Current Prozess:{Process.GetCurrentProcess().Id}:{Process.GetCurrentProcess().MainWindowTitle}; Current Thread:{System.Threading.Thread.CurrentThread.ManagedThreadId}:{System.Threading.Thread.CurrentThread.Name}";
      BO.FdtLogger.Info("IDtmEvents.OnOnlineStateChanged() " + currentProcessInfo);
      this.IDtmEvents.OnOnlineStateChanged(Systemtag, false);
      BO.FdtLogger.Info("IDtmEvents.OnOnlineStateChanged() finished");
      base.OnAfterReleaseCommunication();
    }
    #endregion Overridden Functions

    public IConfigurationManager ConfigurationManager
    {
      get
      {
          if (mConfigurationManagerFirmwareManager != null)
          return mConfigurationManagerFirmwareManager;
        // Created on first access from the base's static paths. The two-path constructor throws if
        // the CommDTM path is empty or the file is missing.
        if (mConfigurationManager == null)
          mConfigurationManager = new ConfigurationManager(ConfigurationManagerBase.CommDTMConfigFile, ConfigurationManagerBase.FirmwareUpdateConfigFile);
        return mConfigurationManager;
      }
    }

    public void SetConfigurationManagerForFirmwareUpdater(ConfigurationManagerBase configurationManager)
    {
        // Once this is set, the property returns it even if a lazy manager already exists. Setting
        // null restores the lazy one.
        mConfigurationManagerFirmwareManager = configurationManager;
    }

    public bool OverwriteBootloaderFromFirmwareUpdaterExe
    {
      get { return mOverwriteBootloaderFromFirmwareUpdaterExe; }
      set { mOverwriteBootloaderFromFirmwareUpdaterExe = value; }
    }

    public int DeviceIDFromFirmwareUpdaterExe
    {
      get { return mDeviceIDFromFirmwareUpdaterExe; }
      set { mDeviceIDFromFirmwareUpdaterExe = value; }
    }

    public bool IsRunningInFirmwareUpdaterExe
    {
      get { return mIsRunningInFirmwareUpdaterExe; }
      set { mIsRunningInFirmwareUpdaterExe = value; }
    }

    public string DtmConfigfilePathForFirmwareUpdater
    {
      get { return mDtmConfigfilePath; }
      set { mDtmConfigfilePath = value; }
    }
  

    private void ActiveChannelChangedEventhandler(object sender, DRASATOR.DTMLib.ActiveChannelChangedEventArgs e)
    {
      // Events from any other sender type are ignored.
      if (sender is ChannelSelectionManager)
      {
        DeviceFamily deviceFamily = GetDeviceFamily(e.ActiveChannelIndex);
        if (deviceFamily != DeviceFamily.NoFamily)
        {
          SetUserRights(deviceFamily);
        }
      }
    }

    protected override bool OnPrepareToRelease()
    {
      // unregister the eventhandler
      if(mChannelsSelectionManager != null)
      {
        // Detached before the base release, so a released kernel gets no further channel events.
        mChannelsSelectionManager.ActiveChannelChanged -= ActiveChannelChangedEventhandler;
      }

      return base.OnPrepareToRelease();
    }

  }
}
