// ComReg -rv registers this as "name, version, date".
[assembly: System.Reflection.AssemblyProduct("DRASATOR.IFSE, " + DRASATOR.IFSE.VersionInfo.VersionNumber + ", " + DRASATOR.IFSE.VersionInfo.VersionDate)]

namespace DRASATOR.IFSE
{
  /// <summary>
  /// Compile-time constants, so assemblies that reference them copy the values in when they are
  /// built.
  /// </summary>
  public class VersionInfo
  {
    public const string VersionNumber = "5.1.12";
    public const string VersionDate = "2020-09-24";
    public const bool IsBetaVersion = false;

    public const string DtmGeneratorVersion = "5.1.12.0";

    // This is the setup version ("5.1") and NOT THE SAME as the BSP5 version ("5.1.9" or higher)!
    public const string DtmGeneratorSetupVersion = "5.1";
  }
}
