/*
 * Exposes the library's HMI control to COM under the ProgId returned by OCXProgIdHMIControl in the
 * function list.
 */
using System.Runtime.InteropServices;

namespace DRASATOR.PumpDrive.DtmFunctions
{
	[ClassInterface(ClassInterfaceType.AutoDispatch), ComVisible(true), ProgId("DRASATOR.PumpDrive2.HMIOCX"), Guid("10BE9F40-1BAF-40B4-B424-E926C1583390")]
	public class HMIControl : DRASATOR.PumpDriveLib.OCX.HMIControl
	{
		public HMIControl() : base()
		{}
	}
}
