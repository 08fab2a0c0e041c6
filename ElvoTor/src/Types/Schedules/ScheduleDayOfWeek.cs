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

        /// <summary>
        /// High byte bases of a schedule time word as a key reports it: the day plus one in the
        /// top four bits, so each day's minutes count up from its base times 256.
        /// </summary>
        SundayFrom    = 0x10,
        MondayFrom    = 0x20,
        TuesdayFrom   = 0x30,
        WednesdayFrom = 0x40,
        ThursdayFrom  = 0x50,
        FridayFrom    = 0x60,
        SaturdayFrom  = 0x70,
    }
}
