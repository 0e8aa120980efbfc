/*
 * Constants holding the assembly's version text, date text and beta flag.
 */
namespace DRASATOR.CommDTM
{
    public static class VersionInfo
    {
        public const string VersionNumber = "5.1.13";
        public const string VersionDate = "2020-12-16";
        public const bool IsBetaVersion = false;
    }
}
