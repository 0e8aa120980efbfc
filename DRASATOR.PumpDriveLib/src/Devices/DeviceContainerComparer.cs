using System.Collections.Generic;
using DRASATOR.DTMLib.DeviceTypes;

namespace DRASATOR.PumpDriveLib.Devices
{
    /// <summary>
    /// Orders device containers by their Id, that is by the position of their pump.
    /// </summary>
    public class DeviceContainerComparer : IComparer<DeviceContainer>
    {
        public int Compare(DeviceContainer x, DeviceContainer y)
        {
            return x.Id.CompareTo(y.Id);
        }
    }
}
