// ComReg -rv registers this as "name, version, date".
[assembly: System.Reflection.AssemblyProduct("DRASATOR.PMEZ, " + DRASATOR.PMEZ.VersionInfo.VersionNumber + ", " + DRASATOR.PMEZ.VersionInfo.VersionDate)]

namespace DRASATOR.PMEZ
{
    /// <summary>
	/// Version information
	/// </summary>
	public class VersionInfo
    {
        /// <summary>
        /// Version number in format major.minor.Release
        /// </summary>
        public const string VersionNumber = "5.1.5";
		/// <summary>
		/// Version date as string in format YYYY-MM-DD
		/// </summary>
		public const string VersionDate = "2020-10-21";
        /// <summary>
        /// Set IsBetaVersion to true if Beta version
        /// </summary>
        public const bool IsBetaVersion = false;
        /// <summary>
        /// Version of the DTM generator.
        /// </summary>
        public const string DtmGeneratorVersion = "3.0.1900.21";
        /// <summary>
        /// Version of the DTM Generator Setup files
        /// </summary>
        public const string DtmGeneratorSetupVersion = "1.5.0";
	}
}
