/*
 * Computes an employee's validity end date by turning the configured default day count into a
 * period and adding it to the given base; a permanent period returns DateTime.MinValue instead.
 */
using ElvoTor.Services.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Settings;
using System;

namespace ElvoTor.Utils.DateAndTimes
{
    public class EmployeeValidityUtils
    {
        #region Public

        public EmployeeValidityUtils() { }

        public DateTime GetFinalEmployeeValidityDateTime(DateTime baseDateTime)
        {
            int employeeValidityDefaultDays = ServiceLocator.Current.GetService<IConfigurationService>().Configuration.DateTimeSettings.EmployeeValidityDefaultDays;
            DataModel.SubModel.Configuration.Sub.ConfigurationDaysPeriod configurationDaysPeriod = new ConfigurationDaysPeriodUtils().IntToConfigurationDaysPeriod(employeeValidityDefaultDays);
            if (configurationDaysPeriod.Permanent)
            {
                return DateTime.MinValue;
            }
            else
            {
                // Years, then months, then days are added in that order; AddMonths clamps to the
                // month's last day, so a base on the 31st plus one month lands on a shorter
                // month's end before the days are counted.
                DateTime result = baseDateTime.AddYears(configurationDaysPeriod.Years);
                result = result.AddMonths(configurationDaysPeriod.Months);
                result = result.AddDays(configurationDaysPeriod.Days);

                return result;
            }
        }

        #endregion
    }
}
