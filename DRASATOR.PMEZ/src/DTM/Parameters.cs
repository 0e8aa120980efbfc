/*
 * Parameter set for this DTM that takes all behaviour from ParametersNew; the constructor hands
 * the business object to the base, and OnSetDevice forwards and returns the base result.
 */
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.Engine;
using Ixmetia.DTMKit.FDT;
using DRASATOR.LevelControlLib.Parameter;
using DRASATOR.LevelControlLib;
using DRASATOR.LevelControlLib.Configuration;
using Ixmetia.DTMKit.DeviceDescription;
using DRASATOR.LevelControlLib.Engine;

namespace DRASATOR.PMEZ.DTM
{
    public class Parameters : LevelControlLib.Parameter.ParametersNew
    {
        public Parameters(DTMBObase bo)
            : base(bo) {
        }

        public override bool OnSetDevice(DTMDeviceType devicetype) {
            return base.OnSetDevice(devicetype);
        }

    }
}
