using DRASATOR.PM.DTM;
using Ixmetia.DTMKit.COMUtil;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.DTMKit.FDT;

using DRASATOR.LevelControlLib.Parameter;

namespace DRASATOR.PM.DTM
{
    /// <summary>
    /// Defines the device parameters of the PumpMeter.
    /// </summary>
    public class Parameters : DRASATOR.LevelControlLib.Parameter.ParametersNew
    {
        /// <summary>
        /// Creates a new instance.
        /// </summary>
        public Parameters(Ixmetia.DTMKit.DTMBObase bo): base(bo)
        {
        }
        /// <summary>
        /// Handle device type change
        /// </summary>
        /// <param name="devicetype">The device type which will now be connected to the DTM (SUPPORT, ADMIN, DRASATOR).</param>
        /// <returns>true if the support of the new device type is ok</returns>
        public override bool OnSetDevice(DTMDeviceType devicetype)
        {
            // The result of the base is passed through unchanged.
            return base.OnSetDevice(devicetype);
        }
    }
}
