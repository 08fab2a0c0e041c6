/*
 * Keeps the notification switches for overdue keys, employees and visitors and for backup
 * reminders, plus the time backup reminders were last generated. Each property only reads or
 * writes its own field.
 */
using System;

namespace ElvoTor.DataModel.SubModel.Configuration
{
    public class ConfigurationNotificationSettings
    {
        private bool notifyOverdueKeys;
        /// <summary>
        /// All four switches default to on, so a fresh settings object enables every notification.
        /// </summary>
        public ConfigurationNotificationSettings()
        {
            NotifyOverdueKeys = true;
            NotifyOverdueEmployees = true;
            NotifyOverdueVisitors = true;
            NotifyBackupReminders = true;
            // DateTime.MinValue is earlier than any real timestamp, so a comparison with the
            // current time sees the last generation as long past.
            LastBackupRemindersGeneratedDateTime = DateTime.MinValue;
        }

        public bool NotifyOverdueKeys
        {
            get { return notifyOverdueKeys; }
            set { notifyOverdueKeys = value; }
        }

        private bool notifyOverdueEmployees;
        public bool NotifyOverdueEmployees
        {
            get { return notifyOverdueEmployees; }
            set { notifyOverdueEmployees = value; }
        }

        private bool notifyOverdueVisitors;
        public bool NotifyOverdueVisitors
        {
            get { return notifyOverdueVisitors; }
            set { notifyOverdueVisitors = value; }
        }

        private bool notifyBackupReminders;
        public bool NotifyBackupReminders
        {
            get { return notifyBackupReminders; }
            set { notifyBackupReminders = value; }
        }

        private DateTime lastBackupRemindersGeneratedDateTime;
        public DateTime LastBackupRemindersGeneratedDateTime
        {
            get { return lastBackupRemindersGeneratedDateTime; }
            set { lastBackupRemindersGeneratedDateTime = value; }
        }

    }
}
