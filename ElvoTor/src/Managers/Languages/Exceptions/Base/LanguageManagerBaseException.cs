using ElvoTor.Utils.Exceptions;
using System;

namespace ElvoTor.Managers.Languages.Exceptions.Base
{
    /// <summary>
    /// Base exception for all language manager related custom exceptions
    /// </summary>
    public class LanguageManagerBaseException : CustomException
    {
        /// <summary>
        /// Constructs a new LanguageManagerBaseException without a message nor inner exception
        /// </summary>
        public LanguageManagerBaseException() : base("", null) { }

        /// <summary>
        /// Constructs a new LanguageManagerBaseException without a message but with an inner exception
        /// </summary>
        /// <param name="innerException">Inner exception causing this exception to be thrown</param>
        public LanguageManagerBaseException(Exception innerException) : base("", innerException) { }

        /// <summary>
        /// Constructs a new LanguageManagerBaseException with a message and inner exception
        /// </summary>
        /// <param name="message">Custom message to display</param>
        /// <param name="innerException">Inner exception causing this exception to be thrown</param>
        public LanguageManagerBaseException(string message, Exception innerException) : base(message, innerException) { }

        /// <summary>
        /// ToUserText override that strips sensital information
        /// </summary>
        /// <returns>a user friendly string</returns>
        public override string ToUserText()
        {
            // User text comes only from this key; constructor messages and inner exceptions never
            // reach the user here.
            String s = LanguageManager["exception_exag_languagemanager_bad"];
            // A missing translation is caught via TextNotFound, not a null check, and fixed
            // English text is returned instead, so users still get a readable message when the
            // language data itself failed.
            if (LanguageManager.TextNotFound(s)) return "LanguageManager has failed. Unfortunately we could not determine what went wrong.";
            return s;
        }
    }
}
