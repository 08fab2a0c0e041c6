/*
 * Overwrites a writable CultureInfo's date and time formatting with translated month, day and
 * AM/PM names, and with date and time patterns chosen from the stored configuration.
 * SetupCultureInfo runs four private steps. Each step writes its own DateTimeFormat properties, so
 * their order does not change the result. The language manager and configuration service are
 * resolved lazily through the service locator and cached in static fields shared by every
 * instance. Separators and the base time pattern are copied from the current culture.
 */
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Configuration;
using ElvoTor.Utils.DependencyInjection;
using System.Globalization;
using System.Text;

namespace ElvoTor.Utils.DateAndTimes
{
    public class DateAndTimeCultureInfoModifier
    {
        #region Public

        public DateAndTimeCultureInfoModifier() { }


        /// <summary>
        /// The culture must not be read-only, because assigning DateTimeFormat properties on a
        /// read-only culture throws InvalidOperationException.
        /// </summary>
        public void SetupCultureInfo(CultureInfo culture)
        {
            SetupCultureInfoMonthNames(culture);
            SetupCultureInfoDays(culture);
            SetupCultureInfoDatesFormat(culture);
            SetupCultureInfoAmPmNames(culture);
        }

        #endregion

        #region Private

        /// <summary>
        /// Resolved on first access and then kept in the static backing field, so every instance
        /// and every later call use the same language manager.
        /// </summary>
        private static ILanguageManager LanguageManager
            => _LanguageManager ?? (_LanguageManager = ServiceLocator.Current.GetService<ILanguageManager>());
        private static ILanguageManager _LanguageManager;
        private static IConfigurationService ConfigurationService
            => _ConfigurationService ?? (_ConfigurationService = ServiceLocator.Current.GetService<IConfigurationService>());
        private static IConfigurationService _ConfigurationService;

        private void SetupCultureInfoMonthNames(CultureInfo cultureInfo)
        {
            // DateTimeFormatInfo.MonthNames requires exactly 13 entries, the last for calendars
            // with a thirteenth month, so the empty string fills that slot; any other length
            // throws ArgumentException.
            cultureInfo.DateTimeFormat.MonthNames = new string[] {
                LanguageManager["month_january"],
                LanguageManager["month_february"],
                LanguageManager["month_march"],
                LanguageManager["month_april"],
                LanguageManager["month_may"],
                LanguageManager["month_june"],
                LanguageManager["month_july"],
                LanguageManager["month_august"],
                LanguageManager["month_september"],
                LanguageManager["month_october"],
                LanguageManager["month_november"],
                LanguageManager["month_december"],
                ""
                };
        }

        private void SetupCultureInfoDays(CultureInfo cultureInfo)
        {
            // The array is indexed by DayOfWeek, so it must start with Sunday and hold seven
            // names.
            cultureInfo.DateTimeFormat.ShortestDayNames = new string[] {
                LanguageManager["datetime_sunday_short"],
                LanguageManager["datetime_monday_short"],
                LanguageManager["datetime_tuesday_short"],
                LanguageManager["datetime_wednesday_short"],
                LanguageManager["datetime_thursday_short"],
                LanguageManager["datetime_friday_short"],
                LanguageManager["datetime_saturday_short"],
                };
        }

        private void SetupCultureInfoDatesFormat(CultureInfo cultureInfo)
        {
            DataModel.Configuration configuration = ConfigurationService.Configuration;
            string shortDatePattern = "";
            // Each '/' in these patterns is the date separator placeholder, replaced at formatting
            // time by the DateSeparator set below; unlisted settings fall back to day-month-year.
            switch (configuration.DateTimeSettings.DateFormat)
            {
                case DateFormatSetting.DDMMYYYY:
                    shortDatePattern = "dd/MM/yyyy";
                    break;
                case DateFormatSetting.YYYYMMDD:
                    shortDatePattern = "yyyy/MM/dd";
                    break;
                case DateFormatSetting.YYYYDDMM:
                    shortDatePattern = "yyyy/dd/MM";
                    break;
                case DateFormatSetting.DDYYYYMM:
                    shortDatePattern = "dd/yyyy/MM";
                    break;
                case DateFormatSetting.MMDDYYYY:
                    shortDatePattern = "MM/dd/yyyy";
                    break;
                case DateFormatSetting.MMYYYYDD:
                    shortDatePattern = "MM/yyyy/dd";
                    break;
                default:
                    shortDatePattern = "dd/MM/yyyy";
                    break;
            }

            cultureInfo.DateTimeFormat.ShortDatePattern = shortDatePattern;
            // Copied from the current culture so it matches the separator
            // DateAndTimeUtils.PrintDate inserts; with '-' the DDMMYYYY pattern renders as
            // dd-MM-yyyy.
            cultureInfo.DateTimeFormat.DateSeparator = CultureInfo.CurrentCulture.DateTimeFormat.DateSeparator;
        }

        private void SetupCultureInfoAmPmNames(CultureInfo cultureInfo)
        {
            cultureInfo.DateTimeFormat.AMDesignator = LanguageManager["datetime_AM"];
            cultureInfo.DateTimeFormat.PMDesignator = LanguageManager["datetime_PM"];

            if (ConfigurationService.Configuration.DateTimeSettings.TimeFormat == TimeFormatSetting.Hours24)
            {
                // In 24-hour mode the current culture's short time pattern is converted to
                // 24-hour form.
                cultureInfo.DateTimeFormat.ShortTimePattern = To24HourPattern(CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern);
            }
            else
            {
                cultureInfo.DateTimeFormat.ShortTimePattern = CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern;
            }
        }

        /// <summary>
        /// Walks the pattern once, turning each 'h' into 'H' and dropping each 't' outside quoted
        /// literals, so 'h:mm tt' becomes 'H:mm ' before trimming and 'hh:mm tt' becomes 'HH:mm'.
        /// </summary>
        private static string To24HourPattern(string pattern)
        {
            StringBuilder builder = new StringBuilder(pattern.Length);
            char quote = '\0';
            foreach (char c in pattern)
            {
                // quote holds the character that opened the current literal, or '\0' outside one;
                // literal text is copied unchanged until that same character closes it.
                if (quote != '\0')
                {
                    if (c == quote)
                        quote = '\0';
                    builder.Append(c);
                }
                else if (c == '\'' || c == '"')
                {
                    quote = c;
                    builder.Append(c);
                }
                else if (c == 'h')
                    builder.Append('H');
                else if (c != 't')
                    builder.Append(c);
            }
            // Trim removes the space left where a leading or trailing designator was dropped.
            return builder.ToString().Trim();
        }

        #endregion
    }
}
