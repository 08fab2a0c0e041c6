#region Using directives

using ElvoTor.Managers.Database.DBStoredProcedureNames.Base;

#endregion

namespace ElvoTor.Managers.Database.DBStoredProcedureNames
{
  /// <summary>
  /// Holds the group procedure names. Each is joined from the schema and "dbo." with no separator
  /// added here.
  /// </summary>
  public class CLIQAPIAESGroupsStoredProcedureNames: StoredProcedureNamesBase
  {
    #region Constructors

    /// <summary>
    /// The schema is forwarded to the base class unchanged.
    /// </summary>
    public CLIQAPIAESGroupsStoredProcedureNames(string schema): base(schema)
    {
    }

    #endregion

    #region Properties

    public string GetGroupsBySystem =>
      Schema + $@"dbo.getGroupsBySystem";

    public string CreateGroup =>
      Schema + $@"dbo.createGroup";

    public string DeleteGroupsBySystem =>
      Schema + $@"dbo.deleteGroupsBySystem";

    public string GetGroup =>
      Schema + $@"dbo.getGroup";
    /// <summary>
    /// This is a lookup by FCode alongside the per-system and single-group reads.
    /// </summary>
    public string GetGroupsByFCode =>
      Schema + $@"dbo.getGroupsByFCode";

    #endregion
  }
}
