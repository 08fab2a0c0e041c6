#region Using directives

using ElvoTor.Managers.Database.DBStoredProcedureNames.Base;


#endregion

namespace ElvoTor.Managers.Database.DBStoredProcedureNames
{
  /// <summary>
  /// Holds the system-counter procedure names. Each is the schema joined straight onto the procedure name.
  /// </summary>
  public class SystemCountersStoredProcedureNames: StoredProcedureNamesBase
  {
    #region Constructors

    /// <summary>
    /// The schema is forwarded to the base class unchanged.
    /// </summary>
    public SystemCountersStoredProcedureNames(string schema): base(schema)
    {
    }

    #endregion

    #region Properties

    public string GetSystemCountersBySystem =>
      Schema + $@"getSystemCountersBySystem";

    public string CreateSystemCounters =>
      Schema + $@"createSystemCounters";

    public string UpdateSystemCounters =>
      Schema + $@"updateSystemCounters";

    /// <summary>
    /// Removes the counters of one system. Read and delete are both keyed by system.
    /// </summary>
    public string DeleteSystemCountersBySystem =>
      Schema + $@"deleteSystemCountersBySystem";

    #endregion
  }
}
