/*
 * Produces display text for cylinder status and cylinder side values by mapping each enum member
 * to a language key and reading that key from a lazily resolved language manager. The manager is
 * fetched from the service locator on first use and kept in a static field for later calls.
 * Unmatched values yield an empty string.
 */
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Conversions
{
    public static class CylinderConversions
    {
        /// <summary>
        /// Holds the manager once it is resolved; the field is private to this class, so it is
        /// resolved separately from the other conversion classes.
        /// </summary>
        private static ILanguageManager _languageManager;

        private static ILanguageManager LanguageManager => _languageManager ?? (_languageManager = ServiceLocator.Current.GetService<ILanguageManager>());

        /// <summary>
        /// Status labels reuse shared keys, so Lost here shows the same text as a lost key or
        /// C-key.
        /// </summary>
        public static string CylinderStatusToString(ElvoTor.Types.Cylinders.CylinderStatus status)
        {
            switch (status)
            {
                case ElvoTor.Types.Cylinders.CylinderStatus.InStock:
                    return LanguageManager[Languages.Keys.InStock];
                case ElvoTor.Types.Cylinders.CylinderStatus.Planned:
                    return LanguageManager[Languages.Keys.Planned];
                case ElvoTor.Types.Cylinders.CylinderStatus.Installed:
                    return LanguageManager[Languages.Keys.Installed];
                case ElvoTor.Types.Cylinders.CylinderStatus.Broken:
                    return LanguageManager[Languages.Keys.Broken];
                case ElvoTor.Types.Cylinders.CylinderStatus.Lost:
                    return LanguageManager[Languages.Keys.Lost];
            }
            return "";
        }

        public static string CylinderSideToString(ElvoTor.Types.Cylinders.CylinderSide cylinderSide)
        {
            switch (cylinderSide)
            {
                case ElvoTor.Types.Cylinders.CylinderSide.Both:
                    return LanguageManager[Languages.Keys.Both];
                case ElvoTor.Types.Cylinders.CylinderSide.ASide:
                    return LanguageManager[Languages.Keys.ASide];
                case ElvoTor.Types.Cylinders.CylinderSide.BSide:
                    return LanguageManager[Languages.Keys.BSide];
            }

            // Fallback for side values other than Both, ASide and BSide.
            return "";
        }
    }
}
