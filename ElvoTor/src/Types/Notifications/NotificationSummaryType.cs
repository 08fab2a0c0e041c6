/*
 * Kinds of notification summary entry; 1 is a header and 2 to 7 name notification kinds.
 */
namespace ElvoTor.Types.Notifications;

public enum NotificationSummaryType
{
    None            = 0,
    Header          = 1,
    OverdueKey      = 2,
    OverdueEmployee = 3,
    OverdueVisitor  = 4,
    BackupReminder  = 5,
    ControllerTaskCompleted = 6,
    KeyRevalidated  = 7
}
