/*
 * Read state of a notification: viewed or new.
 */
namespace ElvoTor.Types.Notifications
{
    public enum NotificationStatus
    {
        None = 0,
        Viewed = 1,
        New = 2
    }
}
