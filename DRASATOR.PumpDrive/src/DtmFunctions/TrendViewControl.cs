using System.Runtime.InteropServices;

namespace DRASATOR.PumpDrive.DtmFunctions
{
	/// <summary>
	/// The process data trend that the DTM's function list names (DRASATOR.PumpDrive2.TrendViewOCX).
	/// </summary>
	[ClassInterface(ClassInterfaceType.AutoDispatch), ComVisible(true), ProgId("DRASATOR.PumpDrive2.TrendViewOCX"), Guid("6F0E3C52-2B7A-4E0B-9C1D-3B6A2E51A7C4")]
	public class TrendViewControl : DRASATOR.DTMLib.OCX.TrendControl
	{
		public TrendViewControl() : base()
		{}
	}
}
