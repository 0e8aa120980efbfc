/*
 * Ties the pump-drive DTM business object to its own configuration. The install path and the data
 * path are read from PumpDriveConfig. The high-level command factory is built over this library's
 * assembly together with a second assembly that the base class passes in.
 */
using System.Runtime.InteropServices;
using DRASATOR.DTMLib;
using DRASATOR.DTMLib.Engine;
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.DeviceTypes;
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.DeviceDescription;
using DRASATOR.DTMLib.Communication.HighLevelCommandFactory;
using System.Reflection;

namespace DRASATOR.PumpDriveLib
{
	[ComVisible(true)]
	public abstract class DTMBO : DTMLib.DTMBO
	{
		protected override string GetInstallPath()
		{
			return PumpDriveConfig.InstallDirectory;
		}

		protected override HighLevelCommandFactoryNew CreateHighLevelCommandFactory(DRASATOR.BusinessModel.Parameter.IParameterManager parameterManager, Assembly secondFactoryAssembly)
		{
			// Assembly.GetExecutingAssembly is this pump-drive library. The base kernel field must
			// be a DTMLib Kernel, or the cast throws.
			return new HighLevelCommandFactoryNew(Assembly.GetExecutingAssembly(), secondFactoryAssembly, parameterManager, (DRASATOR.DTMLib.Engine.Kernel)mKernel);
		}

		protected override System.IO.DirectoryInfo GetDataPath()
		{
			return new System.IO.DirectoryInfo(PumpDriveConfig.DataDirectory);
		}
	}
}
