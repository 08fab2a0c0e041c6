#region Using directives

using ElvoTor.Managers.Database.DBStoredProcedureNames.Base;


#endregion

namespace ElvoTor.Managers.Database.DBStoredProcedureNames
{
  /// <summary>
  /// Holds the configuration procedure names. Each is the schema followed directly by the
  /// "dbo."-qualified procedure name.
  /// </summary>
  public class ConfigurationStoredProcedureNames: StoredProcedureNamesBase
  {
    #region Constructors

    /// <summary>
    /// The schema passes straight to the base class.
    /// </summary>
    public ConfigurationStoredProcedureNames(string schema): base(schema)
    {
    }
    #endregion

    #region Properties
    public string CreateConfiguration =>
      Schema + $@"dbo.createConfiguration";

    /// <summary>
    /// The AACode value has its own get and update procedures, separate from the general
    /// configuration ones.
    /// </summary>
    public string GetConfigurationAACode =>
      Schema + $@"dbo.getConfigurationAACode";

    public string GetConfiguration =>
      Schema + $@"dbo.getConfiguration";

    public string UpdateConfiguration =>
      Schema + $@"dbo.updateConfiguration";

    public string UpdateConfigurationAACode =>
      Schema + $@"dbo.updateConfigurationAACode";

    public string DeleteConfiguration =>
      Schema + $@"dbo.deleteConfiguration";

    #endregion
  }
}
