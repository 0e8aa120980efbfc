/*
 * Exposes the library's parameter comparer to COM under the ProgId returned by
 * OCXProgIdParameterComparer in the function list.
 */
using System.Runtime.InteropServices;

namespace DRASATOR.PumpDrive.DtmFunctions
{
	[ClassInterface(ClassInterfaceType.AutoDispatch), ComVisible(true), ProgId("DRASATOR.PumpDrive2.ParameterComparer"), Guid("92B351EB-D1A2-4D63-A3DC-DA655A0E7C14")]
	public class ParameterComparer : DRASATOR.PumpDriveLib.OCX.ParameterComparer
	{
		public ParameterComparer() : base()
		{}
	}
}
