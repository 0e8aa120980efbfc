/*
 * Supplies this device's parameter set by deriving from the library's ParametersNew and passing
 * the owning DTM object straight to it.
 */
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.FDT;
using Ixmetia.DTMKit.Engine;
using Ixmetia.DTMKit.DeviceDescription;
using DRASATOR.LevelControlLib.Parameter;

namespace DRASATOR.BCB.DTM
{
    /// <summary>
    /// Summary description for Parameters.
    /// </summary>
    public class Parameters : DRASATOR.LevelControlLib.Parameter.ParametersNew
    {

        #region constructor
        public Parameters(DTMBObase bo)
            : base(bo)
        {

        }
        #endregion

        #region OnSetDevice
        /// <summary>
        /// OnSetDevice
        /// </summary>
        public override bool OnSetDevice(Ixmetia.DTMKit.FDT.DTMDeviceType devicetype)
        {
            // Delegates entirely to the base and returns its result unchanged, adding no
            // device-specific handling.
            return base.OnSetDevice(devicetype);
        }
        #endregion

        
    }
}
