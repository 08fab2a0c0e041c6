/*
 * Converts the kind of item in the keys-in-possession list into its localized name. A single
 * switch maps each of the five listed item kinds to a commissioning label key in the language
 * manager, which the service locator supplies on first use. Unmatched values return an empty
 * string.
 */
using ElvoTor.DataModel.Lists.KeysInPossessionList;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using System.Diagnostics.CodeAnalysis;
using System.Resources;
using Telerik.Windows.Controls.GridView;

namespace ElvoTor.Conversions
{
    public static class KeysInPossessionConversions
    {
        private static ILanguageManager _languageManager;
        private static ILanguageManager languageManager => _languageManager ?? (_languageManager = ServiceLocator.Current.GetService<ILanguageManager>());

        public static string KeysInPossessionListItemTypeToString(KeysInPossessionListItemType keysInPossessionType)
        {
            switch (keysInPossessionType)
            {
                // The three C-key kinds (normal, master and submaster) each use their own C-letter
                // label key.
                case KeysInPossessionListItemType.NormalCKey:
                    return languageManager["COMMISSIONING_LBL_NORMAL_C_LETTER"];
                case KeysInPossessionListItemType.ElectronicKey:
                    return languageManager["COMMISSIONING_LBL_ELECTRONIC_KEY"];
                case KeysInPossessionListItemType.MasterCKey:
                    return languageManager["COMMISSIONING_LBL_MASTER_C_LETTER"];
                case KeysInPossessionListItemType.MechanicalKey:
                    return languageManager["COMMISSIONING_LBL_MECHANICAL_KEY"];
                case KeysInPossessionListItemType.SubmasterCKey:
                    return languageManager["COMMISSIONING_LBL_SUBMASTER_C_LETTER"];
            }

            return "";
        }
    }
}
