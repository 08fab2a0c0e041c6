/*
 * Whether an entity update added or removed a notification.
 */
namespace ElvoTor.Types.Notifications
{
    public enum EntityUpdateNotificationResult
    {
        None = 0,
        AddedNotification = 1,
        RemovedNotification = 2
    }
}
