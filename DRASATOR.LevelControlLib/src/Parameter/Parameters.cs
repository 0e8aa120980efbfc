/*
 * Sets up the level-control parameter handling. The public constructor creates this library's
 * OnlineManager, the chained constructor adds a new Manager, and the last constructor passes
 * DRASATORManager to the online manager. It also builds the firmware zip file manager from the
 * DTMBO's firmware path, unpacked description directory and file prefix.
 */
using DRASATOR.DTMLib.Firmware;
using DRASATOR.DTMLib.Parameter;
using Ixmetia.DTMKit;


namespace DRASATOR.LevelControlLib.Parameter
{
  public class Parameters : DRASATOR.DTMLib.Parameters
  {
    protected FirmwareZipfileManager mFirmwareZipfileManager;

    protected Parameters(DTMBObase bo, DRASATOR.DTMLib.Parameter.OnlineManager onlineMgr)
      : this(bo, new Manager(bo), onlineMgr)
    {
    }

    protected Parameters(DTMBObase bo, Manager manager, DRASATOR.DTMLib.Parameter.OnlineManager onlineMgr)
      : base(bo, manager, onlineMgr)
    {
      (OnlineManager as DRASATOR.DTMLib.Parameter.OnlineManager).SetManager(DRASATORManager);
      mFirmwareZipfileManager = new FirmwareZipfileManager((bo as DTMBO).Settings.FirmwarePath.FullName,
        (bo as DTMBO).Settings.DtmFileSettings.UnpackedParameterDescriptionDirectory.FullName,
        (bo as DTMBO).Settings.FirmwareZipfilePrefix);
    }

    public Parameters(DTMBObase bo) : this(bo, new OnlineManager(bo))
    {
    }

    /// <summary>
    /// Creates this library's device description manager; the cast requires the argument to be a
    /// level-control DTMBO.
    /// </summary>
    public override DRASATOR.DTMLib.Parameter.DeviceDescriptionManager CreateDeviceDescriptionManager(DRASATOR.DTMLib.DTMBO bo)
    {
      return new DeviceDescriptionManager((DTMBO)bo);
    }
  }
}
