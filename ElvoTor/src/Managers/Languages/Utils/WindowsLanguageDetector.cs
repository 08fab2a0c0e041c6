#region Using Directives

using System.Threading;

#endregion

namespace ElvoTor.Managers.Languages.Utils
{
    /// <summary>
    /// Detects the current windows language.
    /// </summary>
    public class WindowsLanguageDetector
    {
        #region Methods

        /// <summary>
        /// Gets the language code for the Windows language configuration. e.g: en, pt, etc...
        /// </summary>
        public static string GetLanguageID()
        {
            // Get the ISO 639-1 two-letter code
            string languageTreeLetterCode = Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName;

            // Uses the UI culture of the calling thread, so the result depends on which thread
            // asks.
            return languageTreeLetterCode;
        }

        #endregion
    }
}
