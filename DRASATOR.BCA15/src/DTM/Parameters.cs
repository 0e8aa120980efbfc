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
    public class Parameters : DRASATOR.LevelControlLib.Parameter.ParametersNew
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
            return base.OnSetDevice(devicetype);
        }
        #endregion


    }
}
