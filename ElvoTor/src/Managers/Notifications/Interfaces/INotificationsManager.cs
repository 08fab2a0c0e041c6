/*
 * Declares start and stop, checks for overdue keys, employees and visitors, backup reminders and
 * the controller, plus a summary read. Unlike most managers here, it does not extend IManagerBase.
 */
using ElvoTor.DataModel.Notifications;

namespace ElvoTor.Managers.Notifications.Interfaces
{
    public interface INotificationsManager
    {
        void Start();
        void Stop();
        NotificationsSummary GetNotificationsSummary();
        bool AvailableNotifications { get; }
        void RefreshNotifications();
        void CheckOverdueKeys();
        void CheckOverdueEmployees();
        void CheckOverdueVisitors();
        void CheckBackupReminder();
        void CheckController();
    }

}
