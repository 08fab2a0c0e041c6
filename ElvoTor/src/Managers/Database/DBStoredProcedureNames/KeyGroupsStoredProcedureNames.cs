#region Using directives

using ElvoTor.Managers.Database.DBStoredProcedureNames.Base;


#endregion

namespace ElvoTor.Managers.Database.DBStoredProcedureNames
{
  /// <summary>
  /// Holds the key-group procedure names. Each is the schema text joined directly onto the procedure name.
  /// </summary>
  public class KeyGroupsStoredProcedureNames: StoredProcedureNamesBase
  {
    #region Constructors

    /// <summary>
    /// The schema is forwarded to the base class unchanged.
    /// </summary>
    public KeyGroupsStoredProcedureNames(string schema): base(schema)
    {
    }

    #endregion

    #region Properties

    public string GetKeyGroupsBySystem =>
      Schema + $@"getKeyGroupsBySystem";

    public string CreateKeyGroup =>
      Schema + $@"createKeyGroup";

    public string UpdateKeyGroup =>
      Schema + $@"updateKeyGroup";

    /// <summary>
    /// Deletion is per system only. This class has no single-group delete name.
    /// </summary>
    public string DeleteKeyGroupsBySystem =>
      Schema + $@"deleteKeyGroupsBySystem";

    #endregion
  }
}
