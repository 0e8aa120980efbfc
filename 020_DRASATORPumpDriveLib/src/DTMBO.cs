using System.Runtime.InteropServices;
using DRASATOR.DTMLib;
using DRASATOR.DTMLib.Engine;
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.DeviceTypes;
using DRASATOR.DTMLib.HTML;
using DRASATOR.DTMLib.Protocol.DRASATORProtocol;
using DRASATOR.DTMLib.Topology;
using DRASATOR.IDTMLib.ModuleInformation;
using DRASATOR.IDTMLib.StructureGraph;
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.Parameters;
using Ixmetia.DTMKit.Physics;
using Ixmetia.DTMKit.Commands;
using Ixmetia.DTMKit.Dir.ResourceProvider;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.ProtocolContract.ProtocolExceptions;
using DRASATOR.DTMLib.Communication.HighLevelCommandFactory;
using System.Reflection;
using Ixmetia.DTMKit.ModuleInfo;

namespace DRASATOR.PumpDriveLib
{
	/// <summary>
	/// Exposed to COM so the FDT frame can create the DTM through this base type.
	/// </summary>
	[ComVisible(true)]
	public abstract class DTMBO : DTMLib.DTMBO
	{
		protected override string GetInstallPath()
		{
			return PumpDriveConfig.InstallDirectory;
		}

		/// <summary>
		/// The executing assembly is this pump-drive library, so its command types are found before
		/// those of the second assembly.
		/// </summary>
		protected override HighLevelCommandFactory CreateHighLevelCommandFactory(Manager manager, Assembly secondFactoryAssembly)
		{
			return new HighLevelCommandFactory(Assembly.GetExecutingAssembly(), secondFactoryAssembly, manager, mKernel);
		}
	}
}
