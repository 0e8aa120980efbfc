using System;

// ComReg -rv registers this as "name, version, date".
[assembly: System.Reflection.AssemblyProduct("DRASATOR.CoESM, " + DRASATOR.CoESM.VersionInfo.VersionNumber + ", " + DRASATOR.CoESM.VersionInfo.VersionDate)]

namespace DRASATOR.CoESM
{
    /// <summary>
    /// Version of DTM and DTMGenerator
    /// </summary>
    public class VersionInfo
    {
        /// <summary>
        /// Version number of this DTM build; IsBetaVersion marks whether it is a beta release.
        /// </summary>
        public const string VersionNumber = "1.0.0.2";
        public const string VersionDate = "2015-11-26";
        public const bool IsBetaVersion=false;

        /// <summary>
        /// Version of the generator and its setup that this DTM was built against.
        /// </summary>
        public const string DtmGeneratorVersion = "3.0.1212.4101";
        public const string DtmGeneratorSetupVersion = "1.3.0";
    }
}
