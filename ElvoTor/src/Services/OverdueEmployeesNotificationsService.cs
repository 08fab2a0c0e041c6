/*
 * Keeps the overdue-employee notifications of a system in Entities and keeps that cache in step
 * with the transceiver. Each lookup, create, mark-seen and single delete first calls loadData.
 * loadData fetches from the transceiver only while DataLoaded is false. Changes are applied to the
 * cache and then sent to the transceiver. The cache does not record which idSystem filled it, so
 * calls for any system see the loaded list until Reset clears DataLoaded.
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
    /// Entities are keyed by an int that GetOverdueEmployeeNotificationByIDEmployee treats as the
    /// employee id.
    /// </summary>
    public class OverdueEmployeesNotificationsService : DataServiceBase<OverdueEmployeeNotification, int>, IOverdueEmployeesNotificationsService
    {
        #region Members
        /// <summary>
        /// Resolved on first use by Transceiver and cached here.
        /// </summary>
        private IOverdueEmployeesNotificationsTransceiver m_Transceiver = null;
        #endregion //end of members

        public OverdueEmployeesNotificationsService()
            : base(ListEntityType.OverdueEmployeeNotifications)
        {
        }

        /// <summary>
        /// Overdue employee notifications transceiver.
        /// </summary>
        private IOverdueEmployeesNotificationsTransceiver Transceiver
        {
            get
            {
                // The locator is asked only once; every later read returns the cached instance.
                if (m_Transceiver == null)
                {
                    m_Transceiver = ServiceLocator.Current.GetService<IOverdueEmployeesNotificationsTransceiver>();
                }

                return m_Transceiver;
            }
        }

        public ObservableCollection<OverdueEmployeeNotification> GetOverdueEmployeesNotifications(int idSystem)
        {
            // The live Entities collection is returned, so later local changes appear in it.
            loadData(idSystem);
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
        /// Creates an overdue employee notification.
        /// </summary>
        /// <param name="notification"></param>
        public void CreateOverdueEmployeeNotification(OverdueEmployeeNotification notification)
        {
            loadData(notification.IDSystem);
            // The entry is added to the cache before the transceiver call, so if that call throws,
            // the local entry stays.
            AddEntity(notification);
            Transceiver.CreateOverdueEmployeeNotification(notification);
        }

        /// <summary>
        /// Sets the notification as 'Seen/Viewed'.
        /// </summary>
        /// <param name="idSystem"></param>
        public void SetOverdueEmployeeNotificationsAsSeen(int idSystem)
        {
            loadData(idSystem);
            // The transceiver is updated first, so if that call throws, the local statuses stay
            // unchanged.
            Transceiver.SetOverdueEmployeeNotificationsAsSeen(idSystem);

            //update local data
            ObservableCollection<OverdueEmployeeNotification> overdueEmployeeNotifications = GetOverdueEmployeesNotifications(idSystem);
            // i fixes the count before the loop starts.
            for (int i = overdueEmployeeNotifications.Count, j = 0; j < i; j++)
            {
                overdueEmployeeNotifications[j].Status = NotificationStatus.Viewed;
            }
        }

        /// <summary>
        /// Deletes an overdue employee notification.
        /// </summary>
        /// <param name="notification"></param>
        public void DeleteOverdueEmployeeNotification(OverdueEmployeeNotification notification)
        {
            loadData(notification.IDSystem);
            // The entry leaves the cache before the transceiver delete is sent.
            RemoveEntity(notification);
            Transceiver.DeleteOverdueEmployeeNotification(notification);
        }

        /// <summary>
        /// Gets an overdue employees notification
        /// </summary>
        /// <param name="idSystem"></param>
        /// <param name="idEmployee"></param>
        /// <returns></returns>
        public OverdueEmployeeNotification GetOverdueEmployeeNotificationByIDEmployee(int idSystem, int idEmployee)
        {
            loadData(idSystem);

            // Looks the notification up by the employee id, used as the entity key.
            return GetByID(idEmployee);
        }

        /// <summary>
        /// Deletes all the overdue employees notifications
        /// </summary>
        /// <param name="idSystem"></param>
        public void DeleteOverdueEmployeeNotifications(int idSystem)
        {
            // DataLoaded is left unchanged, so the emptied cache is not refilled until Reset.
            ClearEntities();
            Transceiver.DeleteOverdueEmployeeNotificationsBySystem(idSystem);
        }


        /// <summary>
        /// Reloads the Employees Notifications List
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
        /// Loads the overdue employees notifications.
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
                ObservableCollection<OverdueEmployeeNotification> overdueEmployeeNotifications = Transceiver.GetOverdueEmployeesNotifications(idSystem);

                int count = overdueEmployeeNotifications.Count;

                // The cache is cleared only after the fetch succeeds.
                ClearEntities();
                for (int i = 0; i < count; i++)
                {
                    AddEntity(overdueEmployeeNotifications[i]);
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
