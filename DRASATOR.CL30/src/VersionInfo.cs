// ComReg -rv registers this as "name, version, date".
[assembly: System.Reflection.AssemblyProduct("DRASATOR.CL30, " + DRASATOR.CL30.VersionInfo.VersionNumber + ", " + DRASATOR.CL30.VersionInfo.VersionDate)]

namespace DRASATOR.CL30
{
    public class VersionInfo
    {
        /// Default version Id string
        public const string VersionNumber = "5.1.12";
        /// default version date
        public const string VersionDate = "2020-09-24";
        /// determine if the release is a beta release
        public const bool IsBetaVersion = false;
        public const string DtmGeneratorVersion = "5.1.12.0";
        public const string DtmGeneratorSetupVersion = "5.1";
    }

    public class ResourceConfig
    {
    }
}
