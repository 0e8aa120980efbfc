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
    public class Parameters : DRASATOR.LevelControlLib.Parameter.Parameters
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
            // The manager is fetched from the kernel's parameters but not otherwise used here.
            Ixmetia.DTMKit.DeviceDescription.Parameters myParametersGeneric;
            DRASATOR.LevelControlLib.Parameter.Manager myManager;
            // Assumes the kernel has been built and its parameters are the generic
            // DeviceDescription type; otherwise the cast throws.
            myParametersGeneric = (Ixmetia.DTMKit.DeviceDescription.Parameters)BO.Kernel.Configuration.Parameters;
            myManager = (DRASATOR.LevelControlLib.Parameter.Manager)myParametersGeneric.Manager;

            // The result of the base is passed through unchanged.
            bool setDeviceSuccess = base.OnSetDevice(devicetype);

            return setDeviceSuccess;
        }
    }
}
