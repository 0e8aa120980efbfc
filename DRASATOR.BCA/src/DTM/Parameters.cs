/*
 * Handles parameters for this DTM by inheriting everything from ParametersNew. OnSetDevice only
 * forwards to the base implementation and returns its result unchanged.
 */
using Ixmetia.DTMKit.Engine;
using Ixmetia.DTMKit.FDT;
using Ixmetia.DTMKit;
using DRASATOR.LevelControlLib.Parameter;
using Ixmetia.DTMKit.DeviceDescription;
using DRASATOR.LevelControlLib.Configuration;

namespace DRASATOR.BCA.DTM
{
	public class Parameters: DRASATOR.LevelControlLib.Parameter.ParametersNew
	{
		public Parameters(DTMBObase bo):base(bo)
		{
		}

        public override bool OnSetDevice(DTMDeviceType devicetype)
        {
            // base implementation
            bool result = base.OnSetDevice(devicetype);
            return (result);
        }

	}
}
