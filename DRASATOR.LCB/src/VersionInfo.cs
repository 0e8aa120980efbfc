// ComReg -rv registers this as "name, version, date".
[assembly: System.Reflection.AssemblyProduct("DRASATOR.LCB, " + DRASATOR.LCB.VersionInfo.VersionNumber + ", " + DRASATOR.LCB.VersionInfo.VersionDate)]

namespace DRASATOR.LCB
{
    /// <summary> functions to interact with the Version Info of DRASATOR.LCB assembly</summary>
    public class VersionInfo
    {
        /// <summary> Provides the AssemblyVersion of the DRASATOR.LCB.VersionInfo Assembly</summary>
        /// <returns> AssemblyVersion of the DRASATOR.LCB.VersionInfo Assembly</returns>
        public const string VersionNumber = "5.1.5";

        /// <summary> Provides the AssemblyInformationalVersion from the DRASATOR.LCB.VersionInfo Assembly</summary>
        /// <returns> AssemblyInformationalVersion of the DRASATOR.LCB.VersionInfo Assembly</returns>
        public const string VersionDate = "2020-10-21";

        /// <summary>indicates whether build is beta build or production. To Be set manually!</summary>
        public const bool IsBetaVersion = false;

        /// <summary>Version number of the script generator version. Must be entered manually!</summary>
        public const string DtmGeneratorVersion = "3.0.1900.21";

        /// <summary>Version number of the script generator setup. Must be entered manually!</summary>
        public const string DtmGeneratorSetupVersion = "1.5.0";
    }
}
