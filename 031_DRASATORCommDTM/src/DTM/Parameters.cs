using DRASATOR.DTMLib;
using DRASATOR.DTMLib.Drivers;
using Ixmetia.Common.Localization;
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.DTMKit.Engine;
using Ixmetia.DTMKit.FDT;

namespace DRASATOR.CommDTM.DTM
{
    public class Parameters : DRASATOR.DTMLib.Drivers.Parameters
    {
        public Parameters(DTMBObase bo, ILocalizationManager localization) : base(bo, new Manager(bo, localization), null)
        {
        }
    }
}
