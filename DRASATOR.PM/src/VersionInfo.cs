// ComReg -rv registers this as "name, version, date".
[assembly: System.Reflection.AssemblyProduct("DRASATOR.PM, " + DRASATOR.PM.VersionInfo.VersionNumber + ", " + DRASATOR.PM.VersionInfo.VersionDate)]

namespace DRASATOR.PM
{
    /// <summary>
    /// Class to handle the version and annotation of a DTM based on the
    /// generic code of a level control DTM (e.g. PumpMeter)
    /// </summary>
    public class VersionInfo
    {
        /// <summary>This is the version of the DTM.</summary>
        public const string VersionNumber = "5.1.5";
        /// <summary>The current version date.</summary>
        /// <value> The version date.</value>
        public const string VersionDate = "2020-10-21";
        /// <summary>Beta version or not?</summary>
        /// <value>  a value indicating if it is a beta version</value>
        public const bool IsBetaVersion = false;
        /// <summary>
        /// Generator versions kept separate from the DTM version number above.
        /// </summary>
        public const string DtmGeneratorVersion = "3.0.1900.21";
        public const string DtmGeneratorSetupVersion = "1.5.0";
    }
}
