using System;
using ElvoTor.CLIQ.CLIQObjects;
using Xunit;

namespace ElvoTor.Tests.CLIQ
{
    public class CLIQObjectsTests
    {
        [Fact]
        public void DeviceDateCountsDaysFromTheYear2000AndReadsBack()
        {
            var cliq = new CLIQDateTime();

            Assert.Equal(1, cliq.GetCLIQDate(new DateTime(2000, 1, 1)));
            Assert.Equal(61, cliq.GetCLIQDate(new DateTime(2000, 3, 1)));
            Assert.Equal(367, cliq.GetCLIQDate(new DateTime(2001, 1, 1)));
            for (var day = new DateTime(2000, 1, 1); day.Year < 2100; day = day.AddDays(1))
                Assert.Equal(day, cliq.CLIQDateToDate(cliq.GetCLIQDate(day)));
            Assert.Equal(36526, cliq.GetCLIQDate(new DateTime(2100, 1, 1)));
            Assert.Equal(36891, cliq.GetCLIQDate(new DateTime(2101, 1, 1)));
        }

        [Fact]
        public void DeviceTimeIsMinutesOfTheDayAndWeekStartsOnSundayAsOne()
        {
            var cliq = new CLIQDateTime();
            var moment = new DateTime(2024, 3, 10, 13, 45, 59);

            Assert.Equal(825, cliq.GetCLIQTime(moment));
            Assert.Equal(1, cliq.GetCLIQDayOfWeek(moment));
            Assert.Equal(7, cliq.GetCLIQDayOfWeek(moment.AddDays(-1)));
            Assert.Equal(new DateTime(2024, 3, 10, 13, 45, 0), cliq.CLIQDateTimeToDateTime(cliq.GetCLIQDate(moment), cliq.GetCLIQTime(moment)));
            Assert.Equal(new TimeSpan(13, 45, 0), cliq.CLIQTimeToTime(825).TimeOfDay);
        }

        [Fact]
        public void PINAndPUKAcceptDigitsAndLettersButNotSmallLOrOtherSigns()
        {
            var rule = new PINPUKAllowedCharacters();

            Assert.True(rule.IsValidPINorPUK(new ElvoTor.Utils.Security.ProtectedString("09AZaz1L")));
            Assert.False(rule.IsValidPINorPUK(new ElvoTor.Utils.Security.ProtectedString("12l4")));
            Assert.False(rule.IsValidPINorPUK(new ElvoTor.Utils.Security.ProtectedString("12 4")));
            Assert.False(rule.IsValidPINorPUK(new ElvoTor.Utils.Security.ProtectedString("12é4")));
            Assert.False(rule.IsValidPINorPUK(new ElvoTor.Utils.Security.ProtectedString("12\u01004")));
        }
    }
}
