/*
 * Exposes the library's pump drive GUI control under this assembly's own COM ProgId and Guid,
 * adding no behaviour beyond the inherited one.
 */
using System;
using System.Runtime.InteropServices;
using DRASATOR.PumpDriveLib.OCX;

namespace DRASATOR.PumpDrive.DtmFunctions
{
	/// <summary>
	/// Summary description for StandardGuiOCX.
	/// </summary>
	[ClassInterface(ClassInterfaceType.AutoDispatch), ComVisible(true), ProgId("DRASATOR.PumpDrive2.DTM2GUI"), Guid("04203546-68D2-4d6a-885A-F09C59EDA4E1")]
	public class Dtm3GuiPumpDrive : DRASATOR.PumpDriveLib.OCX.Dtm3GuiPumpDrive
	{
		public Dtm3GuiPumpDrive():base()
		{}
	}
}
