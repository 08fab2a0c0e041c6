/*
 * Gives the configuration procedure names, each a fresh string made from the base class's Schema
 * plus a fixed name. Each read recomputes the string.
 */
#region Using directives

using ElvoTor.Managers.Database.DBStoredProcedureNames.Base;


#endregion

namespace ElvoTor.Managers.Database.DBStoredProcedureNames
{
  /// <summary>
  /// Holds the configuration procedure names. Each is the schema followed directly by the procedure name.
  /// </summary>
  public class ConfigurationStoredProcedureNames: StoredProcedureNamesBase
  {
    #region Constructors

    /// <summary>
    /// The schema passes to the base as given. If Schema is null, C# concatenation treats it as
    /// empty, so each property yields the bare procedure name.
    /// </summary>
    public ConfigurationStoredProcedureNames(string schema): base(schema)
    {
    }
    #endregion

    #region Properties
    public string CreateConfiguration =>
      Schema + $@"createConfiguration";

    public string GetConfigurationAACode =>
      Schema + $@"getConfigurationAACode";

    public string GetConfiguration =>
      Schema + $@"getConfiguration";

    public string UpdateConfiguration =>
      Schema + $@"updateConfiguration";

    /// <summary>
    /// This is its own procedure name, distinct from UpdateConfiguration; the two strings differ
    /// only by the AACode suffix.
    /// </summary>
    public string UpdateConfigurationAACode =>
      Schema + $@"updateConfigurationAACode";

    public string DeleteConfiguration =>
      Schema + $@"deleteConfiguration";

    #endregion
  }
}
