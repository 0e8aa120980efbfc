using Ixmetia.DTMKit;
using DRASATOR.LevelControlLib.Configuration;
using Ixmetia.DTMKit.FDT;

namespace DRASATOR.HA.DTM
{
    public class Parameters : DRASATOR.LevelControlLib.Parameter.ParametersNew
    {
        public Parameters(DTMBObase bo) : base(bo){ }

        /// <summary>
        /// The casts below throw if the kernel's parameter configuration or its manager is of
        /// another type; neither local is used after that.
        /// </summary>
        public override bool OnSetDevice(DTMDeviceType devicetype)
        {            
            // The base result is passed on unchanged.
            bool b = base.OnSetDevice(devicetype);

            return b;
        }
    }
}
