/*
 * Payload-free message announcing a deleted revalidated key notification, without saying which
 * one.
 */
using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.Notifications
{
    public class RevalidatedKeyNotificationDeletedMessage : MessageBase
    {
        public RevalidatedKeyNotificationDeletedMessage() : base()
        {
        }
    }
}
