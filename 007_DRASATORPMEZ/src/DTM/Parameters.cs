using Ixmetia.DTMKit;
using Ixmetia.DTMKit.Engine;
using Ixmetia.DTMKit.FDT;
using DRASATOR.LevelControlLib.Parameter;
using DRASATOR.LevelControlLib;
using Ixmetia.DTMKit.Devices;
using DRASATOR.LevelControlLib.Configuration;
using DeviceCatalogTool;
using Ixmetia.DTMKit.DeviceDescription;
using DRASATOR.LevelControlLib.Engine;
using Ixmetia.DTMKit.Cache;

namespace DRASATOR.PMEZ.DTM
{
    /// <summary>
    /// Device-specific parameter set that the DTM kernel is built with; it adds nothing to the
    /// shared LevelControlLib parameters beyond the device hook below.
    /// </summary>
    public class Parameters : LevelControlLib.Parameter.Parameters
    {
        public Parameters(DTMBObase bo)
            : base(bo) {
        }

        public override bool OnSetDevice(DTMDeviceType devicetype) {
            // These casts throw InvalidCastException if the kernel was configured with a different
            // parameter or manager type; the results are not used afterwards.
            var deviceInfo = (DeviceInfo)this.BO.Kernel.Configuration.Parameters;
            var manager = (Manager)deviceInfo.Manager;
            // The shared base decides the outcome, so its return value is passed through
            // unchanged.
            bool ret = base.OnSetDevice(devicetype);
            return ret;
        }

    }
}
