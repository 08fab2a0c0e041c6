using ElvoTor.Actions.Interfaces;
using ElvoTor.Context;
using ElvoTor.DataModel.Notifications;
using ElvoTor.Managers.Base;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Managers.License.Interfaces;
using ElvoTor.Managers.Logs.Interfaces;
using ElvoTor.Managers.Notifications.Interfaces;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Notifications;
using ElvoTor.Utils.DependencyInjection;
using System;
using System.Windows.Threading;

namespace ElvoTor.Managers.Notifications
{
    /// <summary>
    /// Runs the notification checks of the current system once a minute between Start and Stop,
    /// and keeps the summary of the notifications found: one line per kind and, in the header,
    /// the number not seen yet.
    /// </summary>
    public class NotificationsManager : ManagerBase, INotificationsManager
    {
        private readonly DispatcherTimer timer;
        private readonly NotificationsSummary notificationsSummary = new NotificationsSummary();

        public NotificationsManager()
        {
            timer = new DispatcherTimer();
            timer.Interval = TimeSpan.FromMinutes(1);
            timer.Tick += (sender, e) => RefreshNotifications();
        }

        private int IDSystem
        {
            get { return ProgramContext.Current.System.CurrentSystem.ID; }
        }

        public bool AvailableNotifications
        {
            get { return notificationsSummary.NotificationSummaryItems.Count > 0; }
        }

        public void Start()
        {
            RefreshNotifications();
            timer.Start();
        }

        public void Stop()
        {
            timer.Stop();
        }

        public override void Dispose()
        {
            Stop();
        }

        public NotificationsSummary GetNotificationsSummary()
        {
            return notificationsSummary;
        }

        /// <summary>
        /// A failing check is logged and the others still run.
        /// </summary>
        public void RefreshNotifications()
        {
            Run(CheckOverdueKeys);
            Run(CheckOverdueEmployees);
            Run(CheckOverdueVisitors);
            Run(CheckBackupReminder);
            Run(CheckController);
            Run(UpdateNotificationsSummary);
        }

        public void CheckOverdueKeys()
        {
            ServiceLocator.Current.GetService<IOverdueKeysNotificationsActions>().CheckForOverdueKeys(IDSystem);
        }

        public void CheckOverdueEmployees()
        {
            ServiceLocator.Current.GetService<IOverdueEmployeesNotificationsActions>().CheckForOverdueEmployees();
        }

        public void CheckOverdueVisitors()
        {
            ServiceLocator.Current.GetService<IOverdueVisitorsNotificationsActions>().CheckForOverdueVisitors();
        }

        public void CheckBackupReminder()
        {
            ServiceLocator.Current.GetService<IBackupRemindersNotificationsActions>().CheckForBackupReminders();
        }

        /// <summary>
        /// Jobs done by the controller are fetched, with a notification for each, only when the
        /// licence includes the remote feature.
        /// </summary>
        public void CheckController()
        {
            if (ServiceLocator.Current.GetService<ICLIQLicenseManager>().IsRemoteLicensed())
            {
                ServiceLocator.Current.GetService<IControllerActions>().ReceiveJobsFromController(true);
            }
        }

        private void UpdateNotificationsSummary()
        {
            int idSystem = IDSystem;
            var overdueKeys = ServiceLocator.Current.GetService<IOverdueKeysNotificationsService>();
            var overdueEmployees = ServiceLocator.Current.GetService<IOverdueEmployeesNotificationsService>();
            var overdueVisitors = ServiceLocator.Current.GetService<IOverdueVisitorsNotificationsService>();
            var backupReminders = ServiceLocator.Current.GetService<IBackupReminderNotificationsService>();
            var controllerTasks = ServiceLocator.Current.GetService<IControllerTaskReceivedNotificationsService>();
            var revalidatedKeys = ServiceLocator.Current.GetService<IRevalidatedKeysNotificationsService>();

            notificationsSummary.NotificationSummaryItems.Clear();
            AddSummaryItem(NotificationSummaryType.OverdueKey, overdueKeys.CountNotifications(idSystem));
            AddSummaryItem(NotificationSummaryType.OverdueEmployee, overdueEmployees.CountNotifications(idSystem));
            AddSummaryItem(NotificationSummaryType.OverdueVisitor, overdueVisitors.CountNotifications(idSystem));
            AddSummaryItem(NotificationSummaryType.BackupReminder, backupReminders.CountNotifications());
            AddSummaryItem(NotificationSummaryType.ControllerTaskCompleted, controllerTasks.CountNotifications(idSystem));
            AddSummaryItem(NotificationSummaryType.KeyRevalidated, revalidatedKeys.CountNotifications(idSystem));

            notificationsSummary.HeaderNotificationSummaryItem.NotificationsQty =
                overdueKeys.CountNewNotifications(idSystem) + overdueEmployees.CountNewNotifications(idSystem) +
                overdueVisitors.CountNewNotifications(idSystem) + backupReminders.CountNewNotifications() +
                controllerTasks.CountNewNotifications(idSystem) + revalidatedKeys.CountNewNotifications(idSystem);
        }

        private void AddSummaryItem(NotificationSummaryType type, int quantity)
        {
            if (quantity > 0)
            {
                string text = ServiceLocator.Current.GetService<ILanguageManager>()["NotificationSummary" + type];
                notificationsSummary.NotificationSummaryItems.Add(new NotificationSummaryItem(type, quantity, text));
            }
        }

        private void Run(Action check)
        {
            try
            {
                check();
            }
            catch (Exception e)
            {
                ServiceLocator.Current.GetService<ILogManager>().LogException(e);
            }
        }
    }
}
