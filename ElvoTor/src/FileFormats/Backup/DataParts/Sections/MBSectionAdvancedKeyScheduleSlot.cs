/*
 * Converts one advanced key schedule slot between the data model and the backup form. In the
 * backup form the days are bytes and the times are invariant-culture strings in the "yyyy-MM-dd
 * HH:mm:ss" format. GetData fills this section from a model slot, and SaveData rebuilds a model
 * slot and appends it to a schedule that the caller supplies. A null model time is written as
 * DateTime.MinValue text, so after a restore it comes back as DateTime.MinValue rather than null.
 */
using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel;
using ElvoTor.DataModel.SubModel.Schedules;
using ElvoTor.Types.Schedules;
using System;
using System.Globalization;
using System.Xml.Serialization;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
    /// <summary>
    /// Advanced Key Schedule
    /// </summary>
    public class MBSectionAdvancedKeyScheduleSlot : Base.MBDataPart
    {
        #region Constructor
        public
        MBSectionAdvancedKeyScheduleSlot()
        {
            FromDayOfWeek = 0;
            // Empty times are only placeholders: SaveData passes them to ParseExact, which throws
            // FormatException on an empty string, so GetData or deserialization must set them
            // first.
            FromTime = "";
            ToDayOfWeek = 0;
            ToTime = "";
        }
        #endregion

        #region Properties
        private byte _FromDayOfWeek;
        /// <summary>
        /// FromDayOfWeek
        /// </summary>
        public byte FromDayOfWeek
        {
            get { return _FromDayOfWeek; }
            set { _FromDayOfWeek = value; }
        }

        private string _FromTime;
        /// <summary>
        /// FromTime
        /// </summary>
        public string FromTime
        {
            get { return _FromTime; }
            set { _FromTime = value; }
        }

        private byte _ToDayOfWeek;
        /// <summary>
        /// ToDayOfWeek
        /// </summary>
        public byte ToDayOfWeek
        {
            get { return _ToDayOfWeek; }
            set { _ToDayOfWeek = value; }
        }

        private string _ToTime;
        /// <summary>
        /// ToTime
        /// </summary>
        public string ToTime
        {
            get { return _ToTime; }
            set { _ToTime = value; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Get Data
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public void GetData(MBContext context, KeyAdvancedScheduleSlot slot)
        {
            // The model's day-of-week enum is stored as its underlying numeric value, narrowed to
            // a byte.
            FromDayOfWeek = (byte)slot.FromDayOfWeek;
            // HH is the 24-hour clock, so half past eight in the evening is written as 20:30:00 in
            // the time part, whatever the machine's culture.
            FromTime = slot.FromTime != null ? ((DateTime)slot.FromTime).ToString(@"yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) : DateTime.MinValue.ToString(@"yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            ToDayOfWeek = (byte)slot.ToDayOfWeek;
            ToTime = slot.ToTime != null ? ((DateTime)slot.ToTime).ToString(@"yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) : DateTime.MinValue.ToString(@"yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Save Data
        /// </summary>
        /// <param name="context"></param>
        /// <param name="schedule"></param>
        /// <returns></returns>
        public void SaveData(MBContext context, KeyAdvancedSchedule schedule)
        {
            KeyAdvancedScheduleSlot slot = new KeyAdvancedScheduleSlot();
            // The cast back to the enum does no range check, so any byte value is accepted.
            slot.FromDayOfWeek = (ScheduleDayOfWeek)FromDayOfWeek;
            // ParseExact needs the exact pattern that GetData writes, and any other text throws
            // FormatException.
            slot.FromTime = DateTime.ParseExact(FromTime, @"yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            slot.ToTime = DateTime.ParseExact(ToTime, @"yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            slot.ToDayOfWeek = (ScheduleDayOfWeek)ToDayOfWeek;

            // Slots are appended in the order SaveData is called, so the caller's loop order
            // decides the slot order in the schedule.
            schedule.Slots.Add(slot);
        }
        #endregion
    }
}
