/*
 * Declares schedule template card views for existing and new templates, a selection list, and
 * create, update and delete operations that each take a ScheduleTemplate.
 */
using ElvoTor.DataModel;

namespace ElvoTor.Actions.Interfaces
{
    public interface IScheduleTemplatesActions
    {
        public void ShowScheduleTemplateCard(ScheduleTemplate scheduleTemplate);

        public void ShowNewScheduleTemplateCard();

        public void ShowScheduleTemplateSelectionList();

        public void DeleteScheduleTemplate(ScheduleTemplate scheduleTemplate);

        public void UpdateScheduleTemplate(ScheduleTemplate scheduleTemplate);

        public void CreateScheduleTemplate(ScheduleTemplate scheduleTemplate);
    }
}
