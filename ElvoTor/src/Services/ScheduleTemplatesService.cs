/*
 * Caches a system's schedule templates and forwards creates, updates and deletes to a schedule
 * templates transceiver. Each public method first calls LazyLoad, which fetches once and then
 * serves later calls from the cache until Reset clears DataLoaded. For create and delete, the
 * store is called before the cache changes, so a transceiver failure leaves the cache as it was.
 */
using System.Collections.ObjectModel;
using ElvoTor.DataModel;
using ElvoTor.Messages;
using ElvoTor.Services.Base;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Types;
using ElvoTor.Types.UI;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Services
{
    public class ScheduleTemplatesService : DataServiceBase<ScheduleTemplate, int>, IScheduleTemplatesService
    {
        public ScheduleTemplatesService() : base(ListEntityType.ScheduleTemplates)
        {
        }

        /// <summary>
        /// The transceiver is resolved from the service locator on first access and then reused
        /// from the field below.
        /// </summary>
        private IScheduleTemplatesTransceiver Transceiver { get { if (transceiver == null) { transceiver = ServiceLocator.Current.GetService<IScheduleTemplatesTransceiver>(); } return transceiver; } }
        private IScheduleTemplatesTransceiver transceiver = null;

        public ObservableCollection<ScheduleTemplate> GetScheduleTemplatesBySystem(int idSystem)
        {
            LazyLoad(idSystem);
            return Entities;
        }

        public void UpdateScheduleTemplate(ScheduleTemplate scheduleTemplate)
        {
            LazyLoad(scheduleTemplate.IDSystem);
            // Only the store is updated; the cached list is left as it is.
            Transceiver.UpdateScheduleTemplate(scheduleTemplate);
        }

        public void CreateScheduleTemplate(ScheduleTemplate scheduleTemplate)
        {
            LazyLoad(scheduleTemplate.IDSystem);
            Transceiver.CreateScheduleTemplate(scheduleTemplate);
            AddEntity(scheduleTemplate);
        }

        public void DeleteScheduleTemplate(ScheduleTemplate scheduleTemplate)
        {
            LazyLoad(scheduleTemplate.IDSystem);
            Transceiver.DeleteScheduleTemplate(scheduleTemplate);
            RemoveEntity(scheduleTemplate);
        }

        /// <summary>
        /// Looks the template up by ID in the loaded cache through the base GetByID.
        /// </summary>
        public ScheduleTemplate GetScheduleTemplateByID(int idSystem, int id)
        {
            LazyLoad(idSystem);
            return GetByID(id);
        }

        /// <summary>
        /// forceReload fetches again at once and replaces the old entries only after the fetch
        /// returns. Otherwise the cache is emptied now and reloaded on the next call.
        /// </summary>
        public void Reset(int idSystem, bool forceReload)
        {
            DataLoaded = false;
            if (forceReload)
            {
                LazyLoad(idSystem);
            }
            else
            {
                ClearEntities();
            }
        }

        #region Private methods

        /// <summary>
        /// idSystem is read only while DataLoaded is false. LoadingData is reset in the finally
        /// block even when the fetch throws, and a failed fetch keeps the old entries.
        /// </summary>
        private void LazyLoad(int idSystem)
        {
            if (DataLoaded) return;
            try
            {
                LoadingData = true;
                ObservableCollection<ScheduleTemplate> scheduleTemplates = Transceiver.GetScheduleTemplatesBySystem(idSystem);
                int total = scheduleTemplates.Count;
                ClearEntities();
                for (int i = 0; i < total; i++)
                {
                    AddEntity(scheduleTemplates[i]);
                }
                DataLoaded = true;
            }
            finally
            {
                LoadingData = false;
            }
        }
        #endregion
    }
}
