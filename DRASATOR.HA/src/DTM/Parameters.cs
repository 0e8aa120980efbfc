/*
 * HA DTM parameter set that hands the business object and each device selection straight to the
 * level-control base class.
 */
using Ixmetia.DTMKit;
using DRASATOR.LevelControlLib.Configuration;
using Ixmetia.DTMKit.FDT;

namespace DRASATOR.HA.DTM
{
    public class Parameters : DRASATOR.LevelControlLib.Parameter.ParametersNew
    {
        public Parameters(DTMBObase bo) : base(bo){ }

        public override bool OnSetDevice(DTMDeviceType devicetype)
        {            
            // The base result is passed on unchanged.
            return base.OnSetDevice(devicetype);
        }
    }
}
