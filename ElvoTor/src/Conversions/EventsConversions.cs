/*
 * Maps two things to localized text through a switch over each enum: the kind of access change in
 * an event, and the kind of element whose access changed. Each case indexes the language manager
 * with a fixed label key. The manager is resolved from the service locator on first use and kept
 * in a static field. Values without a case, including integers cast to the enum, yield an empty
 * string rather than an error.
 */
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Types.Events;
using ElvoTor.Utils.DependencyInjection;
using System.Diagnostics.CodeAnalysis;
using System.Resources;
using Telerik.Windows.Controls;

namespace ElvoTor.Conversions
{
    public static class EventsConversions
    {
        private static ILanguageManager _languageManager;
        /// <summary>
        /// Fetched lazily; a null result from the locator is not stored, so the next access asks
        /// again.
        /// </summary>
        private static ILanguageManager languageManager => _languageManager ?? (_languageManager = ServiceLocator.Current.GetService<ILanguageManager>());

        public static string EventAccessChangeTypeToString(EventAccessChangeType eventAccessChangeType)
        {
            switch (eventAccessChangeType)
            {
                case EventAccessChangeType.SettingAccessRequired:
                    return languageManager["LBL_EVENT_ACCESS_CHANGE_SETTING_ACCESS_REQUIRED"];
                case EventAccessChangeType.SettingAccessCancelled:
                    return languageManager["LBL_EVENT_ACCESS_CHANGE_SETTING_ACCESS_CANCELLED"];
                case EventAccessChangeType.RemoveAccessRequired:
                    return languageManager["LBL_EVENT_ACCESS_REMOVING_ACCESS_REQUIRED"];
                case EventAccessChangeType.RemoveAccessCancelled:
                    return languageManager["LBL_EVENT_ACCESS_CHANGE_REMOVING_ACCESS_CANCELLED"];
                case EventAccessChangeType.RemoveAccessProgrammed:
                    return languageManager["LBL_EVENT_ACCESS_CHANGE_REMOVING_ACCESS_PROGRAMMED"];
                case EventAccessChangeType.SettingAccessProgrammed:
                    return languageManager["LBL_EVENT_ACCESS_CHANGE_SETTING_ACCESS_PROGRAMMED"];
                // Deleting the LOAL list is reported with a removing-access label.
                case EventAccessChangeType.LOALListDeleted:
                    return languageManager["LBL_EVENT_ACCESS_CHANGE_REMOVING_ACCESS_LOAL_DELETED"];
                case EventAccessChangeType.Reprogramming:
                    return languageManager["LBL_EVENT_ACCESS_CHANGE_ACCESS_REPROGRAMMING"];
                // The LOT variants have their own keys, separate from the plain remove-access ones
                // above.
                case EventAccessChangeType.RemoveAccessProgrammedLOT:
                    return languageManager["LBL_EVENT_ACCESS_CHANGE_REMOVING_ACCESS_PROGRAMMED_LOT"];
                case EventAccessChangeType.RemoveAccessRequiredLOT:
                    return languageManager["LBL_EVENT_ACCESS_REMOVING_ACCESS_REQUIRED_LOT"];
            }

            // Reached for any value not listed above, so callers see blank text instead of an
            // exception.
            return "";
        }

        public static string EventAccessChangedElementTypeToString(EventAccessChangedElementType eventAccessChangedElementType)
        {
            switch (eventAccessChangedElementType)
            {
                case EventAccessChangedElementType.Cylinder:
                    return languageManager["LBL_EVENT_ACCESS_CHANGED_ELEMENT_TYPE_CYLINDER"];
                case EventAccessChangedElementType.ElectronicKey:
                    return languageManager["LBL_EVENT_ACCESS_CHANGED_ELEMENT_TYPE_ELECTRONIC_KEY"];
                case EventAccessChangedElementType.KeyGroup:
                    return languageManager["LBL_EVENT_ACCESS_CHANGED_ELEMENT_TYPE_KEY_GROUP"];
                case EventAccessChangedElementType.KeyLine:
                    return languageManager["LBL_EVENT_ACCESS_CHANGED_ELEMENT_TYPE_KEY_LINE"];
            }

            // Element types outside the four listed ones also display as empty.
            return "";
        }
    }
}
