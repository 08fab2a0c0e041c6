/*
 * Provides the user-configuration procedure names. Each property joins the base class's Schema and
 * a fixed procedure name into a new string on every read.
 */
#region Using directives

using ElvoTor.Managers.Database.DBStoredProcedureNames.Base;


#endregion

namespace ElvoTor.Managers.Database.DBStoredProcedureNames
{
  /// <summary>
  /// Holds the user-configuration procedure names. Each is the schema plus the
  /// procedure name, recomputed on every read.
  /// </summary>
  public class UserConfigurationStoredProcedureNames: StoredProcedureNamesBase
  {
    #region Constructors

    /// <summary>
    /// Forwards the schema to the base unchanged. No separator is added between the schema and the
    /// procedure name.
    /// </summary>
    public UserConfigurationStoredProcedureNames(string schema): base(schema)
    {
    }

    #endregion

    #region Properties

    public string GetUserConfiguration =>
      Schema + $@"getUserConfiguration";

    public string UpdateUserConfiguration =>
      Schema + $@"updateUserConfiguration";

    public string CreateUserConfiguration =>
      Schema + $@"createUserConfiguration";

    /// <summary>
    /// Deletes by user, while DeleteUserConfigurationBySystem deletes by system. With a schema of
    /// "S." this reads "S.deleteUserConfigurationByUser".
    /// </summary>
    public string DeleteUserConfigurationByUser =>
      Schema + $@"deleteUserConfigurationByUser";

    public string DeleteUserConfigurationBySystem =>
      Schema + $@"deleteUserConfigurationBySystem";

    #endregion
  }
}
