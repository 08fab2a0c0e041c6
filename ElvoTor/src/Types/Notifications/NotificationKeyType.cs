/*
 * Key kinds a notification can cover; the values match HandOutKeyType.
 */
namespace ElvoTor.Types.Notifications
{
    public enum NotificationKeyType
    {
        None = 0,
        MechanicalKey = 1,
        ElectronicKey = 2,
        CKey = 3
    }
}
