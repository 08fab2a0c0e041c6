/*
 * Converts key-related enum values into localized display text: status, device type, validity mode
 * and key list item type. Every method switches on its enum, picks a language key and reads the
 * text from a language manager. The LanguageManager property resolves that manager from the
 * service locator once and then caches it. Any value without a case returns an empty string, so a
 * new enum member shows as a blank label until a case is added for it.
 */
using ElvoTor.DataModel.Lists.KeyList;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Types.Keys;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Conversions
{
    public static class KeyConversions
    {
        /// <summary>
        /// Shared by all four methods and filled on the first lookup.
        /// </summary>
        private static ILanguageManager _languageManager;

        /// <summary>
        /// The service locator has to provide ILanguageManager before the first conversion; if it
        /// returns null, the indexer calls below run on a null reference.
        /// </summary>
        private static ILanguageManager LanguageManager => _languageManager ?? (_languageManager = ServiceLocator.Current.GetService<ILanguageManager>());

        public static string KeyStatusToString(KeyStatus status)
        {
            switch (status)
            {
                case KeyStatus.InStock:
                    return LanguageManager[Languages.Keys.InStock];
                case KeyStatus.HandedOut:
                    return LanguageManager[Languages.Keys.HandedOut];
                case KeyStatus.Planned:
                    return LanguageManager[Languages.Keys.Planned];
                case KeyStatus.Broken:
                    return LanguageManager[Languages.Keys.Broken];
                case KeyStatus.Lost:
                    return LanguageManager[Languages.Keys.Lost];
            }
            
            return "";
        }

        public static string KeyDeviceTypeToString(KeyDeviceType deviceType)
        {
            switch (deviceType)
            {
                case KeyDeviceType.NormalKey:
                    return LanguageManager[Languages.Keys.NormalKey];
                case KeyDeviceType.QuartzKey:
                    return LanguageManager[Languages.Keys.QuartzKey];
                case KeyDeviceType.DynamicKey:
                    return LanguageManager[Languages.Keys.DynamicKey];
                case KeyDeviceType.MechanicalKey:
                    return LanguageManager[Languages.Keys.MechanicalKey];
            }

            return "";
        }

        /// <summary>
        /// FromTo is shown with the Period label rather than a label named after the member.
        /// </summary>
        public static string KeyValidityModeToString(KeyValidityMode keyValidityMode)
        {

            switch (keyValidityMode)
            {
                case KeyValidityMode.Always:
                    return LanguageManager[Languages.Keys.Always];
                case KeyValidityMode.Never:
                    return LanguageManager[Languages.Keys.Never];
                case KeyValidityMode.FromTo:
                    return LanguageManager[Languages.Keys.Period];
            }

            // Returned for a validity mode outside the three cases.
            return "";
        }

        /// <summary>
        /// Example: KeyListItemType.CKey returns the text stored under Languages.Keys.CKey.
        /// </summary>
        public static string KeyListTypeToString(KeyListItemType keyListItemType)
        {
            switch (keyListItemType)
            {
                case KeyListItemType.ElectronicKey:
                    return LanguageManager[Languages.Keys.ElectronicCylinder];
                case KeyListItemType.MechanicalKey:
                    return LanguageManager[Languages.Keys.MechanicalCylinder];
                case KeyListItemType.CKey:
                    return LanguageManager[Languages.Keys.CKey];
            }

            return "";
        }
    }
}
