/*
 * Bundles the inputs for setting up a key schedule: a design mode, an advanced-schedule flag, a
 * schedule mode and schedule data typed as object.
 */
using ElvoTor.Managers.Parameters.DataModel;
using ElvoTor.Types.Schedules;

namespace ElvoTor.Parameters.KeySchedules
{
    public class SetupKeyScheduleParameter : ParameterBase
    {
        /// <summary>
        /// All four arguments are stored as given, and every setter is public, so any caller can
        /// change them later.
        /// </summary>
        public SetupKeyScheduleParameter(KeyScheduleDesignMode designMode, bool allowAdvancedSchedule, KeyScheduleMode scheduleMode, object scheduleData)
        {
            DesignMode = designMode;
            AllowAdvancedSchedule = allowAdvancedSchedule;
            ScheduleMode = scheduleMode;
            ScheduleData = scheduleData;
        }

        public KeyScheduleDesignMode DesignMode { get; set; }
        public bool AllowAdvancedSchedule { get; set; }
        public KeyScheduleMode ScheduleMode { get; set; }
        /// <summary>
        /// Typed as object, so the sender and receiver must agree on its actual type.
        /// </summary>
        public object ScheduleData { get; set; }
    }
}
