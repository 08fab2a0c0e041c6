/*
 * Exception in the ACK group, built on CLIQAPIBaseException, that forwards any message and inner
 * exception unchanged and gives users a localized text of its own.
 */
using ElvoTor.CLIQApi.Exceptions.Base;
using System;

namespace ElvoTor.CLIQApi.Exceptions.ACK
{
    public class CLIQAPIACKElementNotPresentException : CLIQAPIBaseException
    {
        public CLIQAPIACKElementNotPresentException() : base("", null)
        {

        }

        /// <summary>
        /// Wraps a lower-level failure while keeping the message an empty string rather than null.
        /// </summary>
        public CLIQAPIACKElementNotPresentException(Exception innerException) : base("", innerException)
        {

        }

        public CLIQAPIACKElementNotPresentException(string message, Exception innerException) : base(message, innerException)
        {

        }

        public override string ToUserText()
        {
            // The indexer key is this exception's own entry under CliqAPIExceptions, not the base
            // entry.
            return LanguageManager[Localization.Elements.CliqAPIExceptions.CLIQAPIACKElementNotPresentException];
        }
    }
}
