/*
 * Caches backup reminder notifications in memory and forwards each change to a transceiver
 * resolved through the service locator. Every public method except Reset and
 * CheckForBackupReminder first calls LazyLoad. LazyLoad fills the cache from the transceiver once
 * and sets DataLoaded, so later calls read only the cached Entities. Creates, deletes and the
 * mark-as-seen call update both the transceiver and the cache. Reset drops the cache so that the
 * next call reloads it. Unlike the other services here, the load takes no system ID.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Timers;
using ElvoTor.DataModel;
using ElvoTor.Properties;
using ElvoTor.Services.Base;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Types.Notifications;
using ElvoTor.Types.UI;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Services
{
    public class BackupReminderNotificationsService : DataServiceBase<BackupReminderNotification, int>, IBackupReminderNotificationsService
    {
        public BackupReminderNotificationsService() : base(ListEntityType.BackupReminderNotifications)
        {
        }

        /// <summary>
        /// The transceiver is resolved from the service locator on first access and kept in the
        /// field below, so later calls reuse the same instance.
        /// </summary>
        private IBackupReminderNotificationsTransceiver Transceiver { get { if (transceiver == null) { transceiver = ServiceLocator.Current.GetService<IBackupReminderNotificationsTransceiver>(); } return transceiver; } }
        private IBackupReminderNotificationsTransceiver transceiver = null;

     
        #region Backup Reminder Notifications methods

        /// <summary>
        /// Gets the snapshot of backup reminder notifications (non moving collection)
        /// </summary>
        /// <returns>The backup reminder notifications</returns>
        public ObservableCollection<BackupReminderNotification> GetBackupReminderNotifications()
        {
            LazyLoad();
            return Entities;
        }

        /// <summary>
        /// A linear scan of the cache that returns the first notification whose IDSystem matches,
        /// or null when none do. If a system has several notifications, only the earliest in the
        /// list is returned.
        /// </summary>
        public BackupReminderNotification GetBackupReminderNotificationByID(int idSystem)
        {
            LazyLoad();
            for (int i = 0, total = Entities.Count; i < total; i++)
            {
                if (Entities[i].IDSystem == idSystem)
                {
                    return Entities[i];
                }
            }
            return null;
        }

        public int CountNotifications()
        {
            LazyLoad();
            return Entities.Count;
        }

        /// <summary>
        /// Counts cached entries still in New status. After SetBackupReminderNotificationsAsSeen,
        /// every entry cached at that moment reads Viewed, so this returns 0 until entries are
        /// added.
        /// </summary>
        public int CountNewNotifications()
        {
            LazyLoad();
            int total = Entities.Count;
            int count = 0;
            for (int i = 0; i < total; i++)
            {
                if (Entities[i].Status == NotificationStatus.New)
                {
                    count++;
                }
            }
            return count;
        }

        public BackupReminderNotification CreateBackupReminderNotification(BackupReminderNotification notification)
        {
            LazyLoad();
            // The object returned by the transceiver replaces the argument and is the one cached
            // and returned, so callers get that instance rather than the one they passed in.
            notification = Transceiver.CreateBackupReminderNotification(notification);
            AddEntity(notification);
            return notification;
        }

        /// <summary>
        /// Only the transceiver receives the change; the cached list is left as it is.
        /// </summary>
        public void UpdateBackupReminderNotification(BackupReminderNotification notification)
        {
            LazyLoad();
            Transceiver.UpdateBackupReminderNotification(notification);
        }

        public void SetBackupReminderNotificationsAsSeen()
        {
            LazyLoad();
            // The stored records are marked first. The loop then sets each cached entry to Viewed
            // so that CountNewNotifications agrees without a reload.
            Transceiver.SetBackupReminderNotificationsAsSeen();
            var notifications = GetBackupReminderNotifications();
            for (int i = 0, total = notifications.Count; i < total; i++)
            {
                notifications[i].Status = NotificationStatus.Viewed;
            }
        }

        public void DeleteBackupReminderNotification(BackupReminderNotification notification)
        {
            LazyLoad();
            // The entry is removed from the cache before the transceiver call, the reverse of the
            // order the by-system delete below uses.
            RemoveEntity(notification);
            Transceiver.DeleteBackupReminderNotification(notification);
        }

        public void DeleteBackupReminderNotificationsBySystem(int idSystem)
        {
            LazyLoad();
            // Deletes in the store first, then gathers the matching cached entries into a separate
            // list. Removing them while indexing Entities up to a fixed total would shift later
            // items and run past the end.
            Transceiver.DeleteBackupReminderNotificationsBySystem(idSystem);
            int total = Entities.Count;
            List<BackupReminderNotification> toRemove = new List<BackupReminderNotification>();
            for (int i = 0; i < total; i++)
            {
                if (Entities[i].IDSystem == idSystem)
                {
                    toRemove.Add(Entities[i]);
                }
            }
            total = toRemove.Count;
            for (int i = 0; i < total; i++)
            {
                // Removes through RemoveEntity, as the other delete methods do.
                RemoveEntity(toRemove[i]);
            }
        }

        public void DeleteBackupReminderNotifications()
        {
            LazyLoad();
            ClearEntities();
            Transceiver.DeleteBackupReminderNotifications();
        }
        
        #endregion

        #region Other methods

        /// <summary>
        /// Sets DataLoaded to false and empties the cache without fetching; the next public call
        /// reloads it through LazyLoad.
        /// </summary>
        public void Reset()
        {
            DataLoaded = false;
            ClearEntities();
        }

        public void CheckForBackupReminder()
        {
        }
        #endregion

        #region Private methods

        private void LazyLoad()
        {
            if (DataLoaded) return;
            // The fetch runs before ClearEntities, so if the transceiver throws, the old cache is
            // kept and DataLoaded stays false, and the next call tries again. The finally block
            // always resets LoadingData.
            try
            {
                LoadingData = true;
                ObservableCollection<BackupReminderNotification> backupReminderNotifications = Transceiver.GetBackupReminderNotifications();
                int total = backupReminderNotifications.Count;
                ClearEntities();
                for (int i = 0; i < total; i++)
                {
                    AddEntity(backupReminderNotifications[i]);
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
