// ComReg -rv registers this as "name, version, date".
[assembly: System.Reflection.AssemblyProduct("DRASATOR.PD20E, " + DRASATOR.PD20E.VersionInfo.VersionNumber + ", " + DRASATOR.PD20E.VersionInfo.VersionDate)]

namespace DRASATOR.PD20E
{
    /// <summary>
    /// Class to access the changing version of components of this setup without changing anything but the file Setup/VersionInfo.cs.
    /// </summary>
    public class VersionInfo
    {
        /// <summary>
        /// Version of the software.
        /// </summary>
        public const string VersionNumber = "5.1.12";

        /// <summary>
        /// Date of this version.
        /// </summary>
        public const string VersionDate = "2020-09-24";

        /// <summary>
        /// True for beta versions, false for release versions.
        /// </summary>
        public const bool IsBetaVersion = false;

        /// <summary>
        /// Version of the DTM Generator.
        /// </summary>
        public const string DtmGeneratorVersion = "5.1.12.0";

        /// <summary>
        /// Version of the DTM Generaterator Setup.
        /// </summary>
        public const string DtmGeneratorSetupVersion = "5.1";
    }
}
