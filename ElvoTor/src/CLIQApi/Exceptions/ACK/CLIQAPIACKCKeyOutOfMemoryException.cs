/*
 * Exception in the ACK group that passes an optional message and inner exception to
 * CLIQAPIBaseException and swaps the base's generic user text for its own localized entry.
 */
using ElvoTor.CLIQApi.Exceptions.Base;
using System;

namespace ElvoTor.CLIQApi.Exceptions.ACK
{
    public class CLIQAPIACKCKeyOutOfMemoryException : CLIQAPIBaseException
    {
        /// <summary>
        /// The two shorter constructors pass an empty message, so only the two-argument form sets
        /// message text.
        /// </summary>
        public CLIQAPIACKCKeyOutOfMemoryException() : base("", null)
        {

        }

        public CLIQAPIACKCKeyOutOfMemoryException(Exception innerException) : base("", innerException)
        {

        }

        public CLIQAPIACKCKeyOutOfMemoryException(string message, Exception innerException) : base(message, innerException)
        {

        }

        public override string ToUserText()
        {
            // Looks up this class's own localization key, so ToUserText gives text for this case
            // instead of the base's generic entry.
            return LanguageManager[Localization.Elements.CliqAPIExceptions.CLIQAPIACKCKeyOutOfMemoryException];
        }
    }
}
