#region Using directives

using ElvoTor.Managers.Database.DBStoredProcedureNames.Base;


#endregion

namespace ElvoTor.Managers.Database.DBStoredProcedureNames
{
  /// <summary>
  /// Holds the overdue-employee notification procedure names. Each value is the schema text
  /// immediately followed by the "dbo."-qualified procedure name, computed on each read.
  /// </summary>
  public class OverdueEmployeesNotificationsStoredProcedureNames: StoredProcedureNamesBase
  {
    #region Constructors

    /// <summary>
    /// The schema passes to the base class as given. With a schema of "X." the first property reads
    /// "X.dbo.getOverdueVisitorsNotifications".
    /// </summary>
    public OverdueEmployeesNotificationsStoredProcedureNames(string schema): base(schema)
    {
    }

    #endregion

    #region Properties

    public string GetOverdueEmployeesNotifications =>
      Schema + $@"dbo.getOverdueVisitorsNotifications";

    public string CreateOverdueEmployeeNotification =>
      Schema + $@"dbo.createOverdueVisitorNotification";

    public string SetOverdueEmployeeNotificationsAsSeen =>
      Schema + $@"dbo.setOverdueVisitorNotificationsAsSeen";

    public string DeleteOverdueEmployeeNotification =>
      Schema + $@"dbo.deleteOverdueVisitorNotification";

    public string DeleteOverdueEmployeeNotifications =>
      Schema + $@"dbo.deleteOverdueVisitorNotifications";

    /// <summary>
    /// This is the system-scoped delete. The unscoped delete sits just above it.
    /// </summary>
    public string DeleteOverdueEmployeeNotificationsBySystem =>
      Schema + $@"dbo.deleteOverdueVisitorNotificationsBySystem";

    #endregion
  }
}
