/*
 * Supplies the overdue-key notification procedure names. Each property appends a fixed procedure
 * name to the base class's Schema whenever it is read. The procedure texts mix plural "Keys" and
 * singular "Key", so each must match the stored procedure exactly.
 */
#region Using directives

using ElvoTor.Managers.Database.DBStoredProcedureNames.Base;


#endregion

namespace ElvoTor.Managers.Database.DBStoredProcedureNames
{
  /// <summary>
  /// Holds the overdue-key notification procedure names. Each is the schema followed directly by the procedure name.
  /// </summary>
  public class OverdueKeysNotificationsStoredProcedureNames: StoredProcedureNamesBase
  {
    #region Constructors

    /// <summary>
    /// The schema is handed to the base as given and is not checked here.
    /// </summary>
    public OverdueKeysNotificationsStoredProcedureNames(string schema): base(schema)
    {
    }

    #endregion

    #region Properties

    /// <summary>
    /// With a schema of "S." this reads "S.getOverdueKeysNotificationsBySystem".
    /// </summary>
    public string GetOverdueKeysNotificationsBySystem =>
      Schema + $@"getOverdueKeysNotificationsBySystem";

    public string CreateOverdueKeyNotification =>
      Schema + $@"createOverdueKeyNotification";

    public string SetOverdueKeyNotificationsAsSeen =>
      Schema + $@"setOverdueKeyNotificationsAsSeen";

    public string DeleteOverdueKeysNotificationsBySystem =>
      Schema + $@"deleteOverdueKeysNotificationsBySystem";

    public string DeleteOverdueKeyNotification =>
      Schema + $@"deleteOverdueKeyNotification";

    /// <summary>
    /// This procedure name has no BySystem suffix, so it is a different procedure from
    /// DeleteOverdueKeysNotificationsBySystem.
    /// </summary>
    public string DeleteOverdueKeysNotifications =>
      Schema + $@"deleteOverdueKeysNotifications";

    #endregion
  }
}
