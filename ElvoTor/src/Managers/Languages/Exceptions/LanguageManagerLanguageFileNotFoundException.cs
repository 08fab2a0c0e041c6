/*
 * Signals that no file exists for a language ID, and carries that ID. ToString adds the ID to the
 * exception details through ExceptionData. ToUserText fills the ID into its key and passes it to
 * the inherited LanguageManager indexer. The two shorter constructors pass an empty message.
 * LanguageLoader throws this type inside its try block, so the loader's callers receive it as the
 * inner exception of the cannot-be-loaded exception.
 */
using ElvoTor.Managers.Languages.Exceptions.Base;
using ElvoTor.Utils.Exceptions;
using System;

namespace ElvoTor.Managers.Languages.Exceptions
{
    public class LanguageManagerLanguageFileNotFoundException : LanguageManagerBaseException
    {
        public String IDLanguage { get; private set; }

        public LanguageManagerLanguageFileNotFoundException(String idLanguage) : base("", null)
        {
            IDLanguage = idLanguage;
        }

        public LanguageManagerLanguageFileNotFoundException(String idLanguage, Exception innerException) : base("", innerException)
        {
            IDLanguage = idLanguage;
        }

        public LanguageManagerLanguageFileNotFoundException(String idLanguage, String message, Exception innerException) : base(message, innerException)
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
            // The ID is filled in before the lookup, so ID "en" gives the key "Language file for
            // 'en' not found."
            return LanguageManager[$"Language file for '{IDLanguage}' not found."];
        }
    }
}
