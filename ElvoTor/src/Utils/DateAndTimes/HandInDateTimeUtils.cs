/*
 * Works out the default hand-in date by splitting the configured hand-in day count into years,
 * months and days with ConfigurationDaysPeriodUtils and adding them to the base date;
 * DateTime.MinValue marks a permanent period with no hand-in date.
 */
using ElvoTor.Services.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Settings;
using System;

namespace ElvoTor.Utils.DateAndTimes
{
    public class HandInDateTimeUtils
    {
        #region Public

        public HandInDateTimeUtils() { }

        public DateTime GetDefaultHandInDateTime(DateTime baseDateTime)
        {
            // The configuration is fetched through the service locator on every call, so a changed
            // setting applies to the next calculation.
            int handInDefaultDays = ServiceLocator.Current.GetService<IConfigurationService>().Configuration.DateTimeSettings.HandInDefaultDays;
            DataModel.SubModel.Configuration.Sub.ConfigurationDaysPeriod configurationDaysPeriod = new ConfigurationDaysPeriodUtils().IntToConfigurationDaysPeriod(handInDefaultDays);
            if (configurationDaysPeriod.Permanent)
            {
                return DateTime.MinValue;
            }
            else
            {
                DateTime result = baseDateTime.AddYears(configurationDaysPeriod.Years);
                result = result.AddMonths(configurationDaysPeriod.Months);
                result = result.AddDays(configurationDaysPeriod.Days);

                return result;
            }
        }

        #endregion
    }
}
