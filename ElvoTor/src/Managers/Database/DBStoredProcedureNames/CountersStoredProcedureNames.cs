#region Using directives

using ElvoTor.Managers.Database.DBStoredProcedureNames.Base;


#endregion

namespace ElvoTor.Managers.Database.DBStoredProcedureNames
{
  /// <summary>
  /// Holds the counter procedure names. Each is the schema followed directly by the
  /// procedure name, rebuilt on each read.
  /// </summary>
  public class CountersStoredProcedureNames: StoredProcedureNamesBase
  {
    #region Constructors

    /// <summary>
    /// The schema goes to the base class as given.
    /// </summary>
    public CountersStoredProcedureNames(string schema): base(schema)
    {
    }

    #endregion

    #region Properties

    /// <summary>
    /// These names take no system suffix, unlike the system-counter class.
    /// </summary>
    public string GetCounters =>
      Schema + $@"getCounters";

    public string CreateCounters =>
      Schema + $@"createCounters";

    public string UpdateCounters =>
      Schema + $@"updateCounters";

    public string DeleteCounters =>
      Schema + $@"deleteCounters";

    #endregion
  }
}
