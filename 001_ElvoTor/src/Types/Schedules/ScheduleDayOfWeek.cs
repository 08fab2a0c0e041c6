namespace ElvoTor.Types.Schedules
{
    public enum ScheduleDayOfWeek
    {
        /// <summary>
        /// Always and None are negative so that Sunday to Saturday can keep the numbers 0 to 6 used
        /// by System.DayOfWeek. As a result, the default value 0 is Sunday, not None.
        /// </summary>
        Always     = -1,
        None       = -2,
        Sunday     = 0,
        Monday     = 1,
        Tuesday    = 2,
        Wednesday  = 3,
        Thursday   = 4,
        Friday     = 5,
        Saturday   = 6,
    }
}
