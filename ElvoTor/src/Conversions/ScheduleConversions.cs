/*
 * Turns schedule weekdays and key schedule modes into localized text, with each case picking a
 * language key that the cached language manager then resolves. The manager comes from the service
 * locator on the first call and stays in a static field, so later calls skip that step. Values
 * with no case return an empty string.
 */
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Conversions
{
    public static class ScheduleConversions
    {
        private static ILanguageManager _languageManager;

        /// <summary>
        /// A null from the locator is not kept for good, because the ?? check retries the
        /// resolution on the next access.
        /// </summary>
        private static ILanguageManager LanguageManager => _languageManager ?? (_languageManager = ServiceLocator.Current.GetService<ILanguageManager>());

        public static string ScheduleDayOfWeekToString(ElvoTor.Types.Schedules.ScheduleDayOfWeek scheduleDayOfWeek)
        {
            // The cases are not in week order, which does not matter for a switch; each member
            // maps to the key of the same name.
            switch (scheduleDayOfWeek)
            {
                case ElvoTor.Types.Schedules.ScheduleDayOfWeek.Friday:
                    return LanguageManager[Languages.Keys.Friday];
                case ElvoTor.Types.Schedules.ScheduleDayOfWeek.Monday:
                    return LanguageManager[Languages.Keys.Monday];
                case ElvoTor.Types.Schedules.ScheduleDayOfWeek.Saturday:
                    return LanguageManager[Languages.Keys.Saturday];
                case ElvoTor.Types.Schedules.ScheduleDayOfWeek.Sunday:
                    return LanguageManager[Languages.Keys.Sunday];
                case ElvoTor.Types.Schedules.ScheduleDayOfWeek.Thursday:
                    return LanguageManager[Languages.Keys.Thursday];
                case ElvoTor.Types.Schedules.ScheduleDayOfWeek.Tuesday:
                    return LanguageManager[Languages.Keys.Tuesday];
                case ElvoTor.Types.Schedules.ScheduleDayOfWeek.Wednesday:
                    return LanguageManager[Languages.Keys.Wednesday];
                // None is a member with its own label, unlike an unmatched value, which gives an
                // empty string.
                case ElvoTor.Types.Schedules.ScheduleDayOfWeek.None:
                    return LanguageManager[Languages.Keys.None];
            }
            
            return "";
        }

        /// <summary>
        /// Example: KeyScheduleMode.Advanced returns the text under Languages.Keys.Advanced.
        /// </summary>
        public static string ScheduleModeToString(ElvoTor.Types.Schedules.KeyScheduleMode scheduleMode)
        {
            switch (scheduleMode)
            {
                case ElvoTor.Types.Schedules.KeyScheduleMode.Standard:
                    return LanguageManager[Languages.Keys.Standard];
                case ElvoTor.Types.Schedules.KeyScheduleMode.Advanced:
                    return LanguageManager[Languages.Keys.Advanced];
            }

            return "";
        }
    }
}
