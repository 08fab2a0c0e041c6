/*
 * Encodes a period as decimal digit groups in one int: days in the units and tens, months times
 * 100, years times 10000, plus 1000000 when the period is permanent.
 */
using ElvoTor.DataModel.SubModel.Configuration.Sub;
using System;

namespace ElvoTor.Utils.Settings
{
    public class ConfigurationDaysPeriodUtils
    {
        public int ConfigurationDaysPeriodToInt(int years, int months, int days, bool permanent)
        {
            int result = 0;

            result += days;
            result += months * 100;
            result += years * 10000;
            if (permanent)
                result += 1000000;

            return result;
        }
        public ConfigurationDaysPeriod IntToConfigurationDaysPeriod(int value)
        {
            ConfigurationDaysPeriod result = new ConfigurationDaysPeriod();
            // For example, 1020315 decodes to 15 days, 3 months, 2 years and permanent. Each part
            // must stay within 0-99, because a larger value carries into the next group.
            result.Days = value % 100;
            result.Months = (int)Math.Floor((decimal)((value % 10000) / 100));
            result.Years = (int)Math.Floor((decimal)((value % 1000000) / 10000));
            result.Permanent = false;

            if (value >= 1000000)
                result.Permanent = true;

            return result;
        }
    }
}
