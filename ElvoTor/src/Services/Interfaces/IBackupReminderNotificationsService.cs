using ElvoTor.DataModel;
using System.Collections.ObjectModel;

namespace ElvoTor.Services.Interfaces
{
    /// <summary>
    /// Describes a services object for Backup Reminder Notifications.
    /// </summary>
    public interface IBackupReminderNotificationsService
    {
        /// <summary>Gets the backup reminder notification list</summary> 
        /// <returns></returns>
        ObservableCollection<BackupReminderNotification> GetBackupReminderNotifications();

        /// <summary>Gets a notification by system id</summary>
        /// <param name="idSystem">The person system id.</param>
        /// <returns></returns>
        BackupReminderNotification GetBackupReminderNotificationByID(int idSystem);

        /// <summary>Returns the number of backup reminder notifications.</summary>
        /// <returns></returns>
        int CountNotifications();

        /// <summary>Returns the number of new backup reminder notifications.</summary>
        /// <returns></returns>
        int CountNewNotifications();

        /// <summary>Creates the backup reminder notification.</summary>
        /// <param name="notification">The notification to create.</param>
        /// <returns></returns>
        BackupReminderNotification CreateBackupReminderNotification(BackupReminderNotification notification);

        /// <summary>Updates the specified notification.</summary>
        /// <param name="notification">The notification to update.</param>
        void UpdateBackupReminderNotification(BackupReminderNotification notification);

        /// <summary>Sets all backup reminder notifications as seen.</summary>
        void SetBackupReminderNotificationsAsSeen();

        /// <summary>Removes the backup reminder notification.</summary>
        /// <param name="notification">The notification to remove.</param>
        void DeleteBackupReminderNotification(BackupReminderNotification notification);

        /// <summary>Removes the backup reminder notification by selected system.</summary>
        /// <param name="idSystem">The person system id.</param>
        void DeleteBackupReminderNotificationsBySystem(int idSystem);

        /// <summary>Removes all backup reminder notifications.</summary>
        void DeleteBackupReminderNotifications();

        /// <summary>Clears the current list of backup reminder notifications and reloads it from the database if forced.</summary>
        void Reset();
    }

}
