#region Using directives

using ElvoTor.Managers.Database.DBStoredProcedureNames.Base;


#endregion

namespace ElvoTor.Managers.Database.DBStoredProcedureNames
{
  /// <summary>
  /// Holds the overdue-visitor notification procedure names. Each is composed as schema plus the procedure name, and is rebuilt on every property read.
  /// </summary>
  public class OverdueVisitorsNotificationsStoredProcedureNames: StoredProcedureNamesBase
  {
    #region Constructors

    /// <summary>
    /// The schema string passes straight to the base class. No separator is inserted between the schema and the procedure name here.
    /// </summary>
    public OverdueVisitorsNotificationsStoredProcedureNames(string schema): base(schema)
    {
    }

    #endregion

    #region Properties

    public string GetOverdueVisitorsNotifications =>
      Schema + $@"getOverduePersonsNotifications";

    public string CreateOverdueVisitorNotification =>
      Schema + $@"createOverduePersonNotification";

    /// <summary>
    /// Marking notifications as seen uses its own procedure, separate from update and delete.
    /// </summary>
    public string SetOverdueVisitorNotificationsAsSeen =>
      Schema + $@"setOverduePersonNotificationsAsSeen";

    public string DeleteOverdueVisitorNotification =>
      Schema + $@"deleteOverduePersonNotification";

    public string DeleteOverdueVisitorNotifications =>
      Schema + $@"deleteOverduePersonNotifications";

    /// <summary>
    /// Deletion here is scoped to a single system, unlike the unscoped delete above.
    /// </summary>
    public string DeleteOverdueVisitorNotificationsBySystem =>
      Schema + $@"deleteOverduePersonNotificationsBySystem";

    #endregion
  }
}
