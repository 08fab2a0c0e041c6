using System.Collections.Generic;
using ElvoTor.Utils.KeySchedules;

namespace ElvoTor.DataModel.SubModel.Schedules
{
    /// <summary>
    /// Advanced key schedule: a list of slots, each spanning from one weekday and time to another.
    /// </summary>
    public class KeyAdvancedSchedule
    {
        public KeyAdvancedSchedule()
        {
        }

        /// <summary>
        /// Builds the advanced form of a standard schedule: one slot per enabled day.
        /// </summary>
        public KeyAdvancedSchedule(KeyStandardSchedule keyStandardSchedule)
        {
            Slots = new KeyScheduleUtils().SimulateKeyStandardScheduleForKeyAdvancedSchedule(keyStandardSchedule).Slots;
        }

        public List<KeyAdvancedScheduleSlot> Slots { get; set; } = new List<KeyAdvancedScheduleSlot>();

        /// <summary>
        /// True when the schedule holds at least one slot.
        /// </summary>
        public bool HasInformation()
        {
            return Slots.Count > 0;
        }

        public KeyAdvancedSchedule CloneEntity()
        {
            KeyAdvancedSchedule schedule = new KeyAdvancedSchedule();
            foreach (KeyAdvancedScheduleSlot slot in Slots)
            {
                schedule.Slots.Add(slot.CloneEntity());
            }
            return schedule;
        }

        public void AssignEntity(KeyAdvancedSchedule schedule)
        {
            Slots = schedule.CloneEntity().Slots;
        }

        public static bool Compare(KeyAdvancedSchedule schedule1, KeyAdvancedSchedule schedule2)
        {
            if (schedule1.Slots.Count != schedule2.Slots.Count) return false;
            for (int i = 0; i < schedule1.Slots.Count; i++)
            {
                if (!KeyAdvancedScheduleSlot.Compare(schedule1.Slots[i], schedule2.Slots[i])) return false;
            }
            return true;
        }
    }
}
