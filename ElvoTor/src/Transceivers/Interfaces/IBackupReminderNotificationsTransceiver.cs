/*
 * Declares BackupReminderNotification storage. Callers can list all notifications or only a
 * system's, create one and get it back, update it, and mark all as seen. Deletion works on one
 * notification, on a system's notifications, or on all of them.
 */
using ElvoTor.DataModel;
using System.Collections.ObjectModel;

namespace ElvoTor.Transceivers.Interfaces
{
    public interface IBackupReminderNotificationsTransceiver
    {
        ObservableCollection<BackupReminderNotification> GetBackupReminderNotifications();

        ObservableCollection<BackupReminderNotification> GetBackupReminderNotificationsBySystem(int idSystem);

        BackupReminderNotification CreateBackupReminderNotification(BackupReminderNotification notification);

        void UpdateBackupReminderNotification(BackupReminderNotification notification);

        /// <summary>
        /// Takes no system ID, so the mark-as-seen is not narrowed to a system.
        /// </summary>
        void SetBackupReminderNotificationsAsSeen();

        void DeleteBackupReminderNotification(BackupReminderNotification notification);

        void DeleteBackupReminderNotificationsBySystem(int idSystem);

        void DeleteBackupReminderNotifications();
    }
}
