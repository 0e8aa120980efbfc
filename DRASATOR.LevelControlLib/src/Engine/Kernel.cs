using System.Linq;
using System.Collections.Generic;
using System;
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.Configuration;
using Ixmetia.DTMKit.Engine;
using Ixmetia.DTMKit.FDT;
using Jigfdt.Fdt100;
using DRASATOR.BusinessModel;
using DRASATOR.DTMLib;

using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.DeviceTypes;
using DRASATOR.DTMLib.TopologyScan;
using DRASATOR.LevelControlLib.Configuration;
using DRASATOR.ExtensionPlugIn.ComInterfaces;

using DRASATOR.IDTMLib.DeviceInformation;
using Ixmetia.Common.Localization;

namespace DRASATOR.LevelControlLib.Engine
{
  /// <summary>
  /// Kernel for the level-control DTM. It fills in the device identity from the directly connected
  /// slave and builds the tag from the COM port.
  /// </summary>
  public class Kernel : DRASATOR.DTMLib.Engine.Kernel
  {
    private string mSerialNumber;
    private string mFirmwareVersion;

    // constructor used for LevelControlDTM
    public Kernel(DTMBObase bo, KernelConfiguration configuration, DTMInformation information, DRASATORDevice ksbtype,
                  bool isBetaVersion, ILocalizationManager localization)
      : base(bo, configuration, information, ksbtype, isBetaVersion, localization)
    {
      // Builds the default device container at once, so mDeviceContainers is filled before any
      // other member runs.
      SetDefaultDeviceConfiguration();
    }

    public override string Tag
    {
      get
      {
        // Gives the short device name, e.g. "DRASATOR-X DTM" becomes "TO-X", because Substring(3)
        // drops only three characters and the trailing "DTM" is removed.
        string deviceName = TrimDeviceName(DeviceName);

        string comPort = GetComPort();
        // "not found" is treated like null, so the tag falls back to the bare device name.
        if (comPort != null && comPort != "not found")
          return comPort + " " + deviceName;
        else
          return deviceName;
      }
    }

    #region Overridden Functions

    protected override string GetFilepathManufacturerIcon()
    {
      return ((DTMBO)BO).Settings.DtmFileSettings.DRASATORLogoIconFile.FullName;
    }

    protected override ParameterSettings GetParameterSettings()
    {
      return ((DTMBO)BO).Settings.ParameterSettings;
    }

    protected override int OnGetDeviceId()
    {
      return DTMBO.DeviceID(BO.GetType());

    }

    public override string GetDeviceIdentificationInfo(string protocolID)
    {
      // Both values are cached after the first lookup. If no connected slave is found, they stay
      // null and the lookup runs again on the next call.
      if (mSerialNumber == null || mFirmwareVersion == null)
      {
        // Only one Slave device can be connected (by any Slaveadress)
        // Search for an already connected Slave to device
        var myDetectedDevices = this.GetDetectedDevices();
        // SingleOrDefault throws if more than one detected device reports IsDirectlyConnected.
        var connectedSlaveDevice = myDetectedDevices.SingleOrDefault(device => device.IsDirectlyConnected);
        mSerialNumber = connectedSlaveDevice?.SerialNumber;
        mFirmwareVersion = connectedSlaveDevice?.FirmwareVersion;
      }

      int deviceId = GetDeviceID();
      // A device ID of -1 yields an empty string instead of an identification document.
      return deviceId != -1 ? XMLBuilder.BuildDeviceIdentificationInstance(deviceId.ToString(), protocolID, mSerialNumber, mFirmwareVersion) : string.Empty;
    }

    private int GetDeviceID()
    {
      return DTMBO.DeviceID(BO.GetType());
    }

    protected override void SetDefaultDeviceConfiguration()
    {
      var myMainDeviceContainer = new DeviceContainer(this);

      // Only sub-device 0 is enabled and added. The container is added even when no sub-device
      // exists.
      var mySelectedDevice = mDRASATORDeviceType.GetDRASATORSubDevice(0);
      if (mySelectedDevice != null)
      {
        mySelectedDevice.IsEnabled = true;
        myMainDeviceContainer.AddSubDevice(mySelectedDevice);
      }
      this.mDeviceContainers.Add(myMainDeviceContainer);
    }

    #endregion Overridden Functions

    #region private methods
    /// <summary>
    /// Trims the device name: Removes "DRASATOR" from the beginning and "DTM" from the end.
    /// </summary>
    /// <param name="deviceName">Name of the device.</param>
    /// <returns></returns>
    private static string TrimDeviceName(string deviceName)
    {
      if (deviceName.StartsWith("DRASATOR", StringComparison.OrdinalIgnoreCase))
        deviceName = deviceName.Substring(3);
      if (deviceName.EndsWith("DTM", StringComparison.OrdinalIgnoreCase))
        deviceName = deviceName.Remove(deviceName.Length - 3);
      return deviceName.Trim();
    }

    /// <summary>
    /// Returns the com port used by the root DTM.
    /// </summary>
    private string GetComPort()
    {
      string systemtag = null;
      try
      {
        // The root DTM is fetched together with its system tag, and that tag must be released
        // again below.
        IDtm root = TopologyManager.GetRootDtm(out systemtag);
        IAutomaticScan automaticScan = root as IAutomaticScan;
        // If the root does not offer automatic scanning, this returns null and Tag uses the name
        // alone.
        return automaticScan?.COMPort;
      }
      finally
      {
        // finally is needed to make sure ReleaseDtmForSystemTag gets always called
        // Otherwise the DTM would not be released when the device is unplugged and replugged
        if (systemtag != null) TopologyManager.ReleaseDtmForSystemTag(systemtag);
      }
    }
    #endregion
  }
}
