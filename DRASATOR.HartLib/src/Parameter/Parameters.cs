using Ixmetia.DTMKit.DeviceDescription;
using DRASATOR.DTMLib.Parameter;

namespace DRASATOR.HartLib.Parameter
{
  /// <summary>
  /// This class is the Hart specific holder for the complete set of device specific data.
  /// Added hack to prevent "self" Transactions @ start time (disconnect-request)
  /// </summary>
  public class Parameters : DRASATOR.LevelControlLib.Parameter.Parameters
  {
    /// <summary>
    /// Stays true until the first SetFdtTagParameter call that finds a device tag value.
    /// </summary>
    bool mHack_CalledForTheFirstTime = true;
    /// <summary>
    /// Standard constructor
    /// </summary>
    /// <param name="bo">Business object reference</param>
    public Parameters(Ixmetia.DTMKit.DTMBObase bo)
      : base(bo, new Manager(bo), new OnlineManager(bo))
    {}

    public override DRASATOR.DTMLib.Parameter.DeviceDescriptionManager CreateDeviceDescriptionManager(DTMLib.DTMBO bo)
    {
      return new DeviceDescriptionManager((LevelControlLib.DTMBO)bo);
    }

    protected override bool SetFdtTagParameter(string fdtTag)
    {
        bool result = false;

        Ixmetia.DTMKit.DeviceDescription.Parameter deviceTagParameter = ((Manager)Manager).GetParameter(HartInternalIds.DeviceTag);
        if (deviceTagParameter != null)
        {
            ParameterValue deivceTagParameterValue = mManager.InstanceDataSet.Read(deviceTagParameter);
            if (deivceTagParameterValue != null)
            {
                // On the first call the incoming tag is replaced by the device's own tag value.
                // The frame's tag is therefore not applied at startup and the stored value is
                // kept.
                if (mHack_CalledForTheFirstTime) // QUICK HACK to fix issue that returns first name of instance transaction requests
                {
                    fdtTag = deivceTagParameterValue.DisplayValue;
                    mHack_CalledForTheFirstTime = false;
                }
                // Set only when the device tag parameter and its instance value exist. Otherwise
                // false is returned and nothing changes.
                deivceTagParameterValue.SetDisplayValue(fdtTag, false);
                result = true;
            }
        }

        return result;

    }
  }
}
