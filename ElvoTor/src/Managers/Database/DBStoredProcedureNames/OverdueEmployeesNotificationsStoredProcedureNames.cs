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
    /// "X.getOverduePersonsNotifications".
    /// </summary>
    public OverdueEmployeesNotificationsStoredProcedureNames(string schema): base(schema)
    {
    }

    #endregion

    #region Properties

    public string GetOverdueEmployeesNotifications =>
      Schema + $@"getOverduePersonsNotifications";

    public string CreateOverdueEmployeeNotification =>
      Schema + $@"createOverduePersonNotification";

    public string SetOverdueEmployeeNotificationsAsSeen =>
      Schema + $@"setOverduePersonNotificationsAsSeen";

    public string DeleteOverdueEmployeeNotification =>
      Schema + $@"deleteOverduePersonNotification";

    public string DeleteOverdueEmployeeNotifications =>
      Schema + $@"deleteOverduePersonNotifications";

    /// <summary>
    /// This is the system-scoped delete. The unscoped delete sits just above it.
    /// </summary>
    public string DeleteOverdueEmployeeNotificationsBySystem =>
      Schema + $@"deleteOverduePersonNotificationsBySystem";

    #endregion
  }
}
