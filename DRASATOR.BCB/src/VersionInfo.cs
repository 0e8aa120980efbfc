// ComReg -rv registers this as "name, version, date".
[assembly: System.Reflection.AssemblyProduct("DRASATOR.BCB, " + DRASATOR.BCB.VersionInfo.VersionNumber + ", " + DRASATOR.BCB.VersionInfo.VersionDate)]

namespace DRASATOR.BCB
{
    /// <summary>
    /// Summary description for VersionInfo.
    /// </summary>
    public class VersionInfo 
    {
        #region Device Revision Number

        /// <summary>
        /// Constants are compiled into referencing assemblies, so those must be rebuilt to see a
        /// changed value.
        /// </summary>
        public const string VersionNumber = "5.1.5";
        public const string VersionDate   = "2020-10-21";
        public const bool   IsBetaVersion = false;
        #endregion

        /// <summary>
        /// Version of the generator tooling, kept separate from the device revision above.
        /// </summary>
        public const string DtmGeneratorVersion      = "3.0.1900.21";
        public const string DtmGeneratorSetupVersion = "1.5.0";
     
    }
}
