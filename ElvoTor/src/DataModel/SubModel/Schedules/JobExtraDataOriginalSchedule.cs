/*
 * Captures a key's schedule as job extra data so it can be kept as bytes and restored later. The
 * constructor reads the key's ScheduleMode and fills one of two shapes. The standard shape uses
 * seven per-day enabled flags with from and to times, while any other mode is treated as advanced
 * and stores a list of week slots with its count. Fields of the unused shape keep their defaults,
 * so readers must check ScheduleMode before trusting either set. Serialize and Deserialize
 * round-trip the whole object through Serializer, with Deserialize copying every field of the read
 * instance into this one.
 */
using System;
using System.Collections.Generic;
using System.IO;

using ElvoTor.DataModel.Base;
using ElvoTor.Types.Schedules;

namespace ElvoTor.DataModel.SubModel.Schedules
{
    /// <summary>
    /// Serializable copy of one advanced slot that spans from a day and time to a day and time. The
    /// stored list holds these new objects, not the key's own slot objects.
    /// </summary>
    [Serializable]
    public class JobExtraDataAdvancedScheduleSlot
    {
        public JobExtraDataAdvancedScheduleSlot() { }
        public JobExtraDataAdvancedScheduleSlot(KeyAdvancedScheduleSlot slot)
        {
            FromDayOfWeek = slot.FromDayOfWeek;
            FromTime = slot.FromTime;
            ToDayOfWeek = slot.ToDayOfWeek;
            ToTime = slot.ToTime;
        }

        public ScheduleDayOfWeek FromDayOfWeek { get; set; }
        public DateTime? FromTime { get; set; }
        public ScheduleDayOfWeek ToDayOfWeek { get; set; }
        public DateTime? ToTime { get; set; }
    }

    [Serializable]
    public class JobExtraDataOriginalSchedule : JobExtraData
    {
        public JobExtraDataOriginalSchedule() { }
        /// <summary>
        /// Every mode other than Standard is cast to KeyAdvancedSchedule, so an
        /// InvalidCastException is thrown if ScheduleData does not match the chosen cast. In
        /// standard mode NumSlots stays 0 and the slot list stays null. In advanced mode every day
        /// flag stays false and every time stays null.
        /// </summary>
        public JobExtraDataOriginalSchedule(ElectronicKey originalKey)
        {
            ScheduleMode = originalKey.ScheduleMode;

            if(ScheduleMode == KeyScheduleMode.Standard)
                SetStandardSchedule((KeyStandardSchedule)originalKey.ScheduleData);
            else
                SetAdvancedSchedule((KeyAdvancedSchedule)originalKey.ScheduleData);

        }

        public KeyScheduleMode ScheduleMode { get; set; }
        
        /// <summary>
        /// Stored alongside the list rather than derived from it, and Deserialize copies both as
        /// stored.
        /// </summary>
        public int NumSlots { get; set; }
        public List<JobExtraDataAdvancedScheduleSlot> AdvancesScheduleSlots { get; set; }
        
        /// <summary>
        /// The per-day fields are filled only in standard mode. Each day has an enabled flag and a
        /// from and to time, and the times are nullable here.
        /// </summary>
        public bool SundayEnabled { get; set; }
        public DateTime? SundayFrom { get; set; }
        public DateTime? SundayTo { get; set; }

        public bool MondayEnabled { get; set; }
        public DateTime? MondayFrom { get; set; }
        public DateTime? MondayTo { get; set; }

        public bool TuesdayEnabled { get; set; }
        public DateTime? TuesdayFrom { get; set; }
        public DateTime? TuesdayTo { get; set; }

        public bool WednesdayEnabled { get; set; }
        public DateTime? WednesdayFrom { get; set; }
        public DateTime? WednesdayTo { get; set; }

        public bool ThursdayEnabled { get; set; }
        public DateTime? ThursdayFrom { get; set; }
        public DateTime? ThursdayTo { get; set; }

        public bool FridayEnabled { get; set; }
        public DateTime? FridayFrom { get; set; }
        public DateTime? FridayTo { get; set; }

        public bool SaturdayEnabled { get; set; }
        public DateTime? SaturdayFrom { get; set; }
        public DateTime? SaturdayTo { get; set; }

        public override byte[] Serialize()
        {
            MemoryStream stream = new MemoryStream();
            Serializer.Serialize(stream, this);
            return stream.ToArray();
        }
        /// <summary>
        /// The list reference is taken over from the read instance rather than copied element by
        /// element.
        /// </summary>
        public override void Deserialize(byte[] data)
        {
            MemoryStream stream = new MemoryStream(data);
            var jobOriginalSchedule = (JobExtraDataOriginalSchedule)Serializer.Deserialize(stream);

            ScheduleMode = jobOriginalSchedule.ScheduleMode;

            NumSlots = jobOriginalSchedule.NumSlots;
            AdvancesScheduleSlots = jobOriginalSchedule.AdvancesScheduleSlots;

            SundayEnabled = jobOriginalSchedule.SundayEnabled;
            SundayFrom = jobOriginalSchedule.SundayFrom;
            SundayTo = jobOriginalSchedule.SundayTo;
             
            MondayEnabled = jobOriginalSchedule.MondayEnabled;
            MondayFrom = jobOriginalSchedule.MondayFrom;
            MondayTo = jobOriginalSchedule.MondayTo;
                    
            TuesdayEnabled = jobOriginalSchedule.TuesdayEnabled;
            TuesdayFrom = jobOriginalSchedule.TuesdayFrom;
            TuesdayTo = jobOriginalSchedule.TuesdayTo;
                    
            WednesdayEnabled = jobOriginalSchedule.WednesdayEnabled;
            WednesdayFrom = jobOriginalSchedule.WednesdayFrom;
            WednesdayTo = jobOriginalSchedule.WednesdayTo;
                    
            ThursdayEnabled = jobOriginalSchedule.ThursdayEnabled;
            ThursdayFrom = jobOriginalSchedule.ThursdayFrom;
            ThursdayTo = jobOriginalSchedule.ThursdayTo;
                    
            FridayEnabled = jobOriginalSchedule.FridayEnabled;
            FridayFrom = jobOriginalSchedule.FridayFrom;
            FridayTo = jobOriginalSchedule.FridayTo;
                    
            SaturdayEnabled = jobOriginalSchedule.SaturdayEnabled;
            SaturdayFrom = jobOriginalSchedule.SaturdayFrom;
            SaturdayTo = jobOriginalSchedule.SaturdayTo;
        }

        private void SetStandardSchedule(KeyStandardSchedule schedule)
        {
            SundayEnabled = schedule.Sunday.Enabled;
            SundayFrom = schedule.Sunday.FromTime;
            SundayTo = schedule.Sunday.ToTime;

            MondayEnabled = schedule.Monday.Enabled;
            MondayFrom = schedule.Monday.FromTime;
            MondayTo = schedule.Monday.ToTime;

            TuesdayEnabled = schedule.Tuesday.Enabled;
            TuesdayFrom = schedule.Tuesday.FromTime;
            TuesdayTo = schedule.Tuesday.ToTime;

            WednesdayEnabled = schedule.Wednesday.Enabled;
            WednesdayFrom = schedule.Wednesday.FromTime;
            WednesdayTo = schedule.Wednesday.ToTime;

            ThursdayEnabled = schedule.Thursday.Enabled;
            ThursdayFrom = schedule.Thursday.FromTime;
            ThursdayTo = schedule.Thursday.ToTime;

            FridayEnabled = schedule.Friday.Enabled;
            FridayFrom = schedule.Friday.FromTime;
            FridayTo = schedule.Friday.ToTime;

            SaturdayEnabled = schedule.Saturday.Enabled;
            SaturdayFrom = schedule.Saturday.FromTime;
            SaturdayTo = schedule.Saturday.ToTime;
        }
        /// <summary>
        /// Walks the key's slots by index from 0 to Count minus 1 and wraps each in a new slot
        /// object. A key with three slots yields NumSlots 3 and a three-item list, and an empty
        /// slot collection yields 0 and an empty list, not null.
        /// </summary>
        private void SetAdvancedSchedule(KeyAdvancedSchedule schedule)
        {
            NumSlots = schedule.Slots.Count;

            AdvancesScheduleSlots = new List<JobExtraDataAdvancedScheduleSlot>();
            for (int i = 0; i < NumSlots; i++)
                AdvancesScheduleSlots.Add(new JobExtraDataAdvancedScheduleSlot(schedule.Slots[i]));
        }
    }
}
