/*
 * Gives display text for system type and system encryption mode by reading a language key from a
 * language manager that is resolved once through the service locator and then cached. Unmatched
 * values return an empty string.
 */
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Types.Systems;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Conversions
{
    public static class SystemsConversions
    {
        private static ILanguageManager _languageManager;

        private static ILanguageManager LanguageManager => _languageManager ?? (_languageManager = ServiceLocator.Current.GetService<ILanguageManager>());

        public static string SystemTypeToString(SystemType systemType)
        {
            switch (systemType)
            {
                case SystemType.Normal:
                    return LanguageManager[Languages.Keys.Normal];
                case SystemType.Remote:
                    return LanguageManager[Languages.Keys.Remote];
            }

            return "";
        }

        /// <summary>
        /// DES and AES each have their own language key, so their labels come from the language
        /// data rather than from the enum names.
        /// </summary>
        public static string SystemEncryptionModeToString(SystemEncryptionMode systemEncryptionMode)
        {
            switch (systemEncryptionMode)
            {
                case SystemEncryptionMode.DES:
                    return LanguageManager[Languages.Keys.DES];
                case SystemEncryptionMode.AES:
                    return LanguageManager[Languages.Keys.AES];
            }

            return "";
        }
    }
}
