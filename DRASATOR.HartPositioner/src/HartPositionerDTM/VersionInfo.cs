/*
 * Holds version number, date and beta flag as const fields, which compile into calling code, so
 * callers need rebuilding after edits.
 */
namespace DRASATOR.HartPositionerDTM
{
    public class VersionInfo
    {
        public const string VersionNumber = "1.1";
        public const string VersionDate = "2013-03-07";
        public const bool IsBetaVersion = false;
    }
}
