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
    public class Parameters : DRASATOR.LevelControlLib.Parameter.Parameters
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
            // The description parameters and their manager are fetched but not used; the cast
            // throws if the kernel holds another Parameters type.
            Ixmetia.DTMKit.DeviceDescription.Parameters dp= (Ixmetia.DTMKit.DeviceDescription.Parameters)this.BO.Kernel.Configuration.Parameters;
            Manager dm =( (Manager)(dp.Manager));

            // Everything device-specific is left to the base implementation.
            bool returnValue = base.OnSetDevice(devicetype);

            return returnValue;
        }
        #endregion

        
    }
}
