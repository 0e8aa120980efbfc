/*
 * Format strings for lookup errors: the first takes id, current language and default language; the
 * second takes only the id.
 */
namespace Ixmetia.Localization
{
    public static class ErrorText
    {
        public const string ErrorMessageTextNotFound = "To id {0} was no text found for the current language {1} or default language {2}";
        public const string ErrorMessageIdNotFound = "The id {0} was not found.";
    }
}
