/*
 * Person kinds a notification can name. Unlike HandOutPersonType, Employee is 1 here.
 */
namespace ElvoTor.Types.Notifications
{
    public enum NotificationPersonType
    {
        None     = 0,
        Employee = 1,
        Visitor  = 2
    }
}
