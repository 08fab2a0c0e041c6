#region Using directives

using ElvoTor.Managers.Database.DBStoredProcedureNames.Base;

#endregion

namespace ElvoTor.Managers.Database.DBStoredProcedureNames
{
  /// <summary>
  /// Holds the system procedure names. Each is the schema text followed directly by the procedure name.
  /// </summary>
  public class CLIQAPIAESSystemsStoredProcedureNames: StoredProcedureNamesBase
  {
    #region Constructors

    /// <summary>
    /// The schema goes to the base class as given.
    /// </summary>
    public CLIQAPIAESSystemsStoredProcedureNames(string schema): base(schema)
    {
    }
    #endregion

    #region Properties

    public string GetSystem =>
      Schema + $@"getSystem";

    public string CreateSystem =>
      Schema + $@"createSystem";

    public string UpdateSystem =>
      Schema + $@"updateSystem";

    public string DeleteSystem =>
      Schema + $@"deleteSystem";

    /// <summary>
    /// Resolves a system ID from an MKS value. It is separate from the plain get above.
    /// </summary>
    public string GetIDSystemByMKS =>
      Schema + $@"getIDSystemByMKS";

    #endregion
  }
}
