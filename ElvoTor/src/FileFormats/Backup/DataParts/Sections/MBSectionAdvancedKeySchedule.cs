/*
 * Copies an electronic key's advanced schedule into a list of serializable slot entries for a
 * backup, and rebuilds the schedule on restore. GetData walks the schedule's slots in order, lets
 * each new MBSectionAdvancedKeyScheduleSlot fill itself from one slot, and appends it to Slots.
 * Both SaveData overloads build a fresh KeyAdvancedSchedule and let every stored slot write into
 * it through saveData. They then assign it to either an electronic key or a schedule template.
 */
using System.Xml.Serialization;
using System.ComponentModel.DataAnnotations;
using System.Collections.Generic;
using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel.Schedules;
using ElvoTor.FileFormats.Backup.DataParts.Base;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
    [XmlRoot("AdvancedSchedule")]
    public class MBSectionAdvancedKeySchedule : MBDataPart
    {
        public MBSectionAdvancedKeySchedule() : base()
        {
            Slots = new List<MBSectionAdvancedKeyScheduleSlot>();
        }

        [XmlElement("Slot")]
        public List<MBSectionAdvancedKeyScheduleSlot> Slots { get; set; }

        /// <summary>
        /// Appends to Slots without clearing it first, so entries from an earlier call stay. A
        /// schedule with zero slots gives loopTo = -1, so the body never runs.
        /// </summary>
        public void GetData(MBContext context, KeyAdvancedSchedule schedule)
        {
            var scheduleSlots = schedule.Slots;
            for (int i = 0, loopTo = scheduleSlots.Count - 1; i <= loopTo; i++)
            {
                var scheduleSlot = scheduleSlots[i];
                var advScheduleSlot = new MBSectionAdvancedKeyScheduleSlot();
                advScheduleSlot.GetData(context, scheduleSlot);
                Slots.Add(advScheduleSlot);
            }
        }

        public void SaveData(MBContext context, ElectronicKey electronicKey)
        {
            var schedule = new KeyAdvancedSchedule();
            saveData(context, ref schedule);
            electronicKey.ScheduleData = schedule;
        }

        public void SaveData(MBContext context, ScheduleTemplate scheduleTemplate)
        {
            var schedule = new KeyAdvancedSchedule();
            saveData(context, ref schedule);
            scheduleTemplate.ScheduleData = schedule;
        }

        private void saveData(MBContext context, ref KeyAdvancedSchedule schedule)
        {
            for (int i = 0, loopTo = Slots.Count - 1; i <= loopTo; i++)
                Slots[i].SaveData(context, schedule);
        }
    }
}
