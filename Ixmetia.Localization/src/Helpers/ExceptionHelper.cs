/*
 * Throws file or directory not-found exceptions carrying the given message; with a null or empty
 * message the methods return without throwing, so the caller carries on.
 */
using System.IO;

namespace Ixmetia.Localization.Helpers
{
    public static class ExceptionHelper
    {
        public static void ThrowFileNotFoundException(string message)
        {
            if (!string.IsNullOrEmpty(message))
            {
                throw new FileNotFoundException(message);
            }
        }

        public static void ThrowDirectoryNotFoundException(string message)
        {
            if (!string.IsNullOrEmpty(message))
            {
                throw new DirectoryNotFoundException(message);
            }
        }
    }
}
