/*
 * Payload-free message announcing that overdue employee notifications were marked as seen.
 */
using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.Notifications
{
    public class OverdueEmployeeNotificationsSetAsSeenMessage : MessageBase
    {
        public OverdueEmployeeNotificationsSetAsSeenMessage() : base()
        {
        }
    }
}
