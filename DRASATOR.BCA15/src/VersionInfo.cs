using System;

// ComReg -rv registers this as "name, version, date".
[assembly: System.Reflection.AssemblyProduct("DRASATOR.BCA15, " + DRASATOR.BCA15.VersionInfo.VersionNumber + ", " + DRASATOR.BCA15.VersionInfo.VersionDate)]

namespace DRASATOR.BCA15
{
    public class ResourceConfig
    {
        public ResourceConfig()
        {
        }
    }

    /// <summary>
    /// Fixed version data for this DTM, kept as compile-time constants.
    /// </summary>
    public class VersionInfo
    {
        /// <summary>
        /// The DTM version number - GeneratorVersion(1.8.1900.9) will be ignored.
        /// </summary>
        public const string VersionNumber = "5.1.5";
        /// <summary>
        /// The DTM version date.
        /// </summary>
        public const string VersionDate = "2020-10-21";

        /// <summary>
        /// Marks this build as a release rather than a beta.
        /// </summary>
        public const bool IsBetaVersion = false;
        /// <summary>
        /// Version of the DTM generator.
        /// </summary>
        public const string DtmGeneratorVersion = "3.0.1900.21";
        /// <summary>
        /// Version of the DTM generator setup.
        /// </summary>
        public const string DtmGeneratorSetupVersion = "1.5.0";
    }
}
