/*
 * Lists the devices from the kernel's communication device table, ordered by their DeviceDetection
 * value, or an empty sequence when no table is returned.
 */
using System.Collections.Generic;
using System.Linq;
using DRASATOR.IDTMLib.DeviceInformation;
using Ixmetia.DTMKit.Engine;

namespace DRASATOR.IDTMLib.DeviceInformation
{
    public static class KernelExtensions
    {
        public static IEnumerable<IDeviceMain3> GetDetectedDevices(this IKernel kernel)
        {
            // A null IFdtCommunication makes the ?. call yield null.
            var deviceTable = ((IChannelServices)kernel.IFdtCommunication)?.GetDeviceTable();

            return deviceTable == null
                ? Enumerable.Empty<IDeviceMain3>()
                : deviceTable.Devices.Cast<IDeviceMain3>().OrderBy(d => d.DeviceDetection);
        }
    }
}
