/*
 * Mirrors the employee notification contract for visitors. It has an overdue sweep, bool checks
 * for create, delete, activate and deactivate, and an EntityUpdateNotificationResult for updates.
 */
using ElvoTor.DataModel;
using ElvoTor.Types.Notifications;

namespace ElvoTor.Actions.Interfaces
{
    public interface IOverdueVisitorsNotificationsActions
    {
        void CheckForOverdueVisitors();

        bool CheckForVisitorDeactivated(Person visitor);

        bool CheckForVisitorActivated(Person visitor);

        bool CheckForVisitorDeleted(Person visitor);

        bool CheckForVisitorCreated(Person visitor);

        EntityUpdateNotificationResult CheckForVisitorUpdated(Person visitor);
    }
}
