/*
 * Exposes the electronic-key procedure names. Each property concatenates the base class's Schema
 * with a fixed procedure name whenever it is read, so the values stay in step with whatever Schema
 * returns.
 */
#region Using directives

using ElvoTor.Managers.Database.DBStoredProcedureNames.Base;


#endregion

namespace ElvoTor.Managers.Database.DBStoredProcedureNames
{
  /// <summary>
  /// Holds the electronic-key procedure names. Each is built from the schema and the procedure name.
  /// </summary>
  public class ElectronicKeysStoredProcedureNames: StoredProcedureNamesBase
  {
    #region Constructors

    /// <summary>
    /// The schema is forwarded to the base as given; this class adds no checks.
    /// </summary>
    public ElectronicKeysStoredProcedureNames(string schema): base(schema)
    {
    }

    #endregion

    #region Properties

    public string GetElectronicKeysBySystem =>
      Schema + $@"getElectronicKeysBySystem";

    public string CreateElectronicKey =>
      Schema + $@"createElectronicKey";

    public string UpdateElectronicKey =>
      Schema + $@"updateElectronicKey";

    public string DeleteElectronicKeysBySystem =>
      Schema + $@"deleteElectronicKeysBySystem";

    public string CountElectronicKeysByPerson =>
      Schema + $@"countElectronicKeysByPerson";

    /// <summary>
    /// Unlike the other names here, this procedure text has no electronic-key word in it, yet it
    /// uses the same schema prefix.
    /// </summary>
    public string UpdateRevalidationEnabledDefaultValue =>
      Schema + $@"updateRevalidationEnabledDefaultValue";

    #endregion
  }
}
