/*
 * Signals that a language could not be read, and carries the language's ID. ToString adds the ID
 * to the exception details through ExceptionData. ToUserText builds its key with the ID already
 * filled in and passes it to the inherited LanguageManager indexer. The two shorter constructors
 * pass an empty message to the base class. LanguageLoader uses this type to wrap every failure.
 */
using ElvoTor.Managers.Languages.Exceptions.Base;
using ElvoTor.Utils.Exceptions;
using System;

namespace ElvoTor.Managers.Languages.Exceptions
{
    public class LanguageManagerLanguageCannotBeLoadedException : LanguageManagerBaseException
    {
        public String IDLanguage { get; private set; }

        public LanguageManagerLanguageCannotBeLoadedException(String idLanguage) : base("", null)
        {
            IDLanguage = idLanguage;
        }

        public LanguageManagerLanguageCannotBeLoadedException(String idLanguage, Exception innerException) : base("", innerException)
        {
            IDLanguage = idLanguage;
        }

        public LanguageManagerLanguageCannotBeLoadedException(String idLanguage, String message, Exception innerException) : base(message, innerException)
        {
            IDLanguage = idLanguage;
        }

        public override String ToString()
        {
            ExceptionData data = new ExceptionData(this);

            data.AddCustomData("Language ID: " + IDLanguage);

            return data.ToString();
        }

        public override string ToUserText()
        {
            // The ID is filled in before the lookup, so each language gives a different key. ID
            // "en" gives "Language cannot be loaded: 'en'."
            return LanguageManager[$"Language cannot be loaded: '{IDLanguage}'."];
        }
    }
}
