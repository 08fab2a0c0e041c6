#region Using directives

using ElvoTor.Managers.Database.DBStoredProcedureNames.Base;


#endregion

namespace ElvoTor.Managers.Database.DBStoredProcedureNames
{
  /// <summary>
  /// Holds the key-line procedure names. Each is the schema plus the procedure name,
  /// with no separator added here.
  /// </summary>
  public class KeyLinesStoredProcedureNames: StoredProcedureNamesBase
  {
    #region Constructors

    /// <summary>
    /// The schema is forwarded to the base class unchanged.
    /// </summary>
    public KeyLinesStoredProcedureNames(string schema): base(schema)
    {
    }

    #endregion

    #region Properties

    public string GetKeyLinesBySystem =>
      Schema + $@"getKeyLinesBySystem";

    public string CreateKeyLine =>
      Schema + $@"createKeyLine";

    public string UpdateKeyLine =>
      Schema + $@"updateKeyLine";

    public string DeleteKeyLinesBySystem =>
      Schema + $@"deleteKeyLinesBySystem";

    /// <summary>
    /// Deletes one key line. The per-system delete above removes them all.
    /// </summary>
    public string DeleteKeyLine =>
      Schema + $@"deleteKeyLine";

    #endregion
  }
}
