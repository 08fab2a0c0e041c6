/*
 * Declares overdue-visitor notifications per system. It offers all and new counts, a listing,
 * creation, a bulk mark-as-seen, lookup by visitor ID, and deletion of one notification or of all
 * for a system.
 */
using ElvoTor.DataModel;
using System.Collections.ObjectModel;

namespace ElvoTor.Services.Interfaces
{
    public interface IOverdueVisitorsNotificationsService
    {
        bool DataLoaded { get; }

        int CountNotifications(int idSystem);

        int CountNewNotifications(int idSystem);

        ObservableCollection<OverdueVisitorNotification> GetOverdueVisitorsNotifications(int idSystem);

        void CreateOverdueVisitorNotification(OverdueVisitorNotification notification);

        void SetOverdueVisitorNotificationsAsSeen(int idSystem);

        void DeleteOverdueVisitorNotification(OverdueVisitorNotification notification);

        OverdueVisitorNotification GetOverdueVisitorNotificationByIDVisitor(int idSystem, int idVisitor);

        void DeleteOverdueVisitorNotifications(int idSystem);

        void Reset(int idSystem);
    }
}
