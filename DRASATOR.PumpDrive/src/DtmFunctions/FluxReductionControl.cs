/*
 * Exposes the library's multiple-pump flux reduction control to COM under the ProgId the flux
 * reduction function opens.
 */
using System.Runtime.InteropServices;

namespace DRASATOR.PumpDrive.DtmFunctions
{
	[ClassInterface(ClassInterfaceType.AutoDispatch), ComVisible(true), ProgId("DRASATOR.PumpDrive2.FluxReductionOCX"), Guid("E6C1650D-4EC9-431B-B6B7-FA7565222F0D")]
	public class FluxReductionControl : DRASATOR.PumpDriveLib.OCX.FluxReductionMultiplePumpsControl
	{
		public FluxReductionControl() : base()
		{}
	}
}
