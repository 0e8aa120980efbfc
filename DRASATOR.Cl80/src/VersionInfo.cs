using System;

// ComReg -rv registers this as "name, version, date".
[assembly: System.Reflection.AssemblyProduct("DRASATOR.Cl80, " + DRASATOR.Cl80.VersionInfo.VersionNumber + ", " + DRASATOR.Cl80.VersionInfo.VersionDate)]

namespace DRASATOR.Cl80
{
	#region Version Info Class

    /// <summary>
    /// Boiler Plate class to generate workstation version information and store beta version information
    /// </summary>
    public class VersionInfo
    {
		/// <summary>
		/// Version of the Generator release
		/// </summary>
		public const string VersionNumber = "5.1.12";

		/// <summary>
		/// Currently unused but will be helpful to provide information about which the Generator is
		/// compiled against
		/// </summary>
		public const string VersionDate = "2020-09-24";
		
		/// <summary>
		/// Beta flags are useful for independent out of cycle releases to prevent releasing them to production environments 
		/// due to some unresolved issues or for some temporary customer specific testing
		/// </summary>
		public const bool IsBetaVersion = false;
		
		/// <summary>
		/// Holds the DTM Generator Version
		/// </summary>
		public const string DtmGeneratorVersion = "5.1.12.0";

		/// <summary>
		/// Holds the DTM Generator version for which the setup compiler should compile against
		/// </summary>
		public const string DtmGeneratorSetupVersion = "5.1";
    }
	#endregion
}
