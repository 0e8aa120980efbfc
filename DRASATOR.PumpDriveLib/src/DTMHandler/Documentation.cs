/*
 * Creates the pump drive documentation handler from the pump drive XSL file and replaces the
 * $(DATADIRECTORY) placeholder in the style text with the pump drive data directory.
 */
using DRASATOR.DTMLib;
using DRASATOR.DTMLib.Parameter;


namespace DRASATOR.PumpDriveLib.DTMHandler
{
	public class Documentation : DTMLib.Parameter.Documentation
	{
		public Documentation(Ixmetia.DTMKit.DTMBObase bo) : base(bo, PumpDriveConfig.XSLDocumentationFile)
		{
			XSLStyle = XSLStyle.Replace("$(DATADIRECTORY)", DataDirectory);
		}

		protected override string DataDirectory =>
			PumpDriveConfig.DataDirectory;
	}
}
