/*
 * Exception in the ACK group derived from CLIQAPIBaseException; it adds no state and only changes
 * which localized text ToUserText returns.
 */
using ElvoTor.CLIQApi.Exceptions.Base;
using System;

namespace ElvoTor.CLIQApi.Exceptions.ACK
{
    public class CLIQAPIACKUnknownCommandCodeException : CLIQAPIBaseException
    {
        public CLIQAPIACKUnknownCommandCodeException() : base("", null)
        {

        }

        /// <summary>
        /// Keeps the caught cause as the inner exception, while the message stays empty.
        /// </summary>
        public CLIQAPIACKUnknownCommandCodeException(Exception innerException) : base("", innerException)
        {

        }

        public CLIQAPIACKUnknownCommandCodeException(string message, Exception innerException) : base(message, innerException)
        {

        }

        public override string ToUserText()
        {
            // Each ACK subclass uses a distinct key, so one catch block on the base type still
            // shows the user text for this case.
            return LanguageManager[Localization.Elements.CliqAPIExceptions.CLIQAPIACKUnknownCommandCodeException];
        }
    }
}
