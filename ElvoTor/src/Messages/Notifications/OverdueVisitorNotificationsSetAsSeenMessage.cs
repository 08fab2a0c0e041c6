/*
 * Payload-free message announcing that overdue visitor notifications were marked as seen.
 */
using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.Notifications
{
    public class OverdueVisitorNotificationsSetAsSeenMessage : MessageBase
    {
        public OverdueVisitorNotificationsSetAsSeenMessage() : base()
        {
        }
    }
}
