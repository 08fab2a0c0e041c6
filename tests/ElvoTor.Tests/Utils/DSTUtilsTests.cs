using System;
using System.Reflection;
using ElvoTor.Utils.DST;
using Xunit;

namespace ElvoTor.Tests.Utils
{
    public class DSTUtilsTests
    {
        // Mono on Linux hands out every adjustment rule as a fixed 1 January date, so the
        // Windows-style weekday rules are given to the transition calculation directly.
        private static DateTime Transition(TimeZoneInfo.TransitionTime rule, int year) =>
            (DateTime)typeof(DSTUtils).GetMethod("GetDateTimeFromTransitionTime", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(new DSTUtils(), new object[] { rule, year });

        private static TimeZoneInfo.TransitionTime Sunday(int hour, int month, int week) =>
            TimeZoneInfo.TransitionTime.CreateFloatingDateRule(new DateTime(1, 1, 1, hour, 0, 0), month, week, DayOfWeek.Sunday);

        [Fact]
        public void DaylightSavingChangeFallsOnTheRulesWeekdayOfTheMonth()
        {
            Assert.Equal(new DateTime(2024, 3, 31, 2, 0, 0), Transition(Sunday(2, 3, 5), 2024));
            Assert.Equal(new DateTime(2024, 10, 27, 3, 0, 0), Transition(Sunday(3, 10, 5), 2024));
            Assert.Equal(new DateTime(2025, 3, 30, 2, 0, 0), Transition(Sunday(2, 3, 5), 2025));
            Assert.Equal(new DateTime(2024, 3, 10, 2, 0, 0), Transition(Sunday(2, 3, 2), 2024));
            Assert.Equal(new DateTime(2024, 11, 3, 2, 0, 0), Transition(Sunday(2, 11, 1), 2024));
            Assert.Equal(new DateTime(2026, 3, 1, 2, 0, 0), Transition(Sunday(2, 3, 1), 2026));
        }
    }
}
