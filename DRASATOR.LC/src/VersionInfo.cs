// ComReg -rv registers this as "name, version, date".
[assembly: System.Reflection.AssemblyProduct("DRASATOR.LC, " + DRASATOR.LC.VersionInfo.VersionNumber + ", " + DRASATOR.LC.VersionInfo.VersionDate)]

namespace DRASATOR.LC
{
    public class ResourceConfig
    {
    }

    /// <summary>
    ///  Contains only informational version constants.
    /// </summary>
    public class VersionInfo
    {
        /// <summary>
        /// These are compile-time constants, so assemblies that reference them keep the old values
        /// until they are rebuilt.
        /// </summary>
        public const string VersionNumber = "5.1.5";
        public const string VersionDate = "2020-10-21";
        public const bool IsBetaVersion = false;
        public const string DtmGeneratorVersion = "3.0.1900.21";
        public const string DtmGeneratorSetupVersion = "1.5.0";
    }
}
