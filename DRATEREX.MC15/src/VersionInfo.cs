// ComReg -rv registers this as "name, version, date".
[assembly: System.Reflection.AssemblyProduct("DRATEREX.MC15, " + DRATEREX.MC15.VersionInfo.VersionNumber + ", " + DRATEREX.MC15.VersionInfo.VersionDate)]

namespace DRATEREX.MC15
{
	/// <summary>
	///	Description of VersionInfo
	/// </summary>
	public class VersionInfo
	{
		/// <summary>
		/// The version of the device technology known at the time of creation of the DTM
		/// </summary>
		/// <remarks>
		///	Value: 1.1.1.7
		/// </remarks>
		public const string VersionNumber = "1.1.1.7";

		/// <summary>
		///	Creation date of the DTM (2019-10-16)
		/// </summary>
		/// <remarks>
		///	Value: 2019-10-16
		/// </remarks>
		public const string VersionDate = "2019-10-16";

		/// <summary>
		/// Indicator that this version of the DTM is a Beta version
		/// </summary>
		/// <remarks>
		///	Value: false
		/// </remarks>
		public const bool IsBetaVersion = false;

		/// <summary>
		/// Information about the DTM Generator version used to create the DTM
		/// </summary>
		/// <remarks>
		///	Value: 3.0.1311.25018
		/// </remarks>
		public const string DtmGeneratorVersion = "3.0.1311.25018";

		/// <summary>
		/// Information about the DTM Generator Setup version used to install the DTM Generator
		/// </summary>
		/// <remarks>
		///	Value: 1.4.20
		/// </remarks>
		public const string DtmGeneratorSetupVersion = "1.4.20";

	}
}
