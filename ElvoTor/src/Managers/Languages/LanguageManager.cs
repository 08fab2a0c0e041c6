#region Using Directives

using System;
using System.Collections.ObjectModel;
using System.IO;
using ElvoTor.Managers.Base;
using ElvoTor.Managers.Languages.DataModel;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Managers.Languages.Utils;
using ElvoTor.Managers.Locations.Interfaces;
using ElvoTor.Managers.Logs.Interfaces;
using ElvoTor.Utils.DependencyInjection;

#endregion

namespace ElvoTor.Managers.Languages
{
    /// <summary>
    /// Manager responsible for managing all the software languages.
    /// </summary>
    public class LanguageManager : ManagerBase, ILanguageManager
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of LanguageManager.
        /// </summary>
        public LanguageManager()
        {
            this.currentlanguage = new LanguageFileInformation();
            this.readerWriterLock = new object();
            this.availableLanguages = new ObservableCollection<LanguageHeaderInformation>();
            this.AvailableLanguagesIDs = new ObservableCollection<string>();
        }

        #endregion

        #region Dispose

        /// <summary>
        /// Performs the dispose of instantiated objects.
        /// </summary>
        public override void Dispose()
        {
            this.readerWriterLock = null;

            this.currentlanguage.Dispose();
            this.AvailableLanguages.Clear();
            this.AvailableLanguagesIDs.Clear();
        }

        #endregion

        #region ILanguageManager Members

        /// <summary>
        /// Gets the ID of the current language.
        /// </summary>
        public string IDLanguage
        {
            get
            {
                return this.currentlanguage.LanguageID;
            }
        }

        /// <summary>
        /// Gets a list of available languages.
        /// </summary>
        public ObservableCollection<LanguageHeaderInformation> AvailableLanguages
        {
            get
            {
                return this.availableLanguages;
            }
        }

        /// <summary>
        /// Looks up the text whose ID is the hidden string with this number.
        /// </summary>
        public string this[int hiddenTextID]
        {
            get { return this[A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(hiddenTextID)]; }
        }

        /// <summary>
        /// Gets the language text of the specified text ID.
        /// </summary>
        public string this[string textID]
        {
            get
            {
                // Keys are matched upper-case, so lookups are case-insensitive as long as loaded
                // keys are stored upper-case.
                string languageText = this.GetCurrentLanguageText(textID.ToUpper());

                if (languageText == null)
                {
                    // Returns a marked key instead of null so bindings always show text;
                    // TextNotFound recognises this form.
                    return FIELD_NOT_FOUND_PREFIX + textID;
                }

                return languageText;
            }
        }

        /// <summary>
        /// Gets the location manager instance.
        /// </summary>
        private ILocationManager LocationManager
        {
            get
            {
                if (this.locationManager == null)
                {
                    this.locationManager = ServiceLocator.Current.GetService<ILocationManager>();
                }

                return this.locationManager;
            }
        }

        /// <summary>
        /// Gets the log manager instance.
        /// </summary>
        private ILogManager LogManager
        {
            get
            {
                if (logManager == null)
                {
                    logManager = ServiceLocator.Current.GetService<ILogManager>();
                }
                return logManager;
            }
        }

        /// <summary>
        /// Gets the current language header.
        /// </summary>
        public LanguageHeaderInformation DefaultLanguageHeader
        {
            get;
            set;
        }

        /// <summary>
        /// Loads all available languages.
        /// </summary>
        public void LoadAvailableLanguages()
        {
            // A missing Languages folder throws here.
            string[] directoryFiles = Directory.GetFiles(LocationManager.GetLanguagesLocation(), LANGUAGE_SEARCH_FILTER, SearchOption.TopDirectoryOnly);

            for (int i = 0, total = directoryFiles.Length; i < total; i++)
            {
                // The ID is the two characters right after the "ElvoTor.lang_" prefix, at index 13
                // of the file name; a name shorter than 15 characters throws.
                string languageID = Path.GetFileName(directoryFiles[i]).Substring(13, 2);
                // IDs and headers are appended in matching order; calling this again adds
                // duplicates.
                this.AvailableLanguagesIDs.Add(languageID);

                LanguageLoader loader = new LanguageLoader(LocationManager);
                LanguageHeaderInformation header = loader.LoadHeader(languageID);

                this.AvailableLanguages.Add(header);
            }
        }

        /// <summary>
        /// Loads the language with the specified ID.
        /// </summary>
        /// <param name="idLanguage">The ID of the language to load.</param>
        public void LoadLanguage(string idLanguage)
        {
            if (String.IsNullOrEmpty(idLanguage))
            {
                // This message is looked up through the current language, which may not be loaded
                // yet and then shows as a not-found key.
                throw new ArgumentException(this[MESSAGE_LANGUAGELOADDEFAULTSOFTWARELANGUAGE]);
            }

            // Asking for the language that is already current does nothing, avoiding a reload.
            if (this.currentlanguage.LanguageID == idLanguage)
            {
                return;
            }

            LanguageLoader loader = new LanguageLoader(LocationManager);
            this.currentlanguage = loader.LoadLanguage(idLanguage);
        }

        /// <summary>
        /// Sets the default region chosen by the windows region configuration.
        /// </summary>
        /// <returns>The id of the default language.</returns>
        public string ActivateDefaultLanguage()
        {
            string defaultCulture = WindowsLanguageDetector.GetLanguageID();

            LanguageLoader loader = new LanguageLoader(LocationManager);

            // Falls back to the built-in default when no file matches the Windows language, so
            // LoadAvailableLanguages must run first.
            if (this.AvailableLanguagesIDs.IndexOf(defaultCulture) != -1)
            {
                this.LoadLanguage(defaultCulture);
                this.DefaultLanguageHeader = loader.LoadHeader(defaultCulture);
            }
            else
            {
                this.LoadLanguage(CLIQ_LANGUAGE_DEFAULT);
                this.DefaultLanguageHeader = loader.LoadHeader(CLIQ_LANGUAGE_DEFAULT);
            }

            return this.currentlanguage.LanguageID;
        }

        /// <summary>
        /// Returns true if the text is the result of a not found text.
        /// </summary>
        public bool TextNotFound(string text)
        {
            // Text counts as not found only when it has both the prefix and the word separator, as
            // produced for dotted keys.
            if (text.IndexOf(FIELD_NOT_FOUND_PREFIX) == -1)
            {
                return false;
            }

            if (text.IndexOf(LANGUAGE_WORD_SEPARATOR) == -1)
            {
                return false;
            }

            return true;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the available language codes.
        /// </summary>
        private ObservableCollection<string> AvailableLanguagesIDs
        {
            get;
            set;
        }

        #endregion

        #region Methods

        private string GetCurrentLanguageText(string key)
        {
            // Keys have the form SECTION.TAG split at the first dot; e.g. "MENU.FILE.OPEN" gives
            // section "MENU" and tag "FILE.OPEN".
            int index = key.IndexOf('.');

            if (index == -1)
            {
                return null;
            }

            string section = key.Substring(0, index);
            string tag = key.Substring(index + 1);

            System.Collections.Generic.Dictionary<string, string> textsSection;
            string languageText;

            if (!this.currentlanguage.Texts.TryGetValue(section, out textsSection))
            {
                return null;
            }

            if (!textsSection.TryGetValue(tag, out languageText))
            {
                return null;
            }

            // Language files store line breaks as a literal backslash-n; these become real
            // newlines.
            languageText = languageText.Replace("\\n", Environment.NewLine);

            return languageText;
        }

        #endregion

        #region Attributes

        private LanguageFileInformation currentlanguage;
        private object readerWriterLock;

        private const string LANGUAGE_SEARCH_FILTER = "ElvoTor.lang_*.cfg";
        private const string CLIQ_LANGUAGE_DEFAULT = "en";
        private const string FIELD_NOT_FOUND_PREFIX = "#";
        private const string LANGUAGE_WORD_SEPARATOR = ".";
        private const string MESSAGE_LANGUAGELOADDEFAULTSOFTWARELANGUAGE = "MESSAGE_LANGUAGELOADDEFAULTSOFTWARELANGUAGE";
        private ILocationManager locationManager;
        private ILogManager logManager;
        private readonly ObservableCollection<LanguageHeaderInformation> availableLanguages;

        #endregion
    }
}
