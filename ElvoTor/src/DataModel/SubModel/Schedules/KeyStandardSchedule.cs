namespace ElvoTor.DataModel.SubModel.Schedules
{
    /// <summary>
    /// Standard key schedule: one time window per weekday. A new schedule has every day disabled.
    /// </summary>
    public class KeyStandardSchedule
    {
        public KeyStandardScheduleDay Sunday { get; set; } = new KeyStandardScheduleDay();
        public KeyStandardScheduleDay Monday { get; set; } = new KeyStandardScheduleDay();
        public KeyStandardScheduleDay Tuesday { get; set; } = new KeyStandardScheduleDay();
        public KeyStandardScheduleDay Wednesday { get; set; } = new KeyStandardScheduleDay();
        public KeyStandardScheduleDay Thursday { get; set; } = new KeyStandardScheduleDay();
        public KeyStandardScheduleDay Friday { get; set; } = new KeyStandardScheduleDay();
        public KeyStandardScheduleDay Saturday { get; set; } = new KeyStandardScheduleDay();

        /// <summary>
        /// True when at least one day is enabled.
        /// </summary>
        public bool HasInformation()
        {
            return Sunday.Enabled || Monday.Enabled || Tuesday.Enabled || Wednesday.Enabled
                || Thursday.Enabled || Friday.Enabled || Saturday.Enabled;
        }

        public KeyStandardSchedule CloneEntity()
        {
            return new KeyStandardSchedule
            {
                Sunday = Sunday.CloneEntity(),
                Monday = Monday.CloneEntity(),
                Tuesday = Tuesday.CloneEntity(),
                Wednesday = Wednesday.CloneEntity(),
                Thursday = Thursday.CloneEntity(),
                Friday = Friday.CloneEntity(),
                Saturday = Saturday.CloneEntity()
            };
        }

        public void AssignEntity(KeyStandardSchedule schedule)
        {
            Sunday = schedule.Sunday.CloneEntity();
            Monday = schedule.Monday.CloneEntity();
            Tuesday = schedule.Tuesday.CloneEntity();
            Wednesday = schedule.Wednesday.CloneEntity();
            Thursday = schedule.Thursday.CloneEntity();
            Friday = schedule.Friday.CloneEntity();
            Saturday = schedule.Saturday.CloneEntity();
        }

        public static bool Compare(KeyStandardSchedule schedule1, KeyStandardSchedule schedule2)
        {
            return KeyStandardScheduleDay.Compare(schedule1.Sunday, schedule2.Sunday)
                && KeyStandardScheduleDay.Compare(schedule1.Monday, schedule2.Monday)
                && KeyStandardScheduleDay.Compare(schedule1.Tuesday, schedule2.Tuesday)
                && KeyStandardScheduleDay.Compare(schedule1.Wednesday, schedule2.Wednesday)
                && KeyStandardScheduleDay.Compare(schedule1.Thursday, schedule2.Thursday)
                && KeyStandardScheduleDay.Compare(schedule1.Friday, schedule2.Friday)
                && KeyStandardScheduleDay.Compare(schedule1.Saturday, schedule2.Saturday);
        }
    }
}
