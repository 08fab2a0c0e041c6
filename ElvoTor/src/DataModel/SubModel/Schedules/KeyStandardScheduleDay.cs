using System;

namespace ElvoTor.DataModel.SubModel.Schedules
{
    /// <summary>
    /// One weekday of a standard key schedule: the key works on that day, from FromTime to ToTime,
    /// when Enabled.
    /// </summary>
    public class KeyStandardScheduleDay
    {
        public bool Enabled { get; set; }

        public DateTime? FromTime { get; set; }

        public DateTime? ToTime { get; set; }

        public KeyStandardScheduleDay CloneEntity()
        {
            return new KeyStandardScheduleDay { Enabled = Enabled, FromTime = FromTime, ToTime = ToTime };
        }

        public static bool Compare(KeyStandardScheduleDay day1, KeyStandardScheduleDay day2)
        {
            return day1.Enabled == day2.Enabled && day1.FromTime == day2.FromTime && day1.ToTime == day2.ToTime;
        }
    }
}
