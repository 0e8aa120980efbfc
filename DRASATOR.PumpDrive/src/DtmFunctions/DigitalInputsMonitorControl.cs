/*
 * Exposes the library's digital inputs monitor control to COM under the ProgId the pump drive
 * function list uses for it.
 */
using System.Runtime.InteropServices;

namespace DRASATOR.PumpDrive.DtmFunctions
{
	[ClassInterface(ClassInterfaceType.AutoDispatch), ComVisible(true), ProgId("DRASATOR.PumpDrive2.DigitalInputsMonitorOCX"), Guid("40080616-E2F0-4C10-8596-F3B1DBE0E4D4")]
	public class DigitalInputsMonitorControl : DRASATOR.PumpDriveLib.OCX.DigitalInputsMonitorControl
	{
		public DigitalInputsMonitorControl() : base()
		{}
	}
}
