/*
 * Supplies the system-key procedure names as read-only strings. Each property joins the base
 * class's Schema onto a fixed procedure name and builds a new string on every read, so nothing is
 * cached in this class.
 */
#region Using directives

using ElvoTor.Managers.Database.DBStoredProcedureNames.Base;

#endregion

namespace ElvoTor.Managers.Database.DBStoredProcedureNames
{
  /// <summary>
  /// Holds the system-key procedure names. Each is the schema text immediately followed by the procedure name.
  /// </summary>
  public class CLIQAPIAESSystemKeysStoredProcedureNames: StoredProcedureNamesBase
  {
    #region Constructors

    /// <summary>
    /// The schema goes to the base unchanged; nothing here checks it or adds a separator.
    /// </summary>
    public CLIQAPIAESSystemKeysStoredProcedureNames(string schema): base(schema)
    {
    }

    #endregion

    #region Properties

    public string GetSystemKeysBySystem =>
      Schema + $@"getSystemKeysBySystem";

    public string CreateSystemKey =>
      Schema + $@"createSystemKey";

    public string DeleteSystemKeysBySystem =>
      Schema + $@"deleteSystemKeysBySystem";

    /// <summary>
    /// With a schema of "S." this reads "S.getKSWIDPWD", keeping the procedure text's letter case
    /// exactly.
    /// </summary>
    public string GetKSWIDPWD =>
      Schema + $@"getKSWIDPWD";

    public string GetSystemKeyByGRUID =>
      Schema + $@"getSystemKeyByGRUID";

    public string SetSystemKeyState =>
      Schema + $@"setSystemKeyState";

    public string ReplaceSystemKey =>
      Schema + $@"replaceSystemKey";

    /// <summary>
    /// This crypto-key name is built from the same schema as the system-key names around it.
    /// </summary>
    public string DeleteCryptoKeysBySystemKey =>
      Schema + $@"deleteCryptoKeysBySystemKey";

    #endregion
  }
}
