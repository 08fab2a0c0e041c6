/*
 * Restores an electronic key's schedule from the copy stored in the job's ExtraData, then persists
 * the key, deletes the job and recomputes the key's status. The stored mode decides the shape:
 * Standard rebuilds seven weekday entries, and any other mode sets the key to Advanced and
 * rebuilds a slot list. The key is saved before the job is deleted.
 */
using ElvoTor.Commands.Updates;
using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel.Schedules;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Schedules;

namespace ElvoTor.Utils.Jobs.JobRemovers
{
    public class JobRemoverElectronicKeySchedule : JobRemoverBase
    {
        public void RemoveJob(Job job)
        {
            ElectronicKey electronicKey = job.ElectronicKey;
            var originalSchedule = new JobExtraDataOriginalSchedule();
            // ExtraData is the only source of the restored values, and the key's current schedule
            // is overwritten, not merged.
            originalSchedule.Deserialize(job.ExtraData);

            if (originalSchedule.ScheduleMode == KeyScheduleMode.Standard)
            {
                electronicKey.ScheduleMode  = KeyScheduleMode.Standard;
                electronicKey.ScheduleData  = ParseAsStandardSchedule(originalSchedule);
            }
            else
            {
                electronicKey.ScheduleMode  = KeyScheduleMode.Advanced;
                electronicKey.ScheduleData  = ParseAsAdvancedSchedule(originalSchedule);
            }
            new UpdateElectronicKeyCommand().Execute(electronicKey);

            DynamicKeyJobsService.DeleteJob(job);

            ResetDynamicKeyJobStatusIfNeeded(electronicKey);
        }

        private KeyStandardSchedule ParseAsStandardSchedule(JobExtraDataOriginalSchedule originalSchedule)
        {
            // The day initializers set members on the Sunday to Saturday objects the constructor
            // already holds rather than creating new ones, so those objects must be non-null after
            // construction.
            var schedule = new KeyStandardSchedule
            {
                Sunday    = { Enabled = originalSchedule.SundayEnabled,    FromTime = originalSchedule.SundayFrom,     ToTime = originalSchedule.SundayTo },
                Monday    = { Enabled = originalSchedule.MondayEnabled,    FromTime = originalSchedule.MondayFrom,     ToTime = originalSchedule.MondayTo },
                Tuesday   = { Enabled = originalSchedule.TuesdayEnabled,   FromTime = originalSchedule.TuesdayFrom,    ToTime = originalSchedule.TuesdayTo },
                Wednesday = { Enabled = originalSchedule.WednesdayEnabled, FromTime = originalSchedule.WednesdayFrom,  ToTime = originalSchedule.WednesdayTo },
                Thursday  = { Enabled = originalSchedule.ThursdayEnabled,  FromTime = originalSchedule.ThursdayFrom,   ToTime = originalSchedule.ThursdayTo },
                Friday    = { Enabled = originalSchedule.FridayEnabled,    FromTime = originalSchedule.FridayFrom,     ToTime = originalSchedule.FridayTo },
                Saturday  = { Enabled = originalSchedule.SaturdayEnabled,  FromTime = originalSchedule.SaturdayFrom,   ToTime = originalSchedule.SaturdayTo }
            };
            return schedule;
        }

        private KeyAdvancedSchedule ParseAsAdvancedSchedule(JobExtraDataOriginalSchedule originalSchedule)
        {
            var advanceSchedule = new KeyAdvancedSchedule();
            // NumSlots drives the loop rather than the slot collection's size, so it must not
            // exceed the stored slots; with zero, the key gets an empty advanced schedule.
            for (int i = 0; i < originalSchedule.NumSlots; i++)
            {
                JobExtraDataAdvancedScheduleSlot originalSlot = originalSchedule.AdvancesScheduleSlots[i];
                KeyAdvancedScheduleSlot slot = new KeyAdvancedScheduleSlot
                {
                    FromDayOfWeek = originalSlot.FromDayOfWeek,
                    FromTime = originalSlot.FromTime,
                    ToDayOfWeek = originalSlot.ToDayOfWeek,
                    ToTime = originalSlot.ToTime
                };
                advanceSchedule.Slots.Add(slot);
            }

            return advanceSchedule;
        }
    }
}
