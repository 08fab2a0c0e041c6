#region Using directives

using ElvoTor.Managers.Database.DBStoredProcedureNames.Base;

#endregion

namespace ElvoTor.Managers.Database.DBStoredProcedureNames
{
  /// <summary>
  /// Holds the hand-out procedure names. Each value is recomposed from the schema and the procedure name on every property read.
  /// </summary>
  public class HandOutsStoredProcedureNames: StoredProcedureNamesBase
  {
    #region Constructors

    /// <summary>
    /// The schema is passed through to the base class as given.
    /// </summary>
    public HandOutsStoredProcedureNames(string schema): base(schema)
    {
    }

    #endregion

    #region Properties

    public string GetHandOutsBySystem =>
      Schema + $@"getHandOutsBySystem";

    public string CreateHandOut =>
      Schema + $@"createHandOut";

    public string UpdateHandOut =>
      Schema + $@"updateHandOut";

    /// <summary>
    /// Removes all hand-outs of one system. There is no single-row delete name in this class.
    /// </summary>
    public string DeleteHandOutsBySystem =>
      Schema + $@"deleteHandOutsBySystem";

    /// <summary>
    /// Fetches one hand-out by its ID, in contrast to the per-system list above.
    /// </summary>
    public string GetHandOutByID =>
      Schema + $@"getHandOutByID";

    #endregion
  }
}
