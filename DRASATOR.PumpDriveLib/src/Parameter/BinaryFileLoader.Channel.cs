using Ixmetia.DTMKit.Engine;

namespace DRASATOR.PumpDriveLib.Parameter
{
	public partial class BinaryFileLoader
	{
		/// <summary>
		/// The high level channel of the root DTM (the comm DTM), or null when there is none.
		/// </summary>
		private Jigfdt.Fdt100.IFdtChannel GetCommDtmChannel()
		{
			DtmNode rootDtmNode = mBO.Kernel.TopologyManager.GetRootDtmNode();
			return Engine.Kernel.GetPumpDriveChannel(rootDtmNode?.Dtm as Jigfdt.Fdt100.IDtmChannel);
		}
	}
}
