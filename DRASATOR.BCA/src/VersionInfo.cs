using System;


// ComReg -rv registers this as "name, version, date".
[assembly: System.Reflection.AssemblyProduct("DRASATOR.BCA, " + DRASATOR.BCA.VersionInfo.VersionNumber + ", " + DRASATOR.BCA.VersionInfo.VersionDate)]

namespace DRASATOR.BCA
{
	/// <summary>
	/// Versions-Info
    /// </summary>
	public class VersionInfo
	{
        /// <summary>
        /// These are compile-time constants, so assemblies that use them only see a change after
        /// they are rebuilt.
        /// </summary>
        public const String VersionNumber = "5.1.5";
        public const String VersionDate = "2020-10-21";
        public const Boolean IsBetaVersion = false; // für finale version auf false setzen
        /// <summary  xml:space="preserve">
        ///  Dies ist die Logikbibliotheksversion, die zum Erstellen des Generators verwendet wird 
        /// </summary>
        public const string DtmGeneratorVersion = "3.0.1900.21";
        /// <summary  xml:space="preserve">
        /// Dies ist die Generatorversion, die verwendet wird, um das Setup für diesen DTM zu erstellen 
        /// </summary>
        public const string DtmGeneratorSetupVersion = "1.5.0";
	}
}
