/*
 * Plugs a HART-specific XML parameter loader into the shared device description manager, handing
 * it the inherited offline and online dependency comparison members so that dependency checks
 * during loading go through this manager.
 */
using DRASATOR.DTMLib;
using DRASATOR.DTMLib.Loader;
using DRASATOR.LevelControlLib;
using DRASATOR.LevelControlLib.Parameter;
using Ixmetia.DTMKit;
using DDManager = DRASATOR.LevelControlLib.Parameter.DeviceDescriptionManager;

namespace DRASATOR.HartLib.Parameter
{
    public class DeviceDescriptionManager : DDManager
    {
        public DeviceDescriptionManager(DRASATOR.LevelControlLib.DTMBO bo) : base(bo) { }

        protected override XMLParameterLoader CreateXmlParameterLoader(DTMBObase bo)
        {
            return new DRASATOR.HartLib.Loader.XmlParameterLoader(bo, DoCompareDependenciesOffline, DoCompareDependenciesOnline);
        }
    }
}
