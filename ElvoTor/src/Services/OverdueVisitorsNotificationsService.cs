/*
 * Keeps the overdue-visitor notifications of a system in Entities and keeps that cache in step
 * with the transceiver. Each public method except Reset first calls loadData. loadData fetches
 * only while DataLoaded is false. Changes are applied to the cache and then sent to the
 * transceiver. The cache does not record which idSystem filled it, so any idSystem sees the loaded
 * list until Reset clears DataLoaded.
 */
using ElvoTor.DataModel;
using ElvoTor.Services.Base;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Types.Notifications;
using ElvoTor.Types.UI;
using ElvoTor.Utils.DependencyInjection;
using System.Collections.ObjectModel;

namespace ElvoTor.Services
{
    /// <summary>
    /// Entities are keyed by an int that GetOverdueVisitorNotificationByIDVisitor treats as the
    /// visitor id.
    /// </summary>
    public class OverdueVisitorsNotificationsService : DataServiceBase<OverdueVisitorNotification, int>, IOverdueVisitorsNotificationsService
    {
        #region Members
        /// <summary>
        /// Resolved on first use by Transceiver and cached here.
        /// </summary>
        private IOverdueVisitorsNotificationsTransceiver m_Transceiver = null;
        #endregion //end of members

        public OverdueVisitorsNotificationsService()
            : base(ListEntityType.OverdueVisitorNotifications)
        {
        }

        /// <summary>
        /// Overdue visitor notifications transceiver.
        /// </summary>
        private IOverdueVisitorsNotificationsTransceiver Transceiver
        {
            get
            {
                if (m_Transceiver == null)
                {
                    // The locator is asked only once; every later read returns the cached
                    // instance.
                    m_Transceiver = ServiceLocator.Current.GetService<IOverdueVisitorsNotificationsTransceiver>();
                }

                return m_Transceiver;
            }
        }

        public ObservableCollection<OverdueVisitorNotification> GetOverdueVisitorsNotifications(int idSystem)
        {
            loadData(idSystem);
            // The live Entities collection is returned, so later local changes appear in it.
            return Entities;
        }

        /// <summary>
        /// Counts the notifications by system.
        /// </summary>
        /// <param name="idSystem"></param>
        /// <returns></returns>
        public int CountNotifications(int idSystem)
        {
            loadData(idSystem);
            return Entities.Count;
        }

        /// <summary>
        /// Counts the new notifications by system.
        /// </summary>
        /// <param name="idSystem"></param>
        /// <returns></returns>
        public int CountNewNotifications(int idSystem)
        {
            loadData(idSystem);
            // Counts the entries whose Status is New; e.g. New, Viewed, New gives 2.
            int entitiesCount = Entities.Count;
            int newNotificationsCount = 0;

            for (int i = 0; i < entitiesCount; i++)
            {
                if (Entities[i].Status == NotificationStatus.New)
                {
                    newNotificationsCount += 1;
                }
            }

            return newNotificationsCount;
        }

        /// <summary>
        /// Creates an overdue visitor notification.
        /// </summary>
        /// <param name="notification"></param>
        public void CreateOverdueVisitorNotification(OverdueVisitorNotification notification)
        {
            loadData(notification.IDSystem);
            // The entry is added to the cache before the transceiver call, so if that call throws,
            // the local entry stays.
            AddEntity(notification);
            Transceiver.CreateOverdueVisitorNotification(notification);
        }

        /// <summary>
        /// Sets the notification as 'Seen/Viewed'.
        /// </summary>
        /// <param name="idSystem"></param>
        public void SetOverdueVisitorNotificationsAsSeen(int idSystem)
        {
            loadData(idSystem);
            // The transceiver is updated first, so if that call throws, the local statuses stay
            // unchanged.
            Transceiver.SetOverdueVisitorNotificationsAsSeen(idSystem);

            //update local data
            ObservableCollection<OverdueVisitorNotification> overdueVisitorNotifications = GetOverdueVisitorsNotifications(idSystem);
            // i fixes the count before the loop starts.
            for (int i = overdueVisitorNotifications.Count, j = 0; j < i; j++)
            {
                overdueVisitorNotifications[j].Status = NotificationStatus.Viewed;
            }
        }

        /// <summary>
        /// Deletes an overdue visitor notification.
        /// </summary>
        /// <param name="notification"></param>
        public void DeleteOverdueVisitorNotification(OverdueVisitorNotification notification)
        {
            loadData(notification.IDSystem);
            // The entry leaves the cache before the transceiver delete is sent.
            RemoveEntity(notification);
            Transceiver.DeleteOverdueVisitorNotification(notification);
        }

        /// <summary>
        /// Gets an overdue visitors notification
        /// </summary>
        /// <param name="idSystem"></param>
        /// <param name="idVisitor"></param>
        /// <returns></returns>
        public OverdueVisitorNotification GetOverdueVisitorNotificationByIDVisitor(int idSystem, int idVisitor)
        {
            loadData(idSystem);

            // Looks the notification up by the visitor id, used as the entity key.
            return GetByID(idVisitor);
        }

        /// <summary>
        /// Deletes all the overdue visitors notifications
        /// </summary>
        /// <param name="idSystem"></param>
        public void DeleteOverdueVisitorNotifications(int idSystem)
        {
            // Loading first marks the cache as loaded, so after the clear, later calls see it
            // empty until Reset.
            loadData(idSystem);
            ClearEntities();
            Transceiver.DeleteOverdueVisitorNotificationsBySystem(idSystem);
        }

        /// <summary>
        /// Reloads the Visitors Notifications List
        /// </summary>
        /// <param name="idSystem"></param>
        public void Reset(int idSystem)
        {
            // The next call that uses the cache fetches it again from the transceiver.
            DataLoaded = false;
            ClearEntities();
        }

        #region Private Methods

        /// <summary>
        /// Loads the overdue visitors notifications.
        /// </summary>
        /// <param name="idSystem"></param>
        private void loadData(int idSystem)
        {
            // An already loaded cache is returned without asking the transceiver.
            if (DataLoaded)
            {
                return;
            }

            try
            {
                // The finally block resets LoadingData even if the fetch throws; DataLoaded then
                // stays false.
                LoadingData = true;
                ObservableCollection<OverdueVisitorNotification> overdueVisitorNotifications = Transceiver.GetOverdueVisitorsNotifications(idSystem);

                int count = overdueVisitorNotifications.Count;

                // The cache is cleared only after the fetch succeeds.
                ClearEntities();
                for (int i = 0; i < count; i++)
                {
                    AddEntity(overdueVisitorNotifications[i]);
                }

                // Set only after every entry has been added.
                DataLoaded = true;
            }
            finally
            {
                LoadingData = false;
            }
        }
        #endregion //end of private methods
    }
}
