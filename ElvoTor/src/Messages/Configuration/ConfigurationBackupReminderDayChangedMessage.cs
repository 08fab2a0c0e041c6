/*
 * Payload-free MessageBase subclass; its type alone announces that the backup reminder day
 * changed.
 */
using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.Configuration
{
    public class ConfigurationBackupReminderDayChangedMessage : MessageBase
    {
        public ConfigurationBackupReminderDayChangedMessage() : base()
        {
        }
    }
}
