#region Using directives

using ElvoTor.Managers.Database.DBStoredProcedureNames.Base;

#endregion

namespace ElvoTor.Managers.Database.DBStoredProcedureNames
{
  /// <summary>
  /// Holds the group procedure names. Each is joined from the schema and the procedure name.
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
      Schema + $@"getGroupsBySystem";

    public string CreateGroup =>
      Schema + $@"createGroup";

    public string DeleteGroupsBySystem =>
      Schema + $@"deleteGroupsBySystem";

    public string GetGroup =>
      Schema + $@"getGroup";
    /// <summary>
    /// This is a lookup by FCode alongside the per-system and single-group reads.
    /// </summary>
    public string GetGroupsByFCode =>
      Schema + $@"getGroupsByFCode";

    #endregion
  }
}
