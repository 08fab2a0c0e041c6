/*
 * Payload-free message announcing that backup reminder notifications were marked as seen.
 */
using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.Notifications
{
    public class BackupReminderNotificationsSetAsSeenMessage : MessageBase
    {
        public BackupReminderNotificationsSetAsSeenMessage() : base()
        {
        }
    }
}
