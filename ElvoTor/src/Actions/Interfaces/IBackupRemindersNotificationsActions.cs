/*
 * Declares one entry point for checking backup reminders.
 */
namespace ElvoTor.Actions.Interfaces
{
    public interface IBackupRemindersNotificationsActions
    {
        void CheckForBackupReminders();
    }
}
