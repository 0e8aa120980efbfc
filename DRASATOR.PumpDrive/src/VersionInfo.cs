/*
 * Holds const release number, date, beta flag and generator versions; referencing assemblies copy
 * these values in when they are compiled.
 */
namespace DRASATOR.PumpDrive
{
	/// <summary>
	/// Summary description for VersionInfo.
	/// </summary>
	public class VersionInfo
	{
        public const string VersionNumber = "5.1.5";
        public const string VersionDate = "2020-10-21";
        public const bool   IsBetaVersion = false;

        public const string DtmGeneratorVersion      = "3.0.1900.21";
        public const string DtmGeneratorSetupVersion = "1.5.0";
		
		public VersionInfo()
		{
		}
	}
}
