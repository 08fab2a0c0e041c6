/*
 * Common base for the CLIQ API exceptions, derived from CustomException; it forwards message and
 * inner exception to it and supplies a generic localized text that the ACK subclasses override.
 */
using System;

namespace ElvoTor.CLIQApi.Exceptions.Base
{
    public class CLIQAPIBaseException : ElvoTor.Utils.Exceptions.CustomException
    {
        /// <summary>
        /// When no message is given, an empty string rather than null goes to CustomException.
        /// </summary>
        public CLIQAPIBaseException() : base("", null)
        {

        }

        public CLIQAPIBaseException(Exception innerException) : base("", innerException)
        {

        }

        public CLIQAPIBaseException(string message, Exception innerException) : base(message, innerException)
        {

        }

        public override string ToUserText()
        {
            // Any CLIQ API exception that does not override this method falls back to this generic
            // entry.
            return LanguageManager[Localization.Elements.CliqAPIExceptions.CLIQAPIBaseException];
        }
    }
}
