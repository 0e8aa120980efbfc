using System;
using System.Linq;
using System.Text;
using DRASATOR.DTMLib.DeviceTypes;
using DRASATOR.DTMLib.Engine;

namespace DRASATOR.PumpDriveLib.Devices
{
  /// <summary>
  /// Names a container from its pump sub device plus any panel and fieldbus sub devices it holds.
  /// </summary>
  public class PumpDriveDeviceContainer : DeviceContainer
  {
    public PumpDriveDeviceContainer(Kernel kernel)
      : base(kernel)
    {
    }

    /// <summary>
    /// gets a name like:
    /// "pump" ' ' + "Id" (+ " + HMI") (+ " + I/O module")
    /// </summary>
    /// <returns>e.g. "P3000 1 + HMI"</returns>
    protected override string GetName()
    {
      StringBuilder nameBuilder = new StringBuilder();
      // Assumes a pump sub device is present; GetId throws when there is none.
      nameBuilder.Append(mPumpSubDevice.DisplayedName);
      // Id is the one-based position of this pump among enabled pumps, e.g. "P3000 2" for the
      // second.
      nameBuilder.Append(" " + this.Id.ToString());
      if (mHMISubDevice != null)
      {
        nameBuilder.Append(" + " + mHMISubDevice.DisplayedName);
      }
      if (mFieldbusSubDevice != null)
      {
        nameBuilder.Append(" + " + mFieldbusSubDevice.DisplayedName);
      }
      return nameBuilder.ToString();
    }

    /// <summary>
    /// gets the id of a container based on the index of the pump of the group of pumps in the dtm manager
    /// </summary>
    /// <returns>int. the id of a container based on the index of the pump of the group of pumps in the dtm manager</returns>
    /// <exception cref="System.Exception">thrown if there is no pump sub device in the container</exception>
    protected override int GetId()
    {
      // Stays -1 if the pump is disabled or is not found among the kernel's sub devices.
      int returnId = -1;
      DRASATORSubDevice pumpSub = GetPumpOfThisContainer();
      if (pumpSub != null)
      {
        int pumpCounter = 0;
        foreach (DRASATORSubDevice currentDevice in mKernel.AllSubDevices)
        {
          // Only enabled pumps are counted, so disabling an earlier pump shifts the numbers of
          // later containers down by one.
          if (currentDevice.IsEnabled && currentDevice.DeviceTypesId == DeviceTypesId.PumpDrive)
          {
            pumpCounter++;
            // Matched by sub device number, not by reference, so the first pump with that number
            // wins.
            if (currentDevice.NSubDev == pumpSub.NSubDev)
            {
              returnId = pumpCounter;
              break;
            }
          }
        }
      }
      else
      {
        throw new Exception("Error in DeviceContainer: There is no pump inside the DeviceContainer!");
      }
      return returnId;
    }

    /// <summary>
    /// gets the pump sub device of this container
    /// </summary>
    /// <returns>DRASATORSubDevice. the pump sub device of this container</returns>
    private DRASATORSubDevice GetPumpOfThisContainer()
    {
      // Returns the first pump found; any further pump in the same container is ignored.
      foreach (DRASATORSubDevice subDevice in mContainedSubDevices)
      {
        if (subDevice.DeviceTypesId == DeviceTypesId.PumpDrive)
        {
          return subDevice;
        }
      }
      return null;
    }
  }
}
