/*
 * Pairs untyped schedule data with a KeyScheduleMode value. Readers must cast ScheduleData
 * themselves, and both values are set by the constructor with internal setters.
 */
using ElvoTor.Managers.Parameters.DataModel;
using ElvoTor.Types.Schedules;

namespace ElvoTor.Parameters.ScheduleTemplates
{
    public class ShowNewScheduleTemplateCardParameter : ParameterBase
    {
        public ShowNewScheduleTemplateCardParameter(object scheduleData, KeyScheduleMode keyScheduleMode)
        {
            ScheduleData = scheduleData;
            KeyScheduleMode = keyScheduleMode;
        }

        public object ScheduleData { get; internal set; }
        public KeyScheduleMode KeyScheduleMode { get; internal set; }
    }
}
