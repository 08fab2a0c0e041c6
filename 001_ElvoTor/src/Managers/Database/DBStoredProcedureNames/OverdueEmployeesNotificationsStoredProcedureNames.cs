#region Using directives

using ElvoTor.Managers.Database.DBStoredProcedureNames.Base;


#endregion

namespace ElvoTor.Managers.Database.DBStoredProcedureNames
{
  /// <summary>
  /// Holds the overdue-employee notification procedure names. Each value is the schema text
  /// immediately followed by the procedure name, computed on each read.
  /// </summary>
  public class OverdueEmployeesNotificationsStoredProcedureNames: StoredProcedureNamesBase
  {
    #region Constructors

    /// <summary>
    /// The schema passes to the base class as given. With a schema of "X." the first property reads
    /// "X.getOverdueEmployeesNotifications".
    /// </summary>
    public OverdueEmployeesNotificationsStoredProcedureNames(string schema): base(schema)
    {
    }

    #endregion

    #region Properties

    public string GetOverdueEmployeesNotifications =>
      Schema + $@"getOverdueEmployeesNotifications";

    public string CreateOverdueEmployeeNotification =>
      Schema + $@"createOverdueEmployeeNotification";

    public string SetOverdueEmployeeNotificationsAsSeen =>
      Schema + $@"setOverdueEmployeeNotificationsAsSeen";

    public string DeleteOverdueEmployeeNotification =>
      Schema + $@"deleteOverdueEmployeeNotification";

    public string DeleteOverdueEmployeeNotifications =>
      Schema + $@"deleteOverdueEmployeeNotifications";

    /// <summary>
    /// This is the system-scoped delete. The unscoped delete sits just above it.
    /// </summary>
    public string DeleteOverdueEmployeeNotificationsBySystem =>
      Schema + $@"deleteOverdueEmployeeNotificationsBySystem";

    #endregion
  }
}
