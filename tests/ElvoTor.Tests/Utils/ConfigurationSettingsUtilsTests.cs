using ElvoTor.Utils.Settings;
using Xunit;

namespace ElvoTor.Tests.Utils
{
    public class ConfigurationSettingsUtilsTests
    {
        [Fact]
        public void DaysPeriodIsStoredAsDecimalFieldsWithAPermanentFlag()
        {
            var utils = new ConfigurationDaysPeriodUtils();

            Assert.Equal(1020305, utils.ConfigurationDaysPeriodToInt(2, 3, 5, true));
            var period = utils.IntToConfigurationDaysPeriod(1020305);
            Assert.Equal(2, period.Years);
            Assert.Equal(3, period.Months);
            Assert.Equal(5, period.Days);
            Assert.True(period.Permanent);

            period = utils.IntToConfigurationDaysPeriod(utils.ConfigurationDaysPeriodToInt(0, 11, 30, false));
            Assert.Equal(0, period.Years);
            Assert.Equal(11, period.Months);
            Assert.Equal(30, period.Days);
            Assert.False(period.Permanent);
        }

        [Fact]
        public void RevalidationTimePacksDaysHoursAndMinutes()
        {
            var utils = new ConfigurationRevalidationTimeUtils();

            int value = utils.DaysHoursAndMinutesToValue(3, 4, 5);

            Assert.Equal(0x30405, value);
            Assert.Equal(3, utils.ValueToRevalidationDays(value));
            Assert.Equal(4, utils.ValueToRevalidationHours(value));
            Assert.Equal(5, utils.ValueToRevalidationMinutes(value));
            Assert.Equal(3 * 1440 + 4 * 60 + 5, utils.ValueToTotalRevalidationMinutes(value));
        }
    }
}
