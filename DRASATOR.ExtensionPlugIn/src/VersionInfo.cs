/*
 * Holds the plug-in's version number, release date and beta flag as constants.
 */
namespace DRASATOR.ExtensionPlugIn
{
  public class VersionInfo
  {
    public const string VersionNumber = "2.4.19";
    public const string VersionDate = "2019-03-25";
    public const bool IsBetaVersion = false;
  }
}
