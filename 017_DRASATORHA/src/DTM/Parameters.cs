using Ixmetia.DTMKit;
using DRASATOR.LevelControlLib.Configuration;
using Ixmetia.DTMKit.FDT;
using Ixmetia.DTMKit.Parameter;
using Ixmetia.DTMKit.DataTypes;

namespace DRASATOR.HA.DTM
{
    public class Parameters : DRASATOR.LevelControlLib.Parameter.Parameters
    {
        public Parameters(DTMBObase bo) : base(bo){ }

        /// <summary>
        /// The casts below throw if the kernel's parameter configuration or its manager is of
        /// another type; neither local is used after that.
        /// </summary>
        public override bool OnSetDevice(DTMDeviceType devicetype)
        {            
            Ixmetia.DTMKit.DeviceDescription.Parameters param = (Ixmetia.DTMKit.DeviceDescription.Parameters)BO.Kernel.Configuration.Parameters;
            DRASATOR.LevelControlLib.Parameter.Manager manager = (DRASATOR.LevelControlLib.Parameter.Manager)param.Manager;
            // The base result is passed on unchanged.
            bool b = base.OnSetDevice(devicetype);

            return b;
        }
    }
}
