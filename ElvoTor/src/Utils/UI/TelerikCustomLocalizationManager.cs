/*
 * Replaces five of Telerik's built-in UI strings with texts from the application's language
 * manager, looked up under the application's own keys. Every other key falls back to Telerik's
 * default strings.
 */
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using Telerik.Windows.Controls;

namespace ElvoTor.Utils.UI
{
    public class TelerikCustomLocalizationManager : LocalizationManager
    {
        public TelerikCustomLocalizationManager()
        {

        }

        /// <summary>
        /// Resolved from the service locator on each access, so lookups use whichever language
        /// manager is registered at that moment.
        /// </summary>
        private ILanguageManager LanguageManager
        {
            get
            {
                return ServiceLocator.Current.GetService<ILanguageManager>();
            }
        }
        public override string GetStringOverride(string key)
        {
            switch (key)
            {
                case "LocalizationParameterRemoveGroups":
                    return LanguageManager["RemoveGroups"];
                case "LocalizationParameterColums":
                    return LanguageManager["Columns"];
                case "LocalizationDataPagerDisplayItems":
                    return LanguageManager["DisplayItems"];
                case "LocalizationParameterFieldChooser":
                    return LanguageManager["FieldChooser"];
                case "GridViewGroupPanelText":
                    return LanguageManager["GroupPanelText"];
                default:
                    return base.GetStringOverride(key);

            }
        }
    }
}
