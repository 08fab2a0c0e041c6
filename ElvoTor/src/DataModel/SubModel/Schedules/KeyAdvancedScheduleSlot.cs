using System;
using ElvoTor.Types.Schedules;

namespace ElvoTor.DataModel.SubModel.Schedules
{
    /// <summary>
    /// One slot of an advanced key schedule: a span from a weekday and time to a weekday and time.
    /// </summary>
    public class KeyAdvancedScheduleSlot
    {
        public ScheduleDayOfWeek FromDayOfWeek { get; set; }

        public DateTime? FromTime { get; set; }

        public ScheduleDayOfWeek ToDayOfWeek { get; set; }

        public DateTime? ToTime { get; set; }

        public KeyAdvancedScheduleSlot CloneEntity()
        {
            return new KeyAdvancedScheduleSlot { FromDayOfWeek = FromDayOfWeek, FromTime = FromTime, ToDayOfWeek = ToDayOfWeek, ToTime = ToTime };
        }

        public static bool Compare(KeyAdvancedScheduleSlot slot1, KeyAdvancedScheduleSlot slot2)
        {
            return slot1.FromDayOfWeek == slot2.FromDayOfWeek && slot1.FromTime == slot2.FromTime
                && slot1.ToDayOfWeek == slot2.ToDayOfWeek && slot1.ToTime == slot2.ToTime;
        }
    }
}
