using System;
using System.Globalization;

namespace ElvoTor.Utils.DST;

public class DSTUtils
{
    public DSTUtils()
    {
    }

    public DateTime? GetNextSummerTransition()
    {
        // An empty rule list means the local zone has no daylight saving, so null is returned.
        var datStart = TimeZoneInfo.Local.GetAdjustmentRules();
        if (datStart.Length == 0) return null;
        var now = DateTime.Now;

        var currentYear = now.Year;
        TimeZoneInfo.AdjustmentRule currentAdjustmentRule = null;
        // Takes the first rule whose start and end years both cover the current year.
        foreach (var rule in datStart)
            if (rule.DateStart.Year <= currentYear)
                if (rule.DateEnd.Year >= currentYear)
                {
                    currentAdjustmentRule = rule;
                    break;
                }

        if (currentAdjustmentRule == null) return null;

        // Calculate current DST transition
        var currentDST = GetDateTimeFromTransitionTime(currentAdjustmentRule.DaylightTransitionStart, currentYear);
        // A transition later today or in the future is returned as is; otherwise the following
        // year is used.
        if (currentDST >= now) return currentDST;

        currentYear += 1;
        // If no rule covers next year, the current year's rule is kept and applied to next year.
        foreach (var rule in datStart)
            if (rule.DateStart.Year <= currentYear)
                if (rule.DateEnd.Year >= currentYear)
                {
                    currentAdjustmentRule = rule;
                    break;
                }

        currentDST = GetDateTimeFromTransitionTime(currentAdjustmentRule.DaylightTransitionStart, currentYear);
        return currentDST; // calculate next years Daylight saving time.
    }

    public DateTime? GetNextWinterTransition()
    {
        var datStart = TimeZoneInfo.Local.GetAdjustmentRules();
        if (datStart.Length == 0) return null;
        // Current datetime
        var now = DateTime.Now;

        // The current year
        var currentYear = now.Year;
        TimeZoneInfo.AdjustmentRule currentAdjustmentRule = null;
        foreach (var rule in datStart)
            if (rule.DateStart.Year <= currentYear)
                if (rule.DateEnd.Year >= currentYear)
                {
                    currentAdjustmentRule = rule;
                    break;
                }

        if (currentAdjustmentRule == null) return null;

        // Calculate current DST transition
        var currentDST = GetDateTimeFromTransitionTime(currentAdjustmentRule.DaylightTransitionEnd, currentYear);
        if (currentDST >= now) return currentDST;
        currentYear += 1;

        foreach (var rule in datStart)
            if (rule.DateStart.Year <= currentYear)
                if (rule.DateEnd.Year >= currentYear)
                {
                    currentAdjustmentRule = rule;
                    break;
                }

        currentDST = GetDateTimeFromTransitionTime(currentAdjustmentRule.DaylightTransitionEnd, currentYear);
        return currentDST; // calculate next years Daylight saving time.
    }

    /// <summary>
    /// Week 1 to 4 means the nth occurrence of DayOfWeek in Month and week 5 means the last one.
    /// For example, March 2024 starts on Friday (5) and a Sunday (0), week 5 rule gives 29 + 7 - 5
    /// + 0 = 31, so March 31.
    /// </summary>
    private DateTime GetDateTimeFromTransitionTime(TimeZoneInfo.TransitionTime transitionTime, int year)
    {
        if (transitionTime.IsFixedDateRule)
            return new DateTime(
                year, transitionTime.Month, transitionTime.Day);
        {
            // This value assumes Sunday is the first day of the week, regardless of what the current culture thinks.
            var gregorian = new GregorianCalendar();
            const int startOfWeek = 1;
            // Start of the given week as a day of the month: week 1 gives 1, week 2 gives 8.
            var i = transitionTime.Week * 7 - (7 - startOfWeek);

            var firstDayOfWeek = (int)gregorian.GetDayOfWeek(new DateTime(year, transitionTime.Month, 1));

            int day;

            // The days should be added to the start of the week transition time to get the first <DayOfWeek> of the transition time's <Month>.
            var transitionDay = (int)transitionTime.DayOfWeek;
            if (firstDayOfWeek <= transitionDay)
                day = i + (transitionDay - firstDayOfWeek);
            else day = i + 7 - firstDayOfWeek + transitionDay;

            // If the day exceeds the number of days there are in the transition time's <Month>, then it should be subtracted by a week until it fits within the days of that month.
            if (day > gregorian.GetDaysInMonth(year, transitionTime.Month)) day -= 7;

            return new DateTime(year, transitionTime.Month, day, transitionTime.TimeOfDay.Hour,
                transitionTime.TimeOfDay.Minute, transitionTime.TimeOfDay.Second);
        }
    }
}
