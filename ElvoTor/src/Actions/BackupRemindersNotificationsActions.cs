/*
 * Works out when the most recent weekly backup reminder was due and, once per due time, marks a
 * backup reminder notification as new for every system. CheckForBackupReminders is the entry
 * point: it asks GetBackupReminderDateTime for the latest past reminder moment, built from the
 * per-weekday Enabled and FromTime settings through the weekday helpers. It compares that moment
 * with the stored last-generated time, and only when it is newer does it call
 * UpdateBackupReminders. It then saves the new time to configuration, all inside one transaction
 * scope. The services are resolved lazily from the service locator and cached in fields for the
 * life of the instance.
 */
using System;
using System.Transactions;
using ElvoTor.Actions.Base;
using ElvoTor.Actions.Interfaces;
using ElvoTor.DataModel;
using ElvoTor.Messages.Notifications;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Notifications;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Logging;

namespace ElvoTor.Actions
{
    /// <summary>
    /// Holds a re-entry flag and two cached service references, so one instance should be reused
    /// rather than rebuilt for each check.
    /// </summary>
    public class BackupRemindersNotificationsActions : ActionsBase, IBackupRemindersNotificationsActions
    {
        #region Private Declarations

        /// <summary>
        /// Set on first use by the BackupReminderNotificationsService property; the property, not
        /// this field, should be used.
        /// </summary>
        private IBackupReminderNotificationsService _backupReminderNotificationsService = null;

        /// <summary>
        /// Set on first use by the ConfigurationService property; the property, not this field,
        /// should be used.
        /// </summary>
        private IConfigurationService _configurationService = null;

        /// <summary>
        /// Set while a check is running so that a call arriving during it returns straight away
        /// instead of generating the same reminders twice.
        /// </summary>
        private bool _bCheckingBackupReminders = false;

        #endregion //Private Declarations

        #region Private Properties

        private IBackupReminderNotificationsService BackupReminderNotificationsService
        {
            get
            {
                if (_backupReminderNotificationsService == null) _backupReminderNotificationsService = ServiceLocator.Current.GetService<IBackupReminderNotificationsService>();
                return _backupReminderNotificationsService;
            }
        }

        private IConfigurationService ConfigurationService
        {
            get
            {
                if (_configurationService == null) _configurationService = ServiceLocator.Current.GetService<IConfigurationService>();
                return _configurationService;
            }
        }

        #endregion //Private Properties
        #region Action Methods


        public void CheckForBackupReminders()
        {
            // Returns before the flag is set, so a skipped call leaves the running check's flag
            // untouched.
            if (_bCheckingBackupReminders) return;

            if (ConfigurationService.Configuration.Notifications.NotifyBackupReminders == false) return;

            try
            {
                _bCheckingBackupReminders = true;

                var dtReminder = GetBackupReminderDateTime();
                // The finally block still clears the flag on this early return.
                if (dtReminder == DateTime.MinValue) return;   //No backup reminders enabled

                // This comparison makes generation happen once per reminder moment: after the
                // stored time reaches dtReminder, later calls do nothing until a newer scheduled
                // moment has passed.
                if (ConfigurationService.Configuration.Notifications.LastBackupRemindersGeneratedDateTime < dtReminder)
                {
                    // The notification writes and the configuration save share this scope, so the
                    // stored time is committed only together with the reminders.
                    using (var scope = DatabaseManager.GenerateAsyncTransactionScope())
                    {
                        UpdateBackupReminders(dtReminder);

                        ConfigurationService.Configuration.Notifications.LastBackupRemindersGeneratedDateTime = dtReminder;
                        ConfigurationService.UpdateConfiguration(ConfigurationService.Configuration);

                        scope.Complete();
                    }
                }
                
            }
            finally
            {
                _bCheckingBackupReminders = false;
            }
            
        }

        /// <summary>
        /// Returns the latest scheduled reminder moment at or before now, or DateTime.MinValue when
        /// there is none. Example: it is Wednesday 10:00, Wednesday is enabled for 18:00, Tuesday
        /// is disabled and Monday is enabled for 09:30. Today's time is still ahead, so the loop
        /// steps back to Tuesday (i=1), then Monday (i=2), and returns today's date at 09:30 minus
        /// 2 days, which is Monday 09:30.
        /// </summary>
        private DateTime GetBackupReminderDateTime()
        {
            var dtNow = DateTime.Now;
            var currentDay = DateTime.Now.DayOfWeek;

            if (ReminderEnabledForDay(currentDay))
            {
                var fromTime = GetLastExecutionTimeForDay(currentDay);

                // An enabled day without a FromTime stops the whole search, even if another day is
                // configured.
                if (fromTime.HasValue == false) return DateTime.MinValue;

                // Only the hour, minute and second of FromTime are used; its date part is ignored.
                DateTime dtExecutionTime = new DateTime(dtNow.Year, dtNow.Month, dtNow.Day, fromTime.Value.Hour, fromTime.Value.Minute, fromTime.Value.Second);
                if (dtExecutionTime <= DateTime.Now) return dtExecutionTime;       //Current hour is after the backup reminder time
            }

            //Now start working down the week until you find the right dayof week
            var loopDay = currentDay;
            loopDay = GetYesterday(loopDay);
            var i = 1;
            // Visits the six previous weekdays and stops on reaching today again, so today's slot
            // is never taken from a week ago. If only today is enabled and its time has not come,
            // the result is DateTime.MinValue.
            while (loopDay != currentDay)
            {
                if (ReminderEnabledForDay(loopDay))
                {
                    var fromTime = GetLastExecutionTimeForDay(loopDay);

                    if (fromTime.HasValue == false) return DateTime.MinValue;

                    DateTime dtExecutionTime = new DateTime(dtNow.Year, dtNow.Month, dtNow.Day, fromTime.Value.Hour, fromTime.Value.Minute, fromTime.Value.Second);
                    // i is the number of days stepped back, so subtracting it moves today's date
                    // onto the matched weekday at that day's time.
                    dtExecutionTime = dtExecutionTime.Subtract(new TimeSpan(i, 0, 0, 0));
                    return dtExecutionTime;
                }

                loopDay = GetYesterday(loopDay);
                i++;
            }

            //We haven't got any reminders
            return DateTime.MinValue;
        }

        private bool ReminderEnabledForDay(DayOfWeek day)
        {
            switch (day)
            {
                case DayOfWeek.Monday:
                    return ConfigurationService.Configuration.BackupReminders.Monday.Enabled;
                case DayOfWeek.Tuesday:
                    return ConfigurationService.Configuration.BackupReminders.Tuesday.Enabled;
                case DayOfWeek.Wednesday:
                    return ConfigurationService.Configuration.BackupReminders.Wednesday.Enabled;
                case DayOfWeek.Thursday:
                    return ConfigurationService.Configuration.BackupReminders.Thursday.Enabled;
                case DayOfWeek.Friday:
                    return ConfigurationService.Configuration.BackupReminders.Friday.Enabled;
                case DayOfWeek.Saturday:
                    return ConfigurationService.Configuration.BackupReminders.Saturday.Enabled;
                case DayOfWeek.Sunday:
                    return ConfigurationService.Configuration.BackupReminders.Sunday.Enabled;
            }

            // Reached only for a value outside the seven named weekdays, which counts as disabled.
            return false;
        }

        private DateTime? GetLastExecutionTimeForDay(DayOfWeek day)
        {
            switch (day)
            {
                case DayOfWeek.Monday:
                    return ConfigurationService.Configuration.BackupReminders.Monday.FromTime;
                case DayOfWeek.Tuesday:
                    return ConfigurationService.Configuration.BackupReminders.Tuesday.FromTime;
                case DayOfWeek.Wednesday:
                    return ConfigurationService.Configuration.BackupReminders.Wednesday.FromTime;
                case DayOfWeek.Thursday:
                    return ConfigurationService.Configuration.BackupReminders.Thursday.FromTime;
                case DayOfWeek.Friday:
                    return ConfigurationService.Configuration.BackupReminders.Friday.FromTime;
                case DayOfWeek.Saturday:
                    return ConfigurationService.Configuration.BackupReminders.Saturday.FromTime;
                case DayOfWeek.Sunday:
                    return ConfigurationService.Configuration.BackupReminders.Sunday.FromTime;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Returns the previous weekday, wrapping Sunday back to Saturday. Any value outside the
        /// seven weekdays is returned unchanged.
        /// </summary>
        private DayOfWeek GetYesterday(DayOfWeek day)
        {
            switch (day)
            {
                case DayOfWeek.Monday:
                    return DayOfWeek.Sunday;
                case DayOfWeek.Tuesday:
                    return DayOfWeek.Monday;
                case DayOfWeek.Wednesday:
                    return DayOfWeek.Tuesday;
                case DayOfWeek.Thursday:
                    return DayOfWeek.Wednesday;
                case DayOfWeek.Friday:
                    return DayOfWeek.Thursday;
                case DayOfWeek.Saturday:
                    return DayOfWeek.Friday;
                case DayOfWeek.Sunday:
                    return DayOfWeek.Saturday;
            }

            return day;
        }


        /// <summary>
        /// Brings every system's reminder notification to New status, creating it on first use with
        /// the given reminder time. An existing record keeps its stored ReminderDateTime; only its
        /// status is reset.
        /// </summary>
        private void UpdateBackupReminders(DateTime reminderDateTime)
        {
            try
            {
                var systems = ServiceLocator.Current.GetService<ISystemsService>().GetSystems();

                var numberOfSystems = systems.Count;
                bool bCreated = false, bUpdated = false;

                for (var i=0; i<numberOfSystems; i++)
                {
                    var system = systems[i];

                    //Is there already a record for this system

                    var notification = BackupReminderNotificationsService.GetBackupReminderNotificationByID(system.ID);

                    if (notification == null)
                    {
                        notification = new BackupReminderNotification();
                        notification.IDSystem = system.ID;
                        notification.Status = NotificationStatus.New;
                        notification.ReminderDateTime = reminderDateTime;

                        BackupReminderNotificationsService.CreateBackupReminderNotification(notification);

                        bCreated = true;
                    }
                    else
                    {
                        notification.Status = NotificationStatus.New;
                        BackupReminderNotificationsService.UpdateBackupReminderNotification(notification);

                        bUpdated = true;
                    }
                }

                // True whenever at least one system was processed, so one message is posted per
                // run rather than one per system.
                if (bCreated || bUpdated)
                {
                    MessageManager.Process(new BackupReminderNewNotificationsMessage());
                }
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex);
                LogManager.LogError("Error attempting to create backup reminders");
            }
            
        }
        #endregion //Action Methods
    }
}
