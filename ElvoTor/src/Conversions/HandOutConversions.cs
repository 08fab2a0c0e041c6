/*
 * Produces localized labels for hand-out records: the kind of key handed out and the kind of
 * person receiving it. Both methods switch on an enum, index the language manager with a fixed key
 * and fall back to an empty string for unlisted values. The manager comes from the service locator
 * on first use and is held in a static field that both methods share.
 */
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Types.HandOutIn;
using ElvoTor.Utils.DependencyInjection;
using System.Diagnostics.CodeAnalysis;
using System.Resources;
using Telerik.Windows.Controls;

namespace ElvoTor.Conversions
{
    public static class HandOutConversions
    {
        private static ILanguageManager _languageManager;
        private static ILanguageManager languageManager => _languageManager ?? (_languageManager = ServiceLocator.Current.GetService<ILanguageManager>());

        public static string HandOutKeyTypeToString(HandOutKeyType keyType)
        {
            switch (keyType)
            {
                case HandOutKeyType.CKey:
                    return languageManager["LBL_HANDOUT_KEY_TYPE_C_KEY"];
                case HandOutKeyType.ElectronicKey:
                    return languageManager["LBL_HANDOUT_KEY_TYPE_ELECTRONIC_KEY"];
                case HandOutKeyType.MechanicalKey:
                    return languageManager["LBL_HANDOUT_KEY_TYPE_MECHANICAL_KEY"];
            }

            return "";
        }

        public static string HandOutPersonTypeToString(HandOutPersonType personType)
        {
            switch (personType)
            {
                // Person types are shown with main-window ribbon label keys, so changing those
                // ribbon texts changes these labels too.
                case HandOutPersonType.User:
                    return languageManager["LBL_MAIN_WINDOW_RIBBON_CARD_STOCK"];
                case HandOutPersonType.Employee:
                    return languageManager["LBL_MAIN_WINDOW_RIBBON_STATIONARY_PD"];
                case HandOutPersonType.Visitor:
                    return languageManager["LBL_MAIN_WINDOW_RIBBON_VISITOR_KIT"];
            }

            return "";
        }
    }
}
