/*
 * Turns C-key status and C-key type enum values into display text by picking a matching language
 * key and reading its text from the language manager. Both methods share one cached manager
 * reference, which is resolved through the service locator on first use. The manager therefore has
 * to be registered there before either method is called. Values with no case give an empty string.
 */
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Types.CKeys;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Conversions
{
    public static class CKeysConversions
    {
        /// <summary>
        /// Cached manager, null until the first lookup through the LanguageManager property fills
        /// it.
        /// </summary>
        private static ILanguageManager _languageManager;

        /// <summary>
        /// Resolves the manager on first access and stores it; if the locator returns null the
        /// field stays null, so the next access tries to resolve it again.
        /// </summary>
        private static ILanguageManager LanguageManager => _languageManager ?? (_languageManager = ServiceLocator.Current.GetService<ILanguageManager>());

        /// <summary>
        /// Example: CKeyStatus.Lost selects Languages.Keys.Lost and returns whatever text the
        /// manager holds for that key.
        /// </summary>
        public static string CKeyStatusToString(ElvoTor.Types.CKeys.CKeyStatus cKeyStatus)
        {
            switch (cKeyStatus)
            {
                case ElvoTor.Types.CKeys.CKeyStatus.Broken:
                    return LanguageManager[Languages.Keys.Broken];
                case ElvoTor.Types.CKeys.CKeyStatus.HandedOut:
                    return LanguageManager[Languages.Keys.HandedOut];
                case ElvoTor.Types.CKeys.CKeyStatus.InStock:
                    return LanguageManager[Languages.Keys.InStock];
                case ElvoTor.Types.CKeys.CKeyStatus.Locked:
                    return LanguageManager[Languages.Keys.Locked];
                case ElvoTor.Types.CKeys.CKeyStatus.Lost:
                    return LanguageManager[Languages.Keys.Lost];
                case ElvoTor.Types.CKeys.CKeyStatus.Disabled:
                    return LanguageManager[Languages.Keys.Disabled];
                case ElvoTor.Types.CKeys.CKeyStatus.Planned:
                    return LanguageManager[Languages.Keys.Planned];
            }

            // Reached for any value without a case above, such as a number cast to CKeyStatus that
            // names no member; the caller gets an empty label rather than an exception.
            return "";
        }

        /// <summary>
        /// Uses the same lookup scheme as the status method; Normal reads the same language key
        /// that SystemsConversions uses for SystemType.Normal.
        /// </summary>
        public static string CKeyTypeToString(ElvoTor.Types.CKeys.CKeyType cKeyType)
        {
            switch (cKeyType)
            {
                case ElvoTor.Types.CKeys.CKeyType.Master:
                    return LanguageManager[Languages.Keys.Master];
                case ElvoTor.Types.CKeys.CKeyType.Normal:
                    return LanguageManager[Languages.Keys.Normal];
                case ElvoTor.Types.CKeys.CKeyType.OldMaster:
                    return LanguageManager[Languages.Keys.OldMaster];
                case ElvoTor.Types.CKeys.CKeyType.Replacement:
                    return LanguageManager[Languages.Keys.Replacement];
                case ElvoTor.Types.CKeys.CKeyType.SubMaster:
                    return LanguageManager[Languages.Keys.SubMaster];
            }
            
            return "";
        }
    }
}
