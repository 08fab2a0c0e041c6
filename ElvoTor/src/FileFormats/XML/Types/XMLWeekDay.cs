/*
 * Weekdays starting with MONDAY at zero, unlike System.DayOfWeek, where Sunday is zero.
 */
namespace ElvoTor.FileFormats.XML.Types
{
    public enum XMLWeekDay
    {
        MONDAY,
        TUESDAY,
        WEDNESDAY,
        THURSDAY,
        FRIDAY,
        SATURDAY,
        SUNDAY
    }
}
