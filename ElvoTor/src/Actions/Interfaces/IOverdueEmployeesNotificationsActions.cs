/*
 * Declares an overdue-employee sweep and per-employee checks on lifecycle events. Created,
 * deleted, activated and deactivated return bool, while updated returns an
 * EntityUpdateNotificationResult.
 */
using ElvoTor.DataModel;
using ElvoTor.Types.Notifications;

namespace ElvoTor.Actions.Interfaces
{
    public interface IOverdueEmployeesNotificationsActions
    {
        void CheckForOverdueEmployees();

        bool CheckForEmployeeDeactivated(Person employee);

        bool CheckForEmployeeActivated(Person employee);

        bool CheckForEmployeeDeleted(Person employee);

        bool CheckForEmployeeCreated(Person employee);

        EntityUpdateNotificationResult CheckForEmployeeUpdated(Person employee);
    }
}
