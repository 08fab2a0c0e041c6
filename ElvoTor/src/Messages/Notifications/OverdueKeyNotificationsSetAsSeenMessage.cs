/*
 * Payload-free message announcing that overdue key notifications were marked as seen.
 */
using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.Notifications
{
    public class OverdueKeyNotificationsSetAsSeenMessage : MessageBase
    {
        public OverdueKeyNotificationsSetAsSeenMessage() : base()
        {
        }
    }
}
