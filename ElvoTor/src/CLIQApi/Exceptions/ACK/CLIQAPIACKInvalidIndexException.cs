/*
 * ACK exception type deriving from CLIQAPIBaseException, whose constructors only forward to the
 * base and whose ToUserText returns its own localized entry.
 */
using ElvoTor.CLIQApi.Exceptions.Base;
using System;

namespace ElvoTor.CLIQApi.Exceptions.ACK
{
    public class CLIQAPIACKInvalidIndexException : CLIQAPIBaseException
    {
        /// <summary>
        /// No message is given here, so the base receives an empty string and a null inner
        /// exception.
        /// </summary>
        public CLIQAPIACKInvalidIndexException() : base("", null)
        {

        }

        public CLIQAPIACKInvalidIndexException(Exception innerException) : base("", innerException)
        {

        }

        public CLIQAPIACKInvalidIndexException(string message, Exception innerException) : base(message, innerException)
        {

        }

        public override string ToUserText()
        {
            // Overrides the base lookup so this exception shows its own localized text.
            return LanguageManager[Localization.Elements.CliqAPIExceptions.CLIQAPIACKInvalidIndexException];
        }
    }
}
