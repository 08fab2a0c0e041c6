/*
 * Declares overdue-employee notifications per system. It offers two counts (all and new), a
 * listing, creation, a bulk mark-as-seen, lookup by employee ID, and deletion of one notification
 * or of all for a system.
 */
using ElvoTor.DataModel;
using System.Collections.ObjectModel;

namespace ElvoTor.Services.Interfaces
{
    public interface IOverdueEmployeesNotificationsService
    {
        bool DataLoaded { get; }

        int CountNotifications(int idSystem);

        int CountNewNotifications(int idSystem);

        ObservableCollection<OverdueEmployeeNotification> GetOverdueEmployeesNotifications(int idSystem);

        void CreateOverdueEmployeeNotification(OverdueEmployeeNotification notification);

        void SetOverdueEmployeeNotificationsAsSeen(int idSystem);

        void DeleteOverdueEmployeeNotification(OverdueEmployeeNotification notification);

        /// <summary>
        /// Looks a notification up by employee ID within a system, not by a notification ID.
        /// </summary>
        OverdueEmployeeNotification GetOverdueEmployeeNotificationByIDEmployee(int idSystem, int idEmployee);

        void DeleteOverdueEmployeeNotifications(int idSystem);

        void Reset(int idSystem);
    }
}
