/*
 * Makes the library print control COM-visible under its own ProgId and Guid, with a new
 * localization manager and the configured XSL style file.
 */
using System;
using System.Runtime.InteropServices;
using DRASATOR.DTMLib;
using DRASATOR.DTMLib.OCX;

namespace DRASATOR.PumpDrive.DtmFunctions
{
	/// <summary>
	/// Summary description for Print.
	/// </summary>
	[ClassInterface(ClassInterfaceType.AutoDispatch), ComVisible(true), ProgId("DRASATOR.PumpDrive2.DTM2PrintControl"), Guid("3F3628D3-F958-4644-AD30-403650D6567E")]
	public class PrintControl: DRASATOR.DTMLib.OCX.PrintControl
	{
		public PrintControl():base(new Ixmetia.Common.Localization.LocalizationManager()) 
		{
			XSLPrintFile = DRASATOR.DTMLib.PumpDriveConfig.XSLPrintStyleFile;
		}
	}
}
