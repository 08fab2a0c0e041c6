#region Using directives

using ElvoTor.Managers.Database.DBStoredProcedureNames.Base;

#endregion

namespace ElvoTor.Managers.Database.DBStoredProcedureNames
{
  /// <summary>
  /// Holds the hand-out procedure names. Each value is recomposed from the schema and "dbo." on
  /// every property read.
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
      Schema + $@"dbo.getHandOutsBySystem";

    public string CreateHandOut =>
      Schema + $@"dbo.createHandOut";

    public string UpdateHandOut =>
      Schema + $@"dbo.updateHandOut";

    /// <summary>
    /// Removes all hand-outs of one system. There is no single-row delete name in this class.
    /// </summary>
    public string DeleteHandOutsBySystem =>
      Schema + $@"dbo.deleteHandOutsBySystem";

    /// <summary>
    /// Fetches one hand-out by its ID, in contrast to the per-system list above.
    /// </summary>
    public string GetHandOutByID =>
      Schema + $@"dbo.getHandOutByID";

    #endregion
  }
}
