/*
 * Exception raised when merging gives a text id a second text for a language it already has; it
 * offers the three usual exception constructors.
 */
using System;

namespace Ixmetia.Localization.Exceptions
{
    public class LanguageForIdAlreadyExistsException : Exception
    {
        public LanguageForIdAlreadyExistsException()
        {
        }

        public LanguageForIdAlreadyExistsException(string message)
            : base(message)
        {
        }

        public LanguageForIdAlreadyExistsException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
