/*
 * Creates one standard-mode schedule template per extended schedule in the imported SGUFI data and
 * stores each through the schedule templates transceiver. Save drives the SaveA2B progress bar and
 * checks for cancellation before each record. It names each template from a localized prefix plus
 * the source PID and fills the weekly data from the record's per-day work flags and start and end
 * minutes. Template IDs run from 1 in list order, and the context's ImportedScheduleTemplates
 * counter goes up once per stored template.
 */
using System;
using Newtonsoft.Json;
using ElvoTor.DataModel;
using ElvoTor.Types.Keys;
using ElvoTor.Types.Jobs;
using ElvoTor.Types.Lockchart;
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.FileFormats.SGUFIEngine.DataModel;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.ExtendedSchedules;
using ElvoTor.FileFormats.A2B.Adapters.Base;
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using System.Windows.Controls;
using ElvoTor.DataModel.SubModel.Schedules;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.FileFormats.ELS.AdapterUtils;

namespace ElvoTor.FileFormats.A2B.Adapters
{
    public class SGUFIA2BScheduleTemplatesAdapter : SGUFIA2BAdapterBase
    {
        public SGUFIA2BScheduleTemplatesAdapter(SGUFIAdapterContext context) : base(context) { }

        /// <summary>
        /// Insert data in destination database
        /// </summary>
        public new void Save()
        {
            var scheduleTemplatesCount = this.AdapterContext.ImportedData.ExtendedSchedules.Count;

            // Sets the bar's range to 0 through the number of schedules with progress at 0, so an
            // empty list shows an empty bar and stores nothing.
            ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveA2B, 0, scheduleTemplatesCount, 0);

            int workSchedulesInt = 1;

            for (int i = 0; i < scheduleTemplatesCount; i++)
            {
                // Checked before each record, so a cancel stops the loop before the next template
                // is stored.
                ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.SaveA2B);
                // Reports i + 1 so the bar reaches the full count on the last record, e.g. 3 of 3
                // for the third schedule.
                ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveA2B, 0, scheduleTemplatesCount, i + 1);

                var schedule = this.AdapterContext.ImportedData.ExtendedSchedules[i];

                //create schedule template entity
                ScheduleTemplate scheduleTemplate = new ScheduleTemplate()
                {
                    IDSystem = this.AdapterContext.IDSystem,
                    ID = workSchedulesInt,
                    Name = this.LanguageManager["Global:WorkSchedules.Name"] + " " + schedule.PID.ToString(),
                    ScheduleMode = ElvoTor.Types.Schedules.KeyScheduleMode.Standard,
                };
                // Raised before the insert, so the first template keeps ID 1 and the IDs follow
                // list order.
                ++workSchedulesInt;

                // The mode is set to Standard just above, so this conversion runs for every
                // template.
                if (scheduleTemplate.ScheduleMode == ElvoTor.Types.Schedules.KeyScheduleMode.Standard) { scheduleTemplate.ScheduleData = this.ConvertSGUFISectionExtConfigurationSchedulesToStandardSchedule(schedule, ref scheduleTemplate); }

                //final insert
                ServiceLocator.Current.GetService<IScheduleTemplatesTransceiver>().CreateScheduleTemplate(scheduleTemplate);

                // Counts stored templates in the shared context for this import.
                ++this.AdapterContext.ImportedScheduleTemplates;

                //log event + message
                var logManager = ServiceLocator.Current.GetService<Managers.Logs.Interfaces.ILogManager>();
            }
        }

        /// <summary>
        /// Convert a SGUFI schedule to A2B
        /// </summary>
        /// <param name="schedule">SGUFI schedule</param>
        /// <returns>A2B standard schedule</returns>
        private object ConvertSGUFISectionExtConfigurationSchedulesToStandardSchedule(SGUFISectionExtSchedules_1_0 schedule, ref ScheduleTemplate scheduleTemplate)
        {
            // Works on the ScheduleData object the template already holds: the cast needs it to be
            // a KeyStandardSchedule, its days are changed in place, and that same object is
            // returned.
            var standardSchedule = (ElvoTor.DataModel.SubModel.Schedules.KeyStandardSchedule)scheduleTemplate.ScheduleData;

            // sunday
            standardSchedule.Sunday.Enabled = schedule.TimeInfoScheduleSunWork;
            // Times are written only for enabled days; a disabled day keeps whatever From and To
            // values it already had.
            if (standardSchedule.Sunday.Enabled)
            {
                standardSchedule.Sunday.FromTime = this.ConvertShortMinutesToDateTime(schedule.TimeInfoScheduleSunStart);
                standardSchedule.Sunday.ToTime = this.ConvertShortMinutesToDateTime(schedule.TimeInfoScheduleSunEnd);
            }

            // monday
            standardSchedule.Monday.Enabled = schedule.TimeInfoScheduleMonWork;
            if (standardSchedule.Monday.Enabled)
            {
                standardSchedule.Monday.FromTime = this.ConvertShortMinutesToDateTime(schedule.TimeInfoScheduleMonStart);
                standardSchedule.Monday.ToTime = this.ConvertShortMinutesToDateTime(schedule.TimeInfoScheduleMonEnd);
            }

            // tuesday
            standardSchedule.Tuesday.Enabled = schedule.TimeInfoScheduleTueWork;
            if (standardSchedule.Tuesday.Enabled)
            {
                standardSchedule.Tuesday.FromTime = this.ConvertShortMinutesToDateTime(schedule.TimeInfoScheduleTueStart);
                standardSchedule.Tuesday.ToTime = this.ConvertShortMinutesToDateTime(schedule.TimeInfoScheduleTueEnd);
            }

            // wednesday
            standardSchedule.Wednesday.Enabled = schedule.TimeInfoScheduleWedWork;
            if (standardSchedule.Wednesday.Enabled)
            {
                standardSchedule.Wednesday.FromTime = this.ConvertShortMinutesToDateTime(schedule.TimeInfoScheduleWedStart);
                standardSchedule.Wednesday.ToTime = this.ConvertShortMinutesToDateTime(schedule.TimeInfoScheduleWedEnd);
            }

            // thursday
            standardSchedule.Thursday.Enabled = schedule.TimeInfoScheduleThuWork;
            if (standardSchedule.Thursday.Enabled)
            {
                standardSchedule.Thursday.FromTime = this.ConvertShortMinutesToDateTime(schedule.TimeInfoScheduleThuStart);
                standardSchedule.Thursday.ToTime = this.ConvertShortMinutesToDateTime(schedule.TimeInfoScheduleThuEnd);
            }

            // friday
            standardSchedule.Friday.Enabled = schedule.TimeInfoScheduleFriWork;
            if (standardSchedule.Friday.Enabled)
            {
                standardSchedule.Friday.FromTime = this.ConvertShortMinutesToDateTime(schedule.TimeInfoScheduleFriStart);
                standardSchedule.Friday.ToTime = this.ConvertShortMinutesToDateTime(schedule.TimeInfoScheduleFriEnd);
            }

            // saturday
            standardSchedule.Saturday.Enabled = schedule.TimeInfoScheduleSatWork;
            if (standardSchedule.Saturday.Enabled)
            {
                standardSchedule.Saturday.FromTime = this.ConvertShortMinutesToDateTime(schedule.TimeInfoScheduleSatStart);
                standardSchedule.Saturday.ToTime = this.ConvertShortMinutesToDateTime(schedule.TimeInfoScheduleSatEnd);
            }

            return standardSchedule;
        }

        /// <summary>
        /// Convert time as minutes to datetime (keep only time in the date)
        /// </summary>
        /// <param name="time">Time in minutes</param>
        /// <returns>Nullable datetime that keeps the time</returns>
        private DateTime? ConvertShortMinutesToDateTime(short time)
        {
            // Splits minutes after midnight into hours and minutes, e.g. 570 gives 9 hours and 30
            // minutes.
            byte hours = (byte)(time / 60);
            byte minutes = (byte)(time - (hours * 60));
            
            // DateTime.MinValue serves as the date part, so only the time of day carries meaning.
            // For example, 570 becomes 09:30 on that date, and 1440 becomes 24 hours, which rolls
            // over to 00:00 on the following day.
            DateTime date = DateTime.MinValue;
            return date.AddHours(hours).AddMinutes(minutes);
        }
    }
}
