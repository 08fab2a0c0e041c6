/*
 * Declares how display texts are looked up in the active language, by string text ID or by
 * hidden-string number, and how languages described by LanguageHeaderInformation headers are
 * listed, loaded and activated. AvailableLanguages is an ObservableCollection, so bound views are
 * notified when items are added or removed in place.
 */
using ElvoTor.Managers.Base;
using ElvoTor.Managers.Languages.DataModel;
using System.Collections.ObjectModel;

namespace ElvoTor.Managers.Languages.Interfaces
{
    public interface ILanguageManager: IManagerBase
    {

        string IDLanguage { get; }
        string this[string textID] { get; }

        /// <summary>
        /// Same lookup for a text ID kept as a hidden-string number.
        /// </summary>
        string this[int hiddenTextID] { get; }

        ObservableCollection<LanguageHeaderInformation> AvailableLanguages { get; }
        void LoadAvailableLanguages();
        string ActivateDefaultLanguage();
        void LoadLanguage(string idLanguage);
        bool TextNotFound(string text);

        LanguageHeaderInformation DefaultLanguageHeader { get; }
    }
}
