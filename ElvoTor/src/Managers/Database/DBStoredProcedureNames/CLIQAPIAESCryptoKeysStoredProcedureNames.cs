#region Using directives

using ElvoTor.Managers.Database.DBStoredProcedureNames.Base;

#endregion

namespace ElvoTor.Managers.Database.DBStoredProcedureNames
{
  /// <summary>
  /// Holds the crypto-key procedure names. Each is the schema followed directly by the
  /// procedure name.
  /// </summary>
  public class CLIQAPIAESCryptoKeysStoredProcedureNames: StoredProcedureNamesBase
  {
    #region Constructors

    /// <summary>
    /// The schema goes to the base class unchanged. No separator is inserted.
    /// </summary>
    public CLIQAPIAESCryptoKeysStoredProcedureNames(string schema): base(schema)
    {
    }

    #endregion

    #region Properties

    public string GetCryptoKeysBySystem =>
      Schema + $@"getCryptoKeysBySystem";

    public string CreateCryptoKey =>
      Schema + $@"createCryptoKey";

    /// <summary>
    /// Deletion is per system only. This class has no single-key delete name.
    /// </summary>
    public string DeleteCryptoKeysBySystem =>
      Schema + $@"deleteCryptoKeysBySystem";

    public string GetCryptoKey =>
      Schema + $@"getCryptoKey";

    #endregion
  }
}
