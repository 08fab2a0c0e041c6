/*
 * Payload-free message whose type alone announces new overdue visitor notifications.
 */
using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.Notifications
{
    public class OverdueVisitorsNewNotificationsMessage : MessageBase
    {
        public OverdueVisitorsNewNotificationsMessage() : base()
        {
        }
    }
}
