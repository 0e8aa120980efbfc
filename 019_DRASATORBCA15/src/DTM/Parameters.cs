using DRASATOR.LevelControlLib.Parameter;
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.Engine;
using Ixmetia.DTMKit.FDT;
using ParaManager = DRASATOR.LevelControlLib.Parameter.Manager; // just to avoid the namespace being written always
using DRASATOR.LevelControlLib;

namespace DRASATOR.BCA15.DTM
{
    /// <summary>
    /// Parameters
    /// </summary>
    public class Parameters : DRASATOR.LevelControlLib.Parameter.Parameters
    {
        /// <summary>
        /// Construstor
        /// </summary>
        /// <param name="bo">DTM instance</param>
        public Parameters(DTMBObase bo) : base(bo) {}

        #region FDT Calls

        /// <summary>
        /// &lt;IMPORTANT&gt; Create NEW instances form parameters with every call
        /// Parameter values can be read but not written here
        /// </summary>
        public override bool OnSetDevice(DTMDeviceType devicetype)
        {
            // Gets the manager through the kernel configuration, so the kernel must already be
            // built with a parameter set of the DeviceDescription type.
            Ixmetia.DTMKit.DeviceDescription.Parameters paraParameters = (Ixmetia.DTMKit.DeviceDescription.Parameters)BO.Kernel.Configuration.Parameters;
            ParaManager manager = (ParaManager)paraParameters.Manager;

            // New parameter instances are created before the base call, so the base works with a
            // fresh set each time the device is set.
            manager.CreateNewParameters();

            return base.OnSetDevice(devicetype);
        }
        #endregion


    }
}
