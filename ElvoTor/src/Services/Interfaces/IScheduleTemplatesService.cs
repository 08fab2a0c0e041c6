/*
 * Declares ScheduleTemplate data per system: listing, lookup by ID, create, update and delete,
 * plus a Reset that takes a forceReload flag.
 */
using ElvoTor.DataModel;
using System.Collections.ObjectModel;

namespace ElvoTor.Services.Interfaces
{
    public interface IScheduleTemplatesService
    {
        bool DataLoaded { get; }

        ObservableCollection<ScheduleTemplate> GetScheduleTemplatesBySystem(int idSystem);

        void UpdateScheduleTemplate(ScheduleTemplate scheduleTemplate);

        void CreateScheduleTemplate(ScheduleTemplate scheduleTemplate);

        void DeleteScheduleTemplate(ScheduleTemplate scheduleTemplate);

        ScheduleTemplate GetScheduleTemplateByID(int idSystem, int id);

        void Reset(int idSystem, bool forceReload);
    }
}
