/*
 * Maps person title, status and type enum values to display text taken from the language manager.
 * The three methods share one static manager reference. It is resolved through the service locator
 * the first time any of them runs and reused afterward. A value not covered by a case, for
 * instance an undefined number cast to the enum, comes back as an empty string.
 */
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Conversions
{
    public static class PersonConversions
    {
        /// <summary>
        /// Null until first use; it is set by the LanguageManager property below.
        /// </summary>
        private static ILanguageManager _languageManager;

        private static ILanguageManager LanguageManager => _languageManager ?? (_languageManager = ServiceLocator.Current.GetService<ILanguageManager>());

        /// <summary>
        /// Company is handled as a title alongside the personal forms of address, so it returns the
        /// Company label from the same lookup.
        /// </summary>
        public static string PersonTitleToString(ElvoTor.DataModel.SubModel.Person.PersonTitle personTitle)
        {
            switch (personTitle)
            {
                case ElvoTor.DataModel.SubModel.Person.PersonTitle.Dr:
                    return LanguageManager[Languages.Keys.Dr];
                case ElvoTor.DataModel.SubModel.Person.PersonTitle.Mr:
                    return LanguageManager[Languages.Keys.Mr];
                case ElvoTor.DataModel.SubModel.Person.PersonTitle.Mrs:
                    return LanguageManager[Languages.Keys.Mrs];
                case ElvoTor.DataModel.SubModel.Person.PersonTitle.Miss:
                    return LanguageManager[Languages.Keys.Miss];
                case ElvoTor.DataModel.SubModel.Person.PersonTitle.Company:
                    return LanguageManager[Languages.Keys.Company];
            }

            return "";
        }

        /// <summary>
        /// Only Active and Inactive are mapped; anything else falls through to the empty string.
        /// </summary>
        public static string PersonStatusToString(ElvoTor.DataModel.SubModel.Person.PersonStatus personStatus)
        {
            switch (personStatus)
            {
                case ElvoTor.DataModel.SubModel.Person.PersonStatus.Active:
                    return LanguageManager[Languages.Keys.Active];
                case ElvoTor.DataModel.SubModel.Person.PersonStatus.Inactive:
                    return LanguageManager[Languages.Keys.Inactive];
            }

            return "";
        }

        /// <summary>
        /// Example: PersonType.Visitor returns the text under Languages.Keys.Visitor.
        /// </summary>
        public static string PersonTypeToString(ElvoTor.DataModel.SubModel.Person.PersonType personType)
        {
            switch (personType)
            {
                case ElvoTor.DataModel.SubModel.Person.PersonType.Employee:
                    return LanguageManager[Languages.Keys.Employee];
                case ElvoTor.DataModel.SubModel.Person.PersonType.Visitor:
                    return LanguageManager[Languages.Keys.Visitor];
            }

            return "";
        }
    }
}
