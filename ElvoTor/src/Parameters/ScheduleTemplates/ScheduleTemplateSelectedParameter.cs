/*
 * Wraps the given ScheduleTemplate in a ParameterBase subclass; the internal setter lets only this
 * assembly swap the template after construction.
 */
using ElvoTor.DataModel;
using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.ScheduleTemplates
{
    public class ScheduleTemplateSelectedParameter : ParameterBase
    {
        public ScheduleTemplateSelectedParameter(ScheduleTemplate scheduleTemplate)
        {
            ScheduleTemplate = scheduleTemplate;
        }

        #region Properties

        public ScheduleTemplate ScheduleTemplate { get; internal set; }

        #endregion
    }
}
