// ComReg -rv registers this as "name, version, date".
[assembly: System.Reflection.AssemblyProduct("DRASATOR.HA, " + DRASATOR.HA.VersionInfo.VersionNumber + ", " + DRASATOR.HA.VersionInfo.VersionDate)]

namespace DRASATOR.HA
{
    /// <summary>    
    /// Example for version number and date settings
    /// </summary>
    public class VersionInfo
    {
        /// <summary>
        /// The version fields are compile-time constants, so assemblies that use them keep the old
        /// value until they are recompiled.
        /// </summary>
        public const string VersionNumber = "5.1.5"; //x.y.z  x: new SRS-released features, y: new features, z:new hardware compatibility, cosmetic changes, 
        public const string VersionDate = "2020-10-21";
        public const bool IsBetaVersion = false;
        public const string DtmGeneratorVersion = "3.0.1900.21";
        public const string DtmGeneratorSetupVersion = "1.5.0";
    }
}
