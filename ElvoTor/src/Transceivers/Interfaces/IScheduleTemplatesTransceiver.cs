/*
 * Persists schedule templates per system with read-all, create, update, a single delete by
 * ScheduleTemplate object and a delete of every template of an idSystem.
 */
using System.Collections.ObjectModel;

using ElvoTor.DataModel;

namespace ElvoTor.Transceivers.Interfaces
{
    public interface IScheduleTemplatesTransceiver
    {
        ObservableCollection<ScheduleTemplate> GetScheduleTemplatesBySystem(int idSystem);

        void CreateScheduleTemplate(ScheduleTemplate scheduleTemplate);

        void UpdateScheduleTemplate(ScheduleTemplate scheduleTemplate);

        void DeleteScheduleTemplate(ScheduleTemplate scheduleTemplate);

        void DeleteScheduleTemplatesBySystem(int idSystem);
    }
}
