#region Using directives

using ElvoTor.Managers.Database.DBStoredProcedureNames.Base;

#endregion

namespace ElvoTor.Managers.Database.DBStoredProcedureNames
{
  /// <summary>
  /// Holds the stored-document procedure names. Each is the schema text joined straight onto the procedure name.
  /// </summary>
  public class BackwardsStorageStoredProcedureNames: StoredProcedureNamesBase
  {
    #region Constructors

    /// <summary>
    /// The schema goes to the base class unchanged.
    /// </summary>
    public BackwardsStorageStoredProcedureNames(string schema): base(schema)
    {
    }

    #endregion

    #region Properties

    public string CreateDocument =>
      Schema + $@"createDocument";

    public string UpdateDocument =>
      Schema + $@"updateDocument";

    public string DeleteDocument =>
      Schema + $@"deleteDocument";

    /// <summary>
    /// This is the only read procedure for documents in this class.
    /// </summary>
    public string GetDocument =>
      Schema + $@"getDocument";

    #endregion
  }
}
