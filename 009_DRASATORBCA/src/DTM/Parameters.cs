using Ixmetia.DTMKit.Engine;
using Ixmetia.DTMKit.FDT;
using Ixmetia.DTMKit;
using DRASATOR.LevelControlLib.Protocols.ICX;
using DRASATOR.LevelControlLib.Protocols.Profibus;
using DRASATOR.LevelControlLib.Protocols;
using DRASATOR.LevelControlLib.Protocols.Profibus.Status;
using DRASATOR.LevelControlLib.Utils;
using DRASATOR.LevelControlLib.Parameter;
using DRASATOR.LevelControlLib.Protocols.Profibus.Descriptions; 
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.DTMKit.Protocols.ICX;
using DRASATOR.LevelControlLib.Configuration;

namespace DRASATOR.BCA.DTM
{
	public class Parameters: DRASATOR.LevelControlLib.Parameter.Parameters
	{
		public Parameters(DTMBObase bo):base(bo)
		{
		}

        /// <summary>
        /// Adds nothing to the base setup, and the result of the base call is passed straight back.
        /// </summary>
        public override bool OnSetDevice(DTMDeviceType devicetype)
        {
            // The two lookups here are never used; the cast to Manager would still throw if
            // Parameters came back null.
            Ixmetia.DTMKit.DeviceDescription.Parameters pDevPara  = BO.Kernel.Configuration.Parameters as Ixmetia.DTMKit.DeviceDescription.Parameters;
            DRASATOR.LevelControlLib.Parameter.Manager pDevManager = pDevPara.Manager as DRASATOR.LevelControlLib.Parameter.Manager;

            // base implementation
            bool result = base.OnSetDevice(devicetype);
            return (result);
        }

	}
}
