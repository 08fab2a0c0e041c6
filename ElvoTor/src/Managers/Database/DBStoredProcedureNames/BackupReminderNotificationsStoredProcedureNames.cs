#region Using directives

using ElvoTor.Managers.Database.DBStoredProcedureNames.Base;


#endregion

namespace ElvoTor.Managers.Database.DBStoredProcedureNames
{
  /// <summary>
  /// Holds the backup-reminder notification procedure names. Each name is the schema text followed
  /// directly by the procedure, with no separator added here. A schema of "Lock." gives
  /// "Lock.getBackupReminderNotifications".
  /// </summary>
  public class BackupReminderNotificationsStoredProcedureNames: StoredProcedureNamesBase
  {
    #region Constructors

    /// <summary>
    /// The schema is handed to the base class unchanged. Every property below reads it again on
    /// each access.
    /// </summary>
    public BackupReminderNotificationsStoredProcedureNames(string schema): base(schema)
    {
    }

    #endregion

    #region Properties

    public string GetBackupReminderNotifications =>
      Schema + $@"getBackupReminderNotifications";

    /// <summary>
    /// This is the per-system variant of the unfiltered read above. Both names must stay in step
    /// with the database.
    /// </summary>
    public string GetBackupReminderNotificationsBySystem =>
      Schema + $@"getBackupReminderNotificationsBySystem";

    public string CreateBackupReminderNotification =>
      Schema + $@"createBackupReminderNotification";

    public string UpdateBackupReminderNotification =>
      Schema + $@"updateBackupReminderNotification";

    public string SetBackupReminderNotificationsAsSeen =>
      Schema + $@"setBackupReminderNotificationsAsSeen";

    public string DeleteBackupReminderNotification =>
      Schema + $@"deleteBackupReminderNotification";

    /// <summary>
    /// Deleting by system and deleting everything use separate procedures, so a caller must pick
    /// the matching name.
    /// </summary>
    public string DeleteBackupReminderNotificationsBySystem =>
      Schema + $@"deleteBackupReminderNotificationsBySystem";

    public string DeleteBackupReminderNotifications =>
      Schema + $@"deleteBackupReminderNotifications";

    #endregion
  }
}
