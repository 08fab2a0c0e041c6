/*
 * Holds one key's weekly access schedule as flat backup properties: seven days, each with an
 * enabled flag and a from and to time stored as text. GetData copies a KeyStandardSchedule into
 * these properties, formatting every time as 24-hour HH:mm:ss text with the invariant culture.
 * SaveData runs the other way: it builds a fresh KeyStandardSchedule by parsing that text, then
 * assigns it to either an ElectronicKey or a ScheduleTemplate. Both directions use the same exact
 * format string and culture, so text written by GetData can be read back by SaveData.
 */
using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel.Schedules;
using ElvoTor.FileFormats.Backup.DataParts.Base;
using System;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
    /// <summary>
    /// Each day is three independent properties, and all seven days are converted by identical
    /// steps, so a day's values never depend on another day's.
    /// </summary>
    public class MBSectionStandardKeySchedule : MBDataPart
    {
        /// <summary>
        /// Starts every day disabled with empty from and to text. Each from and to must hold
        /// HH:mm:ss text before SaveData runs, whether filled by GetData or set directly, because
        /// DateTime.ParseExact throws FormatException on any other text.
        /// </summary>
        public MBSectionStandardKeySchedule() : base()
        {
            SundayEnabled = false;
            SundayFrom = "";
            SundayTo = "";

            MondayEnabled = false;
            MondayFrom = "";
            MondayTo = "";

            TuesdayEnabled = false;
            TuesdayFrom = "";
            TuesdayTo = "";

            WednesdayEnabled = false;
            WednesdayFrom = "";
            WednesdayTo = "";

            ThursdayEnabled = false;
            ThursdayFrom = "";
            ThursdayTo = "";

            FridayEnabled = false;
            FridayFrom = "";
            FridayTo = "";

            SaturdayEnabled = false;
            SaturdayFrom = "";
            SaturdayTo = "";
        }

        /// <summary>
        /// Sunday's flag and times; From and To hold 24-hour text such as 08:30:00, and nothing
        /// here checks that From is earlier than To.
        /// </summary>
        public bool SundayEnabled { get; set; }
        public string SundayFrom { get; set; }
        public string SundayTo { get; set; }

        public bool MondayEnabled { get; set; }
        public string MondayFrom { get; set; }
        public string MondayTo { get; set; }

        public bool TuesdayEnabled { get; set; }
        public string TuesdayFrom { get; set; }
        public string TuesdayTo { get; set; }

        public bool WednesdayEnabled { get; set; }
        public string WednesdayFrom { get; set; }
        public string WednesdayTo { get; set; }

        public bool ThursdayEnabled { get; set; }
        public string ThursdayFrom { get; set; }
        public string ThursdayTo { get; set; }

        public bool FridayEnabled { get; set; }
        public string FridayFrom { get; set; }
        public string FridayTo { get; set; }

        public bool SaturdayEnabled { get; set; }
        public string SaturdayFrom { get; set; }
        public string SaturdayTo { get; set; }

        /// <summary>
        /// Overwrites all 21 properties from the schedule, dereferencing each day object without a
        /// null check. A time of 14:05:30.750 on any date becomes "14:05:30": HH gives 24-hour
        /// hours, and the date and fractions of a second are dropped.
        /// </summary>
        public void GetData(MBContext context, KeyStandardSchedule schedule)
        {
            SundayEnabled = schedule.Sunday.Enabled;
            // A missing time is written as midnight, because DateTime.MinValue's time of day is
            // 00:00:00. A null time and a real midnight therefore produce the same text "00:00:00"
            // and cannot be told apart afterwards.
            if (schedule.Sunday.FromTime != null)
                SundayFrom = schedule.Sunday.FromTime.Value.ToString("HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
            else
                SundayFrom = DateTime.MinValue.ToString("HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
            if (schedule.Sunday.ToTime != null)
                SundayTo = schedule.Sunday.ToTime.Value.ToString("HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
            else
                SundayTo = DateTime.MinValue.ToString("HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);

            // Monday through Saturday repeat the Sunday steps exactly. A change to the format or
            // to the null handling has to be made in all seven blocks to stay consistent with
            // SaveDataInternal.
            MondayEnabled = schedule.Monday.Enabled;
            if (schedule.Monday.FromTime != null)
                MondayFrom = schedule.Monday.FromTime.Value.ToString("HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
            else
                MondayFrom = DateTime.MinValue.ToString("HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
            if (schedule.Monday.ToTime != null)
                MondayTo = schedule.Monday.ToTime.Value.ToString("HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
            else
                MondayTo = DateTime.MinValue.ToString("HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);

            TuesdayEnabled = schedule.Tuesday.Enabled;
            if (schedule.Tuesday.FromTime != null)
                TuesdayFrom = schedule.Tuesday.FromTime.Value.ToString("HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
            else
                TuesdayFrom = DateTime.MinValue.ToString("HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
            if (schedule.Tuesday.ToTime != null)
                TuesdayTo = schedule.Tuesday.ToTime.Value.ToString("HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
            else
                TuesdayTo = DateTime.MinValue.ToString("HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);

            WednesdayEnabled = schedule.Wednesday.Enabled;
            if (schedule.Wednesday.FromTime != null)
                WednesdayFrom = schedule.Wednesday.FromTime.Value.ToString("HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
            else
                WednesdayFrom = DateTime.MinValue.ToString("HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
            if (schedule.Wednesday.ToTime != null)
                WednesdayTo = schedule.Wednesday.ToTime.Value.ToString("HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
            else
                WednesdayTo = DateTime.MinValue.ToString("HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);

            ThursdayEnabled = schedule.Thursday.Enabled;
            if (schedule.Thursday.FromTime != null)
                ThursdayFrom = schedule.Thursday.FromTime.Value.ToString("HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
            else
                ThursdayFrom = DateTime.MinValue.ToString("HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
            if (schedule.Thursday.ToTime != null)
                ThursdayTo = schedule.Thursday.ToTime.Value.ToString("HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
            else
                ThursdayTo = DateTime.MinValue.ToString("HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);

            FridayEnabled = schedule.Friday.Enabled;
            if (schedule.Friday.FromTime != null)
                FridayFrom = schedule.Friday.FromTime.Value.ToString("HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
            else
                FridayFrom = DateTime.MinValue.ToString("HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
            if (schedule.Friday.ToTime != null)
                FridayTo = schedule.Friday.ToTime.Value.ToString("HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
            else
                FridayTo = DateTime.MinValue.ToString("HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);

            SaturdayEnabled = schedule.Saturday.Enabled;
            if (schedule.Saturday.FromTime != null)
                SaturdayFrom = schedule.Saturday.FromTime.Value.ToString("HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
            else
                SaturdayFrom = DateTime.MinValue.ToString("HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
            if (schedule.Saturday.ToTime != null)
                SaturdayTo = schedule.Saturday.ToTime.Value.ToString("HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
            else
                SaturdayTo = DateTime.MinValue.ToString("HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Builds a new schedule from the current properties and replaces the key's ScheduleData
        /// with it, so no day values from the key's previous schedule carry over.
        /// </summary>
        public void SaveData(MBContext context, ElectronicKey electronicKey)
        {
            var keySchedule = new KeyStandardSchedule();
            SaveDataInternal(ref keySchedule);
            electronicKey.ScheduleData = keySchedule;
        }

        /// <summary>
        /// Same conversion as the ElectronicKey overload, but the result replaces the template's
        /// ScheduleData.
        /// </summary>
        public void SaveData(MBContext context, ScheduleTemplate scheduleTemplate)
        {
            var keySchedule = new KeyStandardSchedule();
            SaveDataInternal(ref keySchedule);
            scheduleTemplate.ScheduleData = keySchedule;
        }

        /// <summary>
        /// Writes into the seven day objects of the freshly constructed schedule rather than
        /// creating them, so those day objects must already exist once KeyStandardSchedule is
        /// constructed.
        /// </summary>
        private void SaveDataInternal(ref KeyStandardSchedule keySchedule)
        {
            keySchedule.Sunday.Enabled = SundayEnabled;
            // ParseExact with a time-only format gives a DateTime on the current date, so
            // "08:30:00" yields today at 08:30:00. A null time that GetData wrote as "00:00:00"
            // comes back as midnight on the current date rather than null. If any parse throws,
            // the caller's ScheduleData is left unchanged, because SaveData assigns it only after
            // this method returns.
            keySchedule.Sunday.FromTime = DateTime.ParseExact(SundayFrom, "HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
            keySchedule.Sunday.ToTime = DateTime.ParseExact(SundayTo, "HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);

            // The remaining days follow the Sunday pattern. The format string and culture here
            // must match those in GetData, or text written there would fail to parse.
            keySchedule.Monday.Enabled = MondayEnabled;
            keySchedule.Monday.FromTime = DateTime.ParseExact(MondayFrom, "HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
            keySchedule.Monday.ToTime = DateTime.ParseExact(MondayTo, "HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);

            keySchedule.Tuesday.Enabled = TuesdayEnabled;
            keySchedule.Tuesday.FromTime = DateTime.ParseExact(TuesdayFrom, "HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
            keySchedule.Tuesday.ToTime = DateTime.ParseExact(TuesdayTo, "HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);

            keySchedule.Wednesday.Enabled = WednesdayEnabled;
            keySchedule.Wednesday.FromTime = DateTime.ParseExact(WednesdayFrom, "HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
            keySchedule.Wednesday.ToTime = DateTime.ParseExact(WednesdayTo, "HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);

            keySchedule.Thursday.Enabled = ThursdayEnabled;
            keySchedule.Thursday.FromTime = DateTime.ParseExact(ThursdayFrom, "HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
            keySchedule.Thursday.ToTime = DateTime.ParseExact(ThursdayTo, "HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);

            keySchedule.Friday.Enabled = FridayEnabled;
            keySchedule.Friday.FromTime = DateTime.ParseExact(FridayFrom, "HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
            keySchedule.Friday.ToTime = DateTime.ParseExact(FridayTo, "HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);

            keySchedule.Saturday.Enabled = SaturdayEnabled;
            keySchedule.Saturday.FromTime = DateTime.ParseExact(SaturdayFrom, "HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
            keySchedule.Saturday.ToTime = DateTime.ParseExact(SaturdayTo, "HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
