/*
 * Builds display strings for dates and times from the configured date order and 12/24-hour
 * setting, and compares optional date-times. PrintDateAndTime and PrintDateAndShortTime join
 * PrintDate, the translated word for "at" and a time part, while PrintTime picks one of the two
 * time helpers. Every call reads the configuration again. The language manager and configuration
 * service are fetched once per instance when it is constructed.
 */
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Configuration;
using ElvoTor.Utils.DependencyInjection;
using System;
using System.Globalization;

namespace ElvoTor.Utils.DateAndTimes
{
    public class DateAndTimeUtils
    {
        #region Public

        public DateAndTimeUtils() { }

        /// <summary>
        /// DateTime.MinValue counts as no value and yields an empty string; for the language whose
        /// ID is "1106101" an "h" is appended after the time.
        /// </summary>
        public string PrintDateAndTime(DateTime dateTime)
        {
            if (dateTime == DateTime.MinValue)
            {
                return "";
            }

            if (LanguageManager.IDLanguage == "1106101")
            {
                return PrintDate(dateTime) + " " + LanguageManager["date_at"] + " " + PrintFullTime(dateTime) + "h";
            }
            else
            {
                return PrintDate(dateTime) + " " + LanguageManager["date_at"] + " " + PrintFullTime(dateTime);
            }
        }

        public string PrintDateAndShortTime(DateTime dateTime)
        {
            if (LanguageManager.IDLanguage == "1106101")
            {
                return PrintDate(dateTime) + " " + LanguageManager["date_at"] + " " + PrintShortTime(dateTime) + "h";
            }
            else
            {
                return PrintDate(dateTime) + " " + LanguageManager["date_at"] + " " + PrintShortTime(dateTime);
            }
        }

        public string PrintTime(DateTime dateTime, bool shortTime = false)
        {
            if (shortTime)
            {
                return PrintShortTime(dateTime);
            }
            else
            {
                return PrintFullTime(dateTime);
            }
        }

        /// <summary>
        /// In strict mode a null and a value differ and two nulls are equal; otherwise null is
        /// mapped to DateTime.MinValue first, so Compare(null, DateTime.MinValue, false) is true
        /// while the strict call is false. Value equality compares ticks only, ignoring
        /// DateTimeKind.
        /// </summary>
        public bool Compare(DateTime? dateTime1, DateTime? dateTime2, bool strictMode)
        {
            if (strictMode)
            {
                if ((!dateTime1.HasValue && dateTime2.HasValue) || (dateTime1.HasValue && !dateTime2.HasValue))
                {
                    return false;
                }

                if (!dateTime1.HasValue && !dateTime2.HasValue)
                {
                    return true;
                }

                if (dateTime1.Value != dateTime2.Value)
                {
                    return false;
                }
            }
            else
            {
                DateTime auxDateTime1 = dateTime1 ?? DateTime.MinValue;
                DateTime auxDateTime2 = dateTime2 ?? DateTime.MinValue;

                if (auxDateTime1 != auxDateTime2)
                {
                    return false;
                }
            }

            return true;
        }

        #endregion

        #region Private

        /// <summary>
        /// Resolved from the service locator as each instance is created, so the services must be
        /// registered before any DateAndTimeUtils is constructed.
        /// </summary>
        private readonly ILanguageManager LanguageManager = ServiceLocator.Current.GetService<ILanguageManager>();
        private readonly IConfigurationService ConfigurationService = ServiceLocator.Current.GetService<IConfigurationService>();

        private string PrintDate(DateTime dateTime)
        {
            // The separator is pasted between three separately formatted parts, so MMDDYYYY with
            // '.' builds the format "{0:MM}.{0:dd}.{0:yyyy}" and prints month, day and year joined
            // by dots.
            string dateSeparator = CultureInfo.CurrentCulture.DateTimeFormat.DateSeparator;
            switch (ConfigurationService.Configuration.DateTimeSettings.DateFormat)
            {
                case DateFormatSetting.DDMMYYYY:
                    return string.Format("{0:dd}" + dateSeparator + "{0:MM}" + dateSeparator + "{0:yyyy}", dateTime);
                case DateFormatSetting.DDYYYYMM:
                    return string.Format("{0:dd}" + dateSeparator + "{0:yyyy}" + dateSeparator + "{0:MM}", dateTime);
                case DateFormatSetting.MMDDYYYY:
                    return string.Format("{0:MM}" + dateSeparator + "{0:dd}" + dateSeparator + "{0:yyyy}", dateTime);
                case DateFormatSetting.MMYYYYDD:
                    return string.Format("{0:MM}" + dateSeparator + "{0:yyyy}" + dateSeparator + "{0:dd}", dateTime);
                case DateFormatSetting.YYYYDDMM:
                    return string.Format("{0:yyyy}" + dateSeparator + "{0:dd}" + dateSeparator + "{0:MM}", dateTime);
                case DateFormatSetting.YYYYMMDD:
                    return string.Format("{0:yyyy}" + dateSeparator + "{0:MM}" + dateSeparator + "{0:dd}", dateTime);
            }

            // Reached only for settings not listed above, defaulting to day-month-year like the
            // modifier's fallback pattern.
            return string.Format("{0:dd}" + dateSeparator + "{0:MM}" + dateSeparator + "{0:yyyy}", dateTime);
        }

        private string PrintFullTime(DateTime dateTime)
        {
            if (ConfigurationService.Configuration.DateTimeSettings.TimeFormat == TimeFormatSetting.Hours24)
            {
                return dateTime.ToString("HH:mm");
            }
            else
            {
                // "hh" is 1–12, followed by the AM/PM marker: 14:05 prints "02:05" plus the marker.
                return dateTime.ToString("hh:mm") + PrintAmPm(dateTime);
            }
        }

        private string PrintShortTime(DateTime dateTime)
        {
            // Uses the same hour-and-minute patterns as PrintFullTime, so neither prints seconds.
            if (ConfigurationService.Configuration.DateTimeSettings.TimeFormat == TimeFormatSetting.Hours24)
            {
                return dateTime.ToString("HH:mm");
            }
            else
            {
                return dateTime.ToString("hh:mm") + PrintAmPm(dateTime);
            }
        }

        private string PrintAmPm(DateTime dateTime)
        {
            if (ConfigurationService.Configuration.DateTimeSettings.TimeFormat == TimeFormatSetting.Hours24)
            {
                return "";
            }
            else
            {
                // The designator comes from the pt-PT culture, not the current one, so translated
                // AM/PM names set on other cultures do not apply here; the leading space in the
                // format separates it from the minutes.
                return dateTime.ToString(" tt", new CultureInfo("pt-PT"));
            }
        }

        #endregion
    }
}
